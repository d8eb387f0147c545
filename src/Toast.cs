/*
 * Each toast decides once in Start whether it is burnt, then launches itself upward with a
 * sideways push and a random spin. Update freezes it in place once GameManager reports the game
 * has ended. When it hits "Ground", a plain "Toast" costs a life, and ends the game at 0 lives.
 * Every toast that hits the ground is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Toast : MonoBehaviour
{
    public Material burnt;
    public Material burntCrust;
    /// <summary>
    /// rand is 0 to 9, and the toast is burnt when rand is greater than this value. For example, 7
    /// gives a 2-in-10 chance (8 or 9). A value of 9 or more means no toast is ever burnt.
    /// </summary>
    public int burntToastPossibility;
    List<Vector3> directionList;
    
    // Start is called before the first frame update
    void Start()
    {
        int rand = UnityEngine.Random.Range(0, 10);
        if (rand > burntToastPossibility)
        {
            transform.GetComponent<MeshRenderer>().materials = new[] { burnt, burntCrust };
            gameObject.tag = "BurntToast";
        }

        directionList = new List<Vector3>();
        directionList.Add(Vector3.left);
        directionList.Add(Vector3.right);
        directionList.Add(Vector3.up);
        directionList.Add(Vector3.down);
        // Upward speed is 13 to 15, plus a sideways push of 2 to 5 to the left or right, since
        // randomSideDirection picks only the first two list entries.
        GetComponent<Rigidbody>().velocity = (Vector3.up * Random.Range(13f, 15f)) + (randomSideDirection() * Random.Range(2f, 5f));
        // The spin axis is the sum of two random list entries, so it can cancel out (left plus
        // right gives no torque) or double (up plus up gives (0, 2, 0)).
        GetComponent<Rigidbody>().AddTorque(randomRotation() * Random.Range(10f, 20f));

        // This is a global physics setting: objects on layer 9 stop colliding with each other.
        // Repeating the call on each toast has the same effect.
        Physics.IgnoreLayerCollision(9, 9);
    }

    // Update is called once per frame
    void Update()
    {
        if(FindObjectOfType<GameManager>().getIsGameEnded() == true)
        {
            // Freezes every position and rotation axis and turns off gravity, so the toast stays
            // where it was when the game ended.
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            transform.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            transform.GetComponent<Rigidbody>().useGravity = false;
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag.Equals("Ground"))
        {
            // Only the plain "Toast" tag costs a life; toasts tagged "BurntToast" in Start, and
            // any other tag, are just destroyed.
            if(gameObject.tag.Equals("Toast"))
            {
                    FindObjectOfType<GameManager>().minusHealth();
                    if (FindObjectOfType<GameManager>().lives <= 0)
                    {
                        FindObjectOfType<GameManager>().gameOver();
                    }
            }
            Destroy(gameObject);

        }
    }

    Vector3 randomRotation()
    {
        return directionList[Random.Range(0, 4)] + directionList[Random.Range(0, 4)];
    }
    Vector3 randomSideDirection()
    {
        return directionList[Random.Range(0, 2)];
    }
}
