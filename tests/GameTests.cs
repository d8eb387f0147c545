/*
 * Plays the toast game through the helpers in Play: scenes load with a seeded draw, time moves by
 * frames and wait commands, and taps, button presses, ad outcomes and quitting are sent as text
 * commands. Sounds, vibration and ads are checked in the console text that Said returns.
 * PlayerPrefs are emptied only when a test starts, so within one test the high score, the toggles
 * and the carried score survive each Load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : Play
{
    static string Shown(GameObject board) => board.transform.GetChild(0).GetComponent<Text>().text;
    /// <summary>
    /// This is the height of the Kol object, which each launch is expected to leave at 1.3 one
    /// frame later.
    /// </summary>
    static float Kol => GameObject.Find("Kol").transform.position.y;

    [Fact]
    public void IntroShrinksTheLogoThenLoadsTheGame()
    {
        Load("Intro");
        var logo = GameObject.Find("Logo");
        Run("wait 2.9");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        // At 2.9 s the logo has shrunk to a scale between 0.2 and 0.21 while the intro still
        // shows, and 0.2 s later the game scene has replaced the intro.
        Assert.InRange(logo.transform.localScale.x, 0.2f, 0.21f);
        Run("wait 0.2");
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ToastFliesOutOfTheToastersInTurnAndSpawningSpeedsUpAtEachLevel()
    {
        Load("SampleScene");
        // These tests rely on -1 making slices burnt and 9 making them good, as Burn and Eat do.
        Prefab.burntToastPossibility = -1;
        Said();
        var seen = new List<Toast>();
        var from = new List<float>();
        while (from.Count < 6)
        {
            Frame();
            foreach (var slice in Slices.Except(seen).ToList())
            {
                seen.Add(slice);
                from.Add(slice.transform.position.x);
                Frame();
                Assert.Equal(1.3f, Kol);
            }
        }
        // There are six launches from exactly two x positions, and no two launches in a row share
        // a position, so with toasters at a and b the order runs a, b, a, b, a, b.
        Assert.Equal(2, from.Distinct().Count());
        Assert.All(from.Skip(1).Zip(from), pair => Assert.NotEqual(pair.First, pair.Second));
        // Splitting on the sound text gives one more piece than there are occurrences of it.
        Assert.Equal(6, Said().Split("sound: toasterNormal").Length - 1);

        var maker = Object.FindObjectOfType<ToastMaker>();
        // With nextLevelPoint at 2, one eaten slice leaves the spawn range at 1 to 2.5, two narrow
        // it to 0.95 to 2.4 within half a second, and four narrow it to 0.9 to 2.3, so each level
        // takes 0.05 off the minimum and 0.1 off the maximum.
        maker.nextLevelPoint = 2;
        Eat();
        Frame();
        Assert.Equal((1f, 2.5f), (maker.minSpawn, maker.maxSpawn));
        Eat();
        Run("wait 0.5");
        Assert.Equal((0.95f, 2.4f), (maker.minSpawn, maker.maxSpawn));
        Eat();
        Eat();
        Frame();
        Assert.Equal(0.9f, maker.minSpawn, 3);
        Assert.Equal(2.3f, maker.maxSpawn, 3);
    }

    [Fact]
    public void TappingAGoodSliceEatsItAndLeavesACrumb()
    {
        Load("SampleScene");
        Said();
        var slice = Eat();
        Assert.True(slice == null);
        Assert.Equal("1", Manager.scoreText.text);
        Assert.Contains("sound: bite", Said());
        // The crumb exists 0.9 s after the bite and is gone by 1.1 s.
        Run("wait 0.9");
        Assert.NotNull(GameObject.Find("Crumb(Clone)"));
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Crumb(Clone)"));
    }

    [Fact]
    public void TappingTheSpamToasterLaunchesASliceFromIt()
    {
        Load("SampleScene");
        var spam = GameObject.Find("SpamToaster");
        Said();
        Tap(spam);
        // The new slice starts where the spam toaster stands, and the toaster stays active.
        Assert.Contains(Slices, t => t.transform.position.ToString() == spam.transform.position.ToString());
        Frame();
        Assert.Equal(1.3f, Kol);
        Assert.Contains("sound: toasterSpam", Said());
        Assert.True(spam != null && spam.activeInHierarchy);
    }

    [Fact]
    public void GoodSlicesThatLandCostALifeAndTheLastEndsTheGameBurntOnesCostNothing()
    {
        Load("SampleScene");
        Prefab.burntToastPossibility = -1;
        var burnt = Rising("BurntToast");
        // A burnt slice carries a material named burnt, and letting it fall costs no life.
        Assert.Equal("burnt", burnt.GetComponent<MeshRenderer>().materials[0].name);
        Until(() => burnt == null);
        Assert.Equal(3, Manager.lives);

        // With only good slices, the first to land drops lives from 3 to 2, hides heart 2 (the
        // last in healthList) and vibrates, since vibration starts on; the game ends only when
        // lives reach 0.
        Prefab.burntToastPossibility = 9;
        Said();
        Until(() => Manager.lives < 3);
        Assert.False(Manager.healthList[2].activeSelf);
        Assert.Contains("vibrate", Said());
        Assert.False(Manager.getIsGameEnded());
        Until(() => Manager.getIsGameEnded());
        Assert.Equal(0, Manager.lives);
    }

    [Fact]
    public void TappingABurntSliceEndsTheGame()
    {
        Load("SampleScene");
        Said();
        Burn();
        Assert.True(Manager.getIsGameEnded());
        Assert.Contains("sound: burnt", Said());
        // Ending the game stores HighScore even when the score is 0.
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
        Assert.True(PlayerPrefs.HasKey("HighScore"));
    }

    [Fact]
    public void TheEndScreenCountsTheScoreUpAndCelebratesANewHighScore()
    {
        PlayerPrefs.SetInt("HighScore", 2);
        Load("SampleScene");
        Eat();
        Eat();
        Eat();
        Burn();
        var gm = Manager;
        Assert.False(Object.FindObjectOfType<ToastMaker>().enabled);
        Assert.True(gm.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(gm.restartButton.gameObject.activeSelf && gm.continueButton.gameObject.activeSelf);
        // The score counts up from 0 on the first frame to 3 within 0.35 s, and the new best of 3
        // is already stored. The spike firework shows by 0.75 s and gives way to the tornado
        // firework by 1.65 s.
        Frame();
        Assert.Equal("0", Shown(gm.currentScore));
        Run("wait 0.35");
        Assert.Equal("3", Shown(gm.currentScore));
        Assert.Equal(3, PlayerPrefs.GetInt("HighScore"));
        Assert.False(gm.spikeFirework.activeSelf);
        Run("wait 0.4");
        Assert.Equal("3", Shown(gm.highScore));
        Assert.True(gm.spikeFirework.activeSelf);
        Run("wait 0.9");
        Assert.True(gm.tornadoFirework.activeSelf && !gm.spikeFirework.activeSelf);

        // After the restart, a score of 0 leaves the shown best at 3, stores nothing new and
        // starts no firework.
        Run("press restart");
        Burn();
        Assert.Equal("3", Shown(Manager.highScore));
        Run("wait 1");
        Assert.False(Manager.spikeFirework.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void NoSliceMovesAfterTheGameEnds()
    {
        Load("SampleScene");
        Prefab.burntToastPossibility = 9;
        Until(() => Manager.getIsGameEnded());
        // Each slice in flight is paired with its position as a two-decimal string, and that
        // position must not change over three more seconds.
        var flying = Slices.Select(t => (slice: t, at: t.transform.position.ToString())).ToList();
        Assert.NotEmpty(flying);
        Run("wait 3");
        Assert.All(flying, f => Assert.Equal(f.at, f.slice.transform.position.ToString()));
        Assert.Equal(0, Manager.lives);
    }

    [Fact]
    public void PauseStopsTimeAndShowsTheMenuResumeHidesIt()
    {
        Load("SampleScene");
        var slice = Rising("Toast").transform;
        Said();
        Run("press pause");
        var gm = Manager;
        var at = slice.position.ToString();
        Run("wait 1");
        Assert.Equal(at, slice.position.ToString());
        // While paused, the menu on the manager's first child is shown together with the sound and
        // vibration buttons.
        Assert.True(gm.transform.GetChild(0).gameObject.activeSelf && gm.soundButton.gameObject.activeSelf && gm.vibrationButton.gameObject.activeSelf);
        Assert.Contains("sound: pause", Said());
        Run("press resume");
        Run("wait 0.1");
        Assert.NotEqual(at, slice.position.ToString());
        Assert.False(gm.transform.GetChild(0).gameObject.activeSelf || gm.soundButton.gameObject.activeSelf || gm.vibrationButton.gameObject.activeSelf);
        Assert.Contains("sound: resume", Said());
    }

    [Fact]
    public void TheSoundToggleIsStoredAndMutesMusicAndEffects()
    {
        Load("SampleScene");
        Run("press pause");
        Said();
        // Turning sound off stores Sound as 0 and swaps the sprite, and on resume the music volume
        // goes to 0 and no effect sound is logged.
        Run("press sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("soundOff", Manager.soundButton.GetComponent<Image>().sprite.name);
        Run("press resume");
        var said = Said();
        Assert.Contains("Music volume 0", said);
        Assert.DoesNotContain("sound:", said);

        // Reloading keeps PlayerPrefs, so the button comes back off, and pressing it again sets
        // the music back to 1.
        Load("SampleScene");
        Assert.Equal("soundOff", Manager.soundButton.GetComponent<Image>().sprite.name);
        Run("press pause");
        Said();
        Run("press sound");
        Assert.Equal("soundOn", Manager.soundButton.GetComponent<Image>().sprite.name);
        Assert.Contains("Music volume 1", Said());
    }

    [Fact]
    public void TheVibrationToggleIsStoredAndBuzzesWhenTurnedOn()
    {
        Load("SampleScene");
        Run("press pause");
        Said();
        Run("press vibration");
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Assert.Equal("vibrationOff", Manager.vibrationButton.GetComponent<Image>().sprite.name);
        Run("press resume");
        Prefab.burntToastPossibility = 9;
        // A lost life with vibration off logs no vibrate, while switching vibration on stores 1
        // and logs vibrate at once.
        Until(() => Manager.lives < 3);
        Assert.DoesNotContain("vibrate", Said());

        Run("press pause");
        Run("press vibration");
        Assert.Equal(1, PlayerPrefs.GetInt("Vibration"));
        Assert.Equal("vibrationOn", Manager.vibrationButton.GetComponent<Image>().sprite.name);
        Assert.Contains("vibrate", Said());
    }

    [Fact]
    public void RestartReloadsTheGameAfterAStandardAdWhenTheDrawPicksIt()
    {
        // The seed decides the restart: with seed 1 the game reloads with score 0 and 3 lives and
        // no ad, and with seed 2 a video ad is shown before SampleScene loads.
        Load("SampleScene", seed: 1);
        Eat();
        Burn();
        Said();
        Run("press restart");
        Frame();
        Assert.Equal("0", Manager.scoreText.text);
        Assert.Equal(3, Manager.lives);
        Assert.DoesNotContain("ad shown", Said());

        Load("SampleScene", seed: 2);
        Burn();
        Said();
        Run("press restart");
        Assert.Matches("ad shown: video.*\\s+scene loaded: SampleScene", Said());

        Load("SampleScene", seed: 2);
        Burn();
        // After ad none, the seed 2 restart shows no ad and the score is back at 0.
        Run("ad none");
        Said();
        Run("press restart");
        Assert.DoesNotContain("ad shown", Said());
        Assert.Equal(0, Manager.getPoint());
    }

    [Fact]
    public void ContinueCarriesTheScoreOverAFinishedRewardedAdOnce()
    {
        Load("SampleScene");
        Eat();
        Eat();
        Burn();
        Run("press continue");
        Assert.True(Manager.adPopup.activeSelf);
        Run("press no");
        Assert.False(Manager.adPopup.activeSelf);
        var round = Manager;
        // Skipped and failed ads leave the same GameManager in place, so the scene was not
        // reloaded.
        foreach (var end in new[] { "skipped", "failed" })
        {
            Run("ad " + end);
            Run("press continue");
            Run("press yes");
            Assert.Same(round, Manager);
        }
        // Only a finished ad reloads the scene, destroying the old manager, and the new round
        // starts with the score of 2.
        Run("ad finished");
        Run("press continue");
        Run("press yes");
        Assert.True(round == null);
        Frame();
        Assert.Equal("2", Manager.scoreText.text);
        Burn();
        // Continue works once: afterwards its button is dimmed to alpha 0.2 and pressing it only
        // logs that it can't be pressed.
        Assert.Equal(0.2f, Manager.continueButton.GetComponent<Image>().color.a);
        Said();
        Run("press continue");
        Assert.Contains("continue can't be pressed", Said());

        Load("SampleScene");
        Assert.Equal("0", Manager.scoreText.text);
        Eat();
        Burn();
        Run("press continue");
        Run("press yes");
        Run("ad none");
        Burn();
        // After a continue, a restart starts from 0 again, but continue stays unavailable and its
        // popup stays hidden.
        Run("press restart");
        Assert.Equal("0", Manager.scoreText.text);
        Burn();
        Said();
        Run("press continue");
        Assert.Contains("continue can't be pressed", Said());
        Assert.False(Manager.adPopup.activeSelf);
    }

    [Fact]
    public void SoundAndVibrationStartOnAndQuittingDropsTheCarriedScore()
    {
        Load("SampleScene");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Vibration")));
        // A stored AdResult of Success with AdScore 4 makes the next load start at 4, and quit
        // clears this so the load after it starts at 0.
        PlayerPrefs.SetString("AdResult", "Success");
        PlayerPrefs.SetInt("AdScore", 4);
        Load("SampleScene");
        Assert.Equal("4", Manager.scoreText.text);
        Run("quit");
        Load("SampleScene");
        Assert.Equal("0", Manager.scoreText.text);
    }

    [Fact]
    public void SmallScreensScaleAndShiftTheInterface()
    {
        // On 720 by 1280 the interface is scaled and moved. Both 1080 by 1920 and 720 by 1920 keep
        // scale 1 and the continue button at -500, so in these cases the height decides, since 720
        // by 1280 has the same ratio as 1080 by 1920.
        Screen.currentResolution = new Resolution { width = 720, height = 1280 };
        Load("SampleScene");
        var gm = Manager;
        Assert.Equal(0.25f, gm.scoreText.transform.localScale.x);
        Assert.Equal(-352, gm.continueButton.transform.localPosition.y);
        Assert.Equal(87, gm.currentScore.transform.localPosition.x);
        Assert.Equal((-95f, 95f), (gm.vibrationButton.transform.localPosition.x, gm.soundButton.transform.localPosition.x));
        Assert.Equal(0.14f, gm.healthList[2].transform.localScale.z);
        Assert.Equal(0.2f, gm.adPopup.transform.GetChild(0).localScale.x);

        foreach (var (width, height) in new[] { (1080, 1920), (720, 1920) })
        {
            Screen.currentResolution = new Resolution { width = width, height = height };
            Load("SampleScene");
            Assert.Equal(1, Manager.scoreText.transform.localScale.x);
            Assert.Equal(-500, Manager.continueButton.transform.localPosition.y);
        }
    }

    [Fact]
    public void AGizmoDrawsItsWireSphere()
    {
        Load("SampleScene");
        var gizmo = GameObject.Find("Toaster2").GetComponent<Gizmo>();
        gizmo.gizmoSize = 0.5f;
        gizmo.gizmoColor = new Color(1, 0, 0);
        Said();
        Run("wait 0");
        // A wait of 0 is enough to print the sphere at Toaster2's position with the new size and
        // colour.
        Assert.Contains("gizmo: wire sphere at (1.50, -3.00, 0.00), radius 0.5, colour RGBA(1.00, 0.00, 0.00, 1.00)", Said());
    }
}
