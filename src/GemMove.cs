/*
 * Moves a gem in two SmoothDamp legs. SetGemPosition places it and picks a nearby target; it eases
 * there in 0.1 s and then toward the GemPos object in 0.2 s. It deactivates itself on arrival.
 */
using UnityEngine;

public class GemMove : MonoBehaviour
{
    private Transform _myTransform;
    private Transform pos;

    private bool startMove;
    private bool open;
    private Vector3 targetPos;

    /// <summary>
    /// One velocity is shared by both legs, so the second leg starts with whatever velocity the
    /// first left.
    /// </summary>
    private Vector3 speed = Vector3.zero;

    void Start()
    {
        _myTransform = transform;
        pos = GameObject.Find("GemPos").transform;
    }

    void Update()
    {
        if (!open)
        {
            return;
        }
        if (!startMove)
        {
            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref speed, 0.1f);
        }
        // Each leg ends only on exact position equality.
        if (transform.position == targetPos)
        {
            startMove = true;
        }
        if (startMove)
        {
            transform.position = Vector3.SmoothDamp(transform.position, pos.position, ref speed, 0.2f);
            if (transform.position == pos.position)
            {
                transform.gameObject.active = false;
                startMove = false;
            }
        }
    }

    public void SetGemPosition(Vector3 position)
    {
        open = true;
        startMove = false;
        // The Vector2 converts to a Vector3 with z 0, so the offset is at most 1/8 in x and y.
        Vector3 offset = Random.insideUnitCircle / 8;
        transform.position = position;
        targetPos = transform.position + offset;
    }

}
