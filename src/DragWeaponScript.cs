/*
 * Drags a physics body with the pointer when NullWeaponState asks for it. A raycast from the mouse
 * on layers 14 and 27 picks a non-kinematic rigidbody, and one reused kinematic helper object with
 * a SpringJoint is attached to it. A coroutine then moves the helper along the pointer ray every
 * frame. The body's drag and angular drag are swapped for this script's values during the drag and
 * restored when the touch phase ends or is canceled.
 */
using UnityEngine;
using System.Collections;

public class DragWeaponScript: MonoBehaviour 
{
    public float spring=1000000.0f;
    public float damper;
    public float drag;
    private float maxdistance=1000.0f;
    private float distance;
    private float angularDrag = 5.0f;
    private bool attachToCenterOfMass = true;

    private SpringJoint springJoint;
    private Ray ray;
    private RaycastHit hit;
    private PublicSenceData senceData;

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    void Update ()
    {
        if (NullWeaponState<Weapon>.shouldDragWeapon == false) { return; }

        // Cleared at once so each request gives at most one raycast and one drag coroutine, even
        // when the raycast misses.
        NullWeaponState<Weapon>.shouldDragWeapon = false;

        int mask = (1 << 14) | (1 << 27);

        ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
        if (!Physics.Raycast(ray, out hit,maxdistance,mask)) { return; }

        // Bodies without a rigidbody, or with a kinematic one, cannot be pulled by a spring, so
        // they are skipped.
        if (!hit.rigidbody || hit.rigidbody.isKinematic) { return; }

        // The helper is created once and reused for later drags; being kinematic, it is moved
        // directly and the joint pulls the target toward it.
        if (!springJoint) 
        {
            GameObject go = new GameObject("Rigidbody Dragger");
            Rigidbody body = go.AddComponent<Rigidbody>();
            springJoint = go.AddComponent<SpringJoint>();
            body.isKinematic = true;
        }

        springJoint.transform.position = hit.point;
        if (attachToCenterOfMass) 
        {
            Vector3 anchor = transform.TransformDirection(hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
            anchor = springJoint.transform.InverseTransformPoint(anchor);
            springJoint.anchor = anchor;
        }
        else
        {
            springJoint.anchor = Vector3.zero;
        }

        springJoint.spring = spring;
        springJoint.damper = damper;
        springJoint.maxDistance = distance;
        springJoint.connectedBody = hit.rigidbody;

        StartCoroutine(DragObject(hit.distance));
    }

    IEnumerator DragObject (float distance) 
    {
        var oldDrag = springJoint.connectedBody.drag;
        var oldAngularDrag = springJoint.connectedBody.angularDrag;
        springJoint.connectedBody.drag = drag;
        springJoint.connectedBody.angularDrag = angularDrag;
        var cam = FindCamera();
        while (ExecuteEnter.CurrTouchPhase != TouchPhase.Ended && ExecuteEnter.CurrTouchPhase != TouchPhase.Canceled) 
        { //鼠标或手指抬起时结束拖动武器状态
            var ray = cam.ScreenPointToRay (Input.mousePosition);
            // Keeps the grab point at the original hit distance from the camera, so the body
            // follows the pointer at that depth.
            springJoint.transform.position = ray.GetPoint (distance);
            yield return null;
        }
        // The body may have been destroyed during the drag, so its old drag values are put back
        // only if it still exists.
        if (springJoint.connectedBody) 
        {
            springJoint.connectedBody.drag = oldDrag;
            springJoint.connectedBody.angularDrag = oldAngularDrag;
            springJoint.connectedBody = null;
        }
    }

    Camera FindCamera() 
    {
        if (camera)
        {
            return camera;
        }
        else
        {
            return Camera.main;
        }
    }
}
