using UnityEngine;
using UnityEngine.SceneManagement;


public class Intro : MonoBehaviour
{
    public float speed;
    private Vector3 finalSize;

    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        finalSize = new Vector3(0.2f, 0.2f, 1);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // Eases the scale toward 0.2 by a fraction of the remaining gap each frame. This slows the
        // shrink near the end rather than running at a fixed rate.
        transform.localScale = Vector3.Lerp(transform.localScale, finalSize, Time.deltaTime * speed);

        // The next scene loads after 3 seconds whatever the scale has reached.
        if(timer > 3)
        {
            SceneManager.LoadScene("SampleScene");
        }
    }
}
