using UnityEngine;

public class Crumb : MonoBehaviour
{
    float timer;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // The timer starts at zero when the crumb is created, so it lives just over one second.
        if (timer > 1)
        {
            Destroy(gameObject);
        }
    }
}
