/*
 * Keeps the round's score and lives and drives the HUD. Start hides the end-of-round and settings
 * controls, then reads stored preferences. Other scripts call addScore, minusHealth and gameOver,
 * and Update runs the end-screen score count-up and swaps two firework objects. PlayerPrefs
 * carries state across scene reloads: the "Sound" and "Vibration" toggles, "HighScore", and
 * "AdResult"/"AdScore"; when "AdResult" reads "Success" at start, the score is restored from
 * "AdScore". The count-up only runs once gameOver has activated currentScore.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Remaining lives. Each minusHealth call decrements it and then hides healthList at the new
    /// value, so healthList needs at least as many entries as the starting count. Toast ends the
    /// game when this reaches 0 or less.
    /// </summary>
    public int lives;
    public Text scoreText;
    public Button restartButton;
    public Button pauseButton;
    public Button resumeButton;
    public Button vibrationButton;
    public Button soundButton;
    public Button continueButton;
    public GameObject currentScore;
    public GameObject highScore;
    public List<GameObject> healthList = null;
    public GameObject shadow;
    public GameObject logo;
    public GameObject spikeFirework;
    public GameObject tornadoFirework;
    public GameObject adPopup;

    public Sprite soundOn, soundOff;
    public Sprite vibrationOn, vibrationOff;

    /// <summary>
    /// isAdRewardedWatched is set at start when the score was restored from "AdScore", and gameOver
    /// then greys out continue. showNormalAd is drawn once per load and makes restart show a
    /// standard ad instead of reloading.
    /// </summary>
    private bool isGameEnded, isHighScore, isScoreLerped, isAdRewardedWatched, showNormalAd;
    public bool fireworkShow;

    private int score;
    /// <summary>
    /// lerpScore and lerpHighScore add up seconds of the end-screen count-up; fireworkTimer cycles
    /// from 0 to 1.8.
    /// </summary>
    private float lerpScore, lerpHighScore, scoreScore, fireworkTimer;


    // Start is called before the first frame update
    void Start()
    {
        resumeButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(false);
        adPopup.SetActive(false);
        currentScore.SetActive(false);
        highScore.SetActive(false);
        vibrationButton.gameObject.SetActive(false);
        soundButton.gameObject.SetActive(false);
        shadow.SetActive(false);
        spikeFirework.SetActive(false);
        tornadoFirework.SetActive(false);

        playerPrefsChecks();
    }

    // Update is called once per frame
    void Update()
    {
        scoreLerp();
        // Once set, the fireworks alternate on a 1.8 s cycle. For example, at a timer of 0.5 the
        // spike is shown, and at 1.2 the tornado. On the frame the timer passes 1.8 it resets
        // without changing either object.
        if(fireworkShow == true)
        {
            fireworkTimer += Time.deltaTime;
            if(fireworkTimer < 0.9f)
            {
                spikeFirework.SetActive(true);
                tornadoFirework.SetActive(false);
            }
            else if(fireworkTimer < 1.8f)
            {
                tornadoFirework.SetActive(true);
                spikeFirework.SetActive(false);
            }
            else
            {
                fireworkTimer = 0;
            }
        }

    }

    public void minusHealth()
    {
        // Vibrates only when the stored preference is exactly 1.
        if(PlayerPrefs.GetInt("Vibration") == 1)
        {
            Handheld.Vibrate();
        }
        lives--;
        // Uses the value after the decrement, so with 3 lives the first loss hides healthList[2].
        healthList[lives].SetActive(false);
    }

    public void gameOver()
    {
        // Disabling ToastMaker stops its Update, so no more toasts spawn and no more level-ups
        // happen.
        FindObjectOfType<ToastMaker>().enabled = false;
        logo.SetActive(false);
        shadow.SetActive(true);
        FindObjectOfType<AudioManager>().burntSound();
        Handheld.Vibrate();
        // The first child of this object is shown here and in pause, and hidden again in resume.
        transform.GetChild(0).gameObject.SetActive(true);
        pauseButton.gameObject.SetActive(false);
        resumeButton.gameObject.SetActive(false);
        isGameEnded = true;
        restartButton.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(true);
        soundButton.gameObject.SetActive(true);
        vibrationButton.gameObject.SetActive(true);
        scoreText.gameObject.SetActive(false);


        currentScore.SetActive(true);
        highScore.SetActive(true);

        // The first finished game always stores its score. After that only a strictly greater
        // score replaces it: with 12 stored, a score of 12 is not a high score. In that case the
        // stored value is written at once, while a new high score is counted up by scoreLerp.
        if (!PlayerPrefs.HasKey("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", score);
            isHighScore = true;
        }
        else
        {
            if (score > PlayerPrefs.GetInt("HighScore"))
            {
                PlayerPrefs.SetInt("HighScore", score);
                isHighScore = true;
            }
            else
            {
                isHighScore = false;
                highScore.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore").ToString();
            }
        }

        // The continue button is disabled and faded to 0.2 alpha in two cases: no ad is ready and
        // no rewarded continue was used, or a rewarded continue was already used this round. In
        // the second case "AdResult" goes back to "Ready", so the next load starts at score 0.
        if (!FindObjectOfType<AdManager>().adIsReady() && isAdRewardedWatched == false)
        {
            continueButton.GetComponent<Button>().enabled = false;
            Color imgColor = continueButton.GetComponent<Image>().color;
            imgColor.a = 0.2f;
            continueButton.GetComponent<Image>().color = imgColor;
        }
        else if (isAdRewardedWatched == true)
        {
            continueButton.GetComponent<Button>().enabled = false;
            Color imgColor = continueButton.GetComponent<Image>().color;
            imgColor.a = 0.2f;
            continueButton.GetComponent<Image>().color = imgColor;

            PlayerPrefs.SetString("AdResult", "Ready");
        }
        else
        {
            continueButton.GetComponent<Button>().enabled = true;
        }
    }


    public void addScore()
    {
        // Called by PlayerActions once per plain toast tapped.
        score += 1;
        scoreText.text = score.ToString();
    }

    public int getPoint()
    {
        return score;
    }

    /// <summary>
    /// lerpScore grows by real frame time, so the shown score climbs toward 30% of the final value
    /// over 0.3 s and then snaps to the full score. For example, with a score of 50 it shows 10 at
    /// 0.2 s and 50 after 0.3 s. A new high score then runs the same 0.3 s count-up and starts the
    /// fireworks. "N0" with the invariant culture adds comma separators, such as 1,234.
    /// </summary>
    private void scoreLerp()
    {
        if(currentScore.activeInHierarchy == true)
        {
            lerpScore += Time.deltaTime / 1;
            var newScore = (int)Mathf.Lerp(0, score, lerpScore);

            if (lerpScore > 0.3f)
            {
                newScore = score;
                isScoreLerped = true;
    
                if (isHighScore == true && isScoreLerped == true)
                {
                    lerpHighScore += Time.deltaTime / 1;
                    var newHighScore = (int)Mathf.Lerp(0, PlayerPrefs.GetInt("HighScore"), lerpHighScore);

                    if (lerpHighScore > 0.3f)
                    {
                        newHighScore = PlayerPrefs.GetInt("HighScore");

                        fireworkShow = true;
                    }
                    highScore.transform.GetChild(0).GetComponent<Text>().text = newHighScore.ToString("N0", CultureInfo.InvariantCulture);

                }
                else
                {
                    highScore.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore").ToString();
                }
            }
            currentScore.transform.GetChild(0).GetComponent<Text>().text = newScore.ToString("N0", CultureInfo.InvariantCulture);
        }

    }

    public bool getIsGameEnded()
    {
        return isGameEnded;
    }

    /// <summary>
    /// Flips the stored preference between 1 and 0 and swaps the sprite to match. It vibrates once
    /// when switching on.
    /// </summary>
    public void vibration()
    {
        if (PlayerPrefs.GetInt("Vibration") == 1)
        {
            PlayerPrefs.SetInt("Vibration",0);
            vibrationButton.gameObject.GetComponent<Image>().sprite = vibrationOff;
        }
        else
        {
            Handheld.Vibrate();
            PlayerPrefs.SetInt("Vibration",1);
            vibrationButton.gameObject.GetComponent<Image>().sprite = vibrationOn;
        }
    }

    /// <summary>
    /// Any stored value other than 1 counts as off, so pressing switches it to on.
    /// </summary>
    public void sound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            soundButton.gameObject.GetComponent<Image>().sprite = soundOff;
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
            soundButton.gameObject.GetComponent<Image>().sprite = soundOn;
        }
    }

    /// <summary>
    /// Mirrors pause. Restoring timeScale to 1 lets deltaTime-driven timers and physics run again.
    /// </summary>
    public void resume()
    {
        logo.SetActive(false);
        shadow.SetActive(false);
        FindObjectOfType<AudioManager>().resumeSound();
        transform.GetChild(0).gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(true);
        resumeButton.gameObject.SetActive(false);
        vibrationButton.gameObject.SetActive(false);
        soundButton.gameObject.SetActive(false);
        Time.timeScale = 1;
    }
    /// <summary>
    /// Setting timeScale to 0 makes Time.deltaTime zero, which freezes physics, the spawn timers
    /// and the count-up.
    /// </summary>
    public void pause()
    {
        logo.SetActive(true);
        shadow.SetActive(true);
        FindObjectOfType<AudioManager>().pauseSound();
        transform.GetChild(0).gameObject.SetActive(true);
        pauseButton.gameObject.SetActive(false);
        resumeButton.gameObject.SetActive(true);
        vibrationButton.gameObject.SetActive(true);
        soundButton.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// timeScale is reset first because it is a static setting that survives a scene reload. When a
    /// standard ad is shown, this method does not reload the scene itself.
    /// </summary>
    public void restart()
    {
        FindObjectOfType<AudioManager>().resumeSound();
        Time.timeScale = 1;
        if (showNormalAd == true && FindObjectOfType<AdManager>().adIsReady() == true)
        {
            FindObjectOfType<AdManager>().showStandardAd();
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void watchAdBeforeContinue()
    {
        adPopup.SetActive(true);
    }


    public void yesButton()
    {
        // Passes the current score to AdManager so the round can be resumed from it.
        FindObjectOfType<AdManager>().showRewardedAd(score);
    }

    public void noButton()
    {
        adPopup.SetActive(false);
    }

    /// <summary>
    /// A missing "Sound" or "Vibration" key is stored as 1 (on), and the button keeps the sprite it
    /// was given in the editor.
    /// </summary>
    void playerPrefsChecks()
    {
        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        else if(PlayerPrefs.GetInt("Sound") == 1)
        {
            soundButton.gameObject.GetComponent<Image>().sprite = soundOn;
        }
        else
        {
            soundButton.gameObject.GetComponent<Image>().sprite = soundOff;
        }

        if (!PlayerPrefs.HasKey("Vibration"))
        {
            PlayerPrefs.SetInt("Vibration", 1);
        }
        else if (PlayerPrefs.GetInt("Vibration") == 1)
        {
            vibrationButton.gameObject.GetComponent<Image>().sprite = vibrationOn;
        }
        else
        {
            vibrationButton.gameObject.GetComponent<Image>().sprite = vibrationOff;
        }

        if (PlayerPrefs.HasKey("AdResult") && PlayerPrefs.GetString("AdResult").Equals("Success"))
        {
            score = PlayerPrefs.GetInt("AdScore");
            isAdRewardedWatched = true;
        }
        else
        {
            score = 0;
            isAdRewardedWatched = false;
        }

        // Random.Range with ints excludes the maximum, so rand is 0 to 9, and 7, 8 and 9 give a
        // 3-in-10 chance.
        int rand = UnityEngine.Random.Range(0, 10);
        if (rand >= 7)
        {
            showNormalAd = true;
        }
        else
        {
            showNormalAd = false;
        }

        // Left empty until gameOver or scoreLerp fills it.
        highScore.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Clearing the ad keys on quit means a fresh launch starts at score 0 instead of restoring a
    /// continued score.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("AdScore", 0);
        PlayerPrefs.SetString("AdResult", "Ready");
        PlayerPrefs.SetString("ShowNormalAd", "False");
    }
}
