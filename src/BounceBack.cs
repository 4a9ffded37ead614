/*
 * Pushes both the scene's player and root bodies with one shared impulse whenever a collider
 * tagged Player, PlayerExtra, root or collision enters this trigger. The push goes sideways at
 * random, upward by a fixed amount and forward at random.
 */
using UnityEngine;

public class BounceBack : MonoBehaviour
{
    private PublicSenceData senceData;
    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.collider.CompareTag("Player") || other.collider.CompareTag("PlayerExtra") || other.collider.CompareTag("root") || other.collider.CompareTag("collision"))
        {
            // The int overload of Random.Range excludes its upper bound, so x falls in -100..99
            // and z in 100..149. Upward force is always 200.
            int xRandom = Random.Range(-100, 100);
            int zRandom = Random.Range(100, 150);
            float yOffset = 200;
            Vector3 bounceForce = new Vector3((float)xRandom, yOffset, zRandom);
            senceData.player.rigidbody.AddForce(bounceForce, ForceMode.Impulse);
            senceData.root.rigidbody.AddForce(bounceForce, ForceMode.Impulse);
        }
    }
}
