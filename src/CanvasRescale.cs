/*
 * Shrinks and shifts the in-game UI once at start on lower-resolution screens. This happens only
 * when the device resolution is below 1080 wide and also below 1920 high. In that case the
 * buttons, score texts and ad panel child are scaled down, several elements are nudged from their
 * scene positions, and the health bars are flattened on Z. Offsets are added to the positions set
 * in the scene rather than replacing them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasRescale : MonoBehaviour
{
    public GameObject score;
    public GameObject continueButton;
    public GameObject pauseButton;
    public GameObject resumeButton;
    public GameObject restartButton;
    public GameObject currentScore;
    public GameObject highScore;
    public GameObject vibrationButton;
    public GameObject soundButton;
    public GameObject health;
    public GameObject health1;
    public GameObject health2;
    public GameObject adShadow;

    // Start is called before the first frame update
    void Start()
    {
        // Both limits must hold: 720x1280 is adjusted, but 720x2160 fails the height test and
        // 1080x1920 fails the width test, so both are left unchanged.
        if (Screen.currentResolution.width < 1080)
        {
            if (Screen.currentResolution.height < 1920)
            {
                score.transform.localScale = new Vector3(.25f, .25f, .25f);
                continueButton.transform.localScale = new Vector3(.28f, .28f, .28f);
                // Raises the continue button by 148 units in its parent's space and keeps its X
                // and Z.
                continueButton.transform.GetComponent<RectTransform>().localPosition = new Vector3(continueButton.transform.GetComponent<RectTransform>().localPosition.x, continueButton.transform.GetComponent<RectTransform>().localPosition.y + 148f, continueButton.transform.GetComponent<RectTransform>().localPosition.z);
                pauseButton.transform.localScale = new Vector3(.25f, .25f, .25f);
                resumeButton.transform.localScale = new Vector3(.25f, .25f, .25f);
                restartButton.transform.localScale = new Vector3(.25f, .25f, .25f);
                currentScore.transform.localScale = new Vector3(.20f, .20f, .20f);
                // The current score and the high score both move 87 units to the right.
                currentScore.transform.GetComponent<RectTransform>().localPosition = new Vector3(currentScore.transform.GetComponent<RectTransform>().localPosition.x + 87f, currentScore.transform.GetComponent<RectTransform>().localPosition.y, currentScore.transform.GetComponent<RectTransform>().localPosition.z);
                highScore.transform.localScale = new Vector3(.20f, .20f, .20f);
                highScore.transform.GetComponent<RectTransform>().localPosition = new Vector3(highScore.transform.GetComponent<RectTransform>().localPosition.x + 87f, highScore.transform.GetComponent<RectTransform>().localPosition.y, highScore.transform.GetComponent<RectTransform>().localPosition.z);
                vibrationButton.transform.localScale = new Vector3(.20f, .20f, .20f);
                // The vibration and sound buttons move 55 units toward each other: vibration to
                // the right here, sound to the left below.
                vibrationButton.transform.GetComponent<RectTransform>().localPosition = new Vector3(vibrationButton.transform.GetComponent<RectTransform>().localPosition.x + 55f, vibrationButton.transform.GetComponent<RectTransform>().localPosition.y, vibrationButton.transform.GetComponent<RectTransform>().localPosition.z);
                soundButton.transform.localScale = new Vector3(.20f, .20f, .20f);
                soundButton.transform.GetComponent<RectTransform>().localPosition = new Vector3(soundButton.transform.GetComponent<RectTransform>().localPosition.x - 55f, soundButton.transform.GetComponent<RectTransform>().localPosition.y, soundButton.transform.GetComponent<RectTransform>().localPosition.z);
                // Only the first child of adShadow is scaled, not the shadow itself, so adShadow
                // must have at least one child.
                adShadow.transform.GetChild(0).localScale = new Vector3(.20f, .20f, .20f);
                // The health bars keep their X and Y scale; only Z is set to 0.14.
                health.transform.localScale = new Vector3(health.transform.localScale.x, health.transform.localScale.y, .14f);
                health1.transform.localScale = new Vector3(health1.transform.localScale.x, health1.transform.localScale.y, .14f);
                health2.transform.localScale = new Vector3(health2.transform.localScale.x, health2.transform.localScale.y, .14f);
            }
        }

    }

}
