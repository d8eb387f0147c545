/*
 * Shows Unity Ads videos and passes their outcome to the next scene load through PlayerPrefs.
 * showRewardedAd stores the round score in a field, so the result callback can save it even though
 * it receives only the ShowResult. A finished rewarded view writes "AdResult" and "AdScore" and
 * then reloads the active scene, while a skip or failure only writes "AdResult". showStandardAd
 * shows a video only when an ad is ready, and its callback writes "ShowNormalAd" and reloads the
 * scene for each of the three outcomes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Holds the score between showRewardedAd and handleAdResult; a second call before the callback
    /// arrives overwrites it.
    /// </summary>
    private int score;

    public void showRewardedAd(int roundScore)
    {
        score = roundScore;
        Advertisement.Show("rewardedVideo", new ShowOptions() { resultCallback = handleAdResult });
    }

    public void showStandardAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", new ShowOptions() { resultCallback = handleNormalAdResult });
        }
    }

    private void handleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                PlayerPrefs.SetString("AdResult", "Success");
                PlayerPrefs.SetInt("AdScore", score);
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;

            case ShowResult.Skipped:
                PlayerPrefs.SetString("AdResult", "Skipped");
                break;

            case ShowResult.Failed:
                PlayerPrefs.SetString("AdResult", "Failed");
                break;
        }
    }

    private void handleNormalAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                PlayerPrefs.SetString("ShowNormalAd", "True");
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;

            case ShowResult.Skipped:
                PlayerPrefs.SetString("ShowNormalAd", "True");
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;

            case ShowResult.Failed:
                PlayerPrefs.SetString("ShowNormalAd", "True");
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;
        }
    }

    public bool adIsReady()
    {
        // Uses the same default-placement readiness check that showStandardAd makes before
        // showing.
        if (Advertisement.IsReady())
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
