/*
 * Each frame casts a ray from the mouse position. On a left click this frame it acts on the hit
 * object by tag: "Toast" spawns a crumb, plays a bite sound, adds a point and destroys the toast;
 * "BurntToast" ends the game; "SpamToast" spawns a new toast at its position and calls
 * ToastMaker.setKol.
 */
using UnityEngine;

public class PlayerActions : MonoBehaviour
{
    private GameObject clickedObject;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The raycast runs every frame, even when there is no click; the click test comes after
        // it.
        clickedObject = ReturnClickedObject(out RaycastHit hit);

        if (clickedObject != null && clickedObject.gameObject.tag.Equals("Toast") && Input.GetMouseButtonDown(0))
        {
            Instantiate(Resources.Load("Crumb", typeof(GameObject)), clickedObject.transform.position, Quaternion.identity);
            FindObjectOfType<AudioManager>().biteSound();
            FindObjectOfType<GameManager>().addScore();
            Destroy(clickedObject);
        }
        if (clickedObject != null && clickedObject.gameObject.tag.Equals("BurntToast") && Input.GetMouseButtonDown(0))
        {
            FindObjectOfType<GameManager>().gameOver();
        }

        if (clickedObject != null && clickedObject.gameObject.tag.Equals("SpamToast") && Input.GetMouseButtonDown(0))
        {
            Instantiate(Resources.Load("Toast", typeof(GameObject)), clickedObject.transform.position, Random.rotation);
            FindObjectOfType<ToastMaker>().setKol();
            FindObjectOfType<AudioManager>().toasterSpamSound();
        }
    }

    private GameObject ReturnClickedObject(out RaycastHit hit)
    {
        GameObject target = null;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // No maxDistance is passed, so a hit can be at any range along the ray.
        if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
        {
            target = hit.collider.gameObject;
        }
        return target;
    }
}
