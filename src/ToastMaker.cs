/*
 * Spawns toasts at its child positions at random intervals between minSpawn and maxSpawn, never
 * using the same child twice in a row. It shortens those intervals each time the score reaches a
 * multiple of nextLevelPoint. After every spawn, and whenever setKol is called, it moves the
 * object named "Kol" up to y 1.3 for a short time. GameManager.gameOver disables this component,
 * which stops spawning.
 */
using UnityEngine;

public class ToastMaker : MonoBehaviour
{ 
    public float minSpawn = 0;
    public float maxSpawn = 0;
    /// <summary>
    /// Used as an int modulus in Update, so it must not be 0.
    /// </summary>
    public int nextLevelPoint = 0;

    private float insTimer, timer;
    private Vector3 toastPos;
    bool isLevelUpDone = false;
    /// <summary>
    /// 99 is not a child index that is normally picked, so the first pick is accepted.
    /// </summary>
    int lastRand = 99;

    private GameObject kol;
    private Vector3 highKolPos, lowKolPos;
    private float kolTimer;
    private bool isKol;
    
    // Start is called before the first frame update
    void Start()
    {
        insTimer = Random.Range(minSpawn, maxSpawn);
        toastPos = new Vector3();

        // Needs a GameObject named "Kol" in the scene; its starting position is the low position.
        kol = GameObject.Find("Kol");
        lowKolPos = kol.transform.position;
        highKolPos = new Vector3(kol.transform.position.x, 1.3f, kol.transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        kolPos();

        if (timer > insTimer)
        {
            makeToast();
        }

        // isLevelUpDone makes each multiple count once. With nextLevelPoint 10, score 10 lowers
        // minSpawn by 0.05 and maxSpawn by 0.1 once, and nothing changes again until the score
        // leaves 10 and reaches 20. minSpawn stops dropping once it is at or below 0.2, and
        // maxSpawn once it is at or below 1.
        if (FindObjectOfType<GameManager>().getPoint() % nextLevelPoint == 0 && FindObjectOfType<GameManager>().getPoint() != 0 && isLevelUpDone == false)
        {
            isLevelUpDone = true;
            if(minSpawn > 0.2f)
            {
                minSpawn -= 0.05f;
            }
            if(maxSpawn > 1)
            {
                maxSpawn -= 0.1f;
            }

        }

        if (FindObjectOfType<GameManager>().getPoint() % nextLevelPoint != 0)
        {
            isLevelUpDone = false;
        }

        
    }

    void makeToast()
    {
        machinePosition();
        Instantiate(Resources.Load("Toast", typeof(GameObject)), toastPos, Random.rotation);
        // The next wait is drawn after each spawn, so later level-ups only affect the intervals
        // that follow.
        insTimer = Random.Range(minSpawn, maxSpawn);
        timer = 0;
        isKol = true;

        FindObjectOfType<AudioManager>().toasterNormalSound();
    }

    void machinePosition()
    {
        // Needs at least two children: with only one, no index other than the last one can be
        // drawn.
        int rand = Random.Range(0, transform.childCount);

        while (lastRand == rand)
        {
            rand = Random.Range(0, transform.childCount);
        }
        lastRand = rand;
        toastPos = transform.GetChild(rand).transform.position;
    }

    void kolPos()
    {
        kolTimer += Time.deltaTime;
        // Raises Kol for 0.3 seconds after a spawn or spam tap, then drops it back. The timer resets
        // every frame that Kol is low.
        if(kolTimer < 0.3f && isKol ==true)
        {
            kol.transform.position = highKolPos;
        }
        else
        {
            kol.transform.position = lowKolPos;
            kolTimer = 0f;
            isKol = false;
        }
    }

    /// <summary>
    /// Restarts the 0.3 s raise of Kol; PlayerActions calls this on each spam-toast tap.
    /// </summary>
    public void setKol()
    {
        kolTimer = 0;
        isKol = true;
    }
}
