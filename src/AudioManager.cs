/*
 * Plays game sound effects and mutes or unmutes background music from the "Sound" PlayerPrefs
 * value. Music volume follows that value on every frame: 0 when it is 0 and full otherwise. Each
 * effect method plays its clip on the shared effects source only when the value is exactly 1, so a
 * value such as 2 keeps the music but plays no effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public List<AudioClip> biteList;
    public AudioClip burnt;
    public AudioClip pause;
    public AudioClip resume;
    public AudioClip toasterNormal;
    public AudioClip toasterSpam;
    public AudioSource audioSource;
    public AudioSource audioSourceMusic;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            audioSourceMusic.volume = 0f;
        }
        else
        {
            audioSourceMusic.volume = 1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Reading the value every frame means a toggle saved elsewhere reaches the music within
        // one frame.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            audioSourceMusic.volume = 0f;
        }
        else
        {
            audioSourceMusic.volume = 1f;
        }
    }

    public void burntSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.PlayOneShot(burnt);
        }
    }

    public void pauseSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.PlayOneShot(pause);
        }
    }

    public void resumeSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.PlayOneShot(resume);
        }
    }

    public void toasterNormalSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.PlayOneShot(toasterNormal);
        }
    }

    public void toasterSpamSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            audioSource.PlayOneShot(toasterSpam);
        }
    }

    public void biteSound()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            // Integer Random.Range excludes the upper bound, so indices run from 0 to 7 and
            // biteList needs at least eight clips.
            int number = Random.Range(0, 8);
            audioSource.PlayOneShot(biteList[number]);
        }
    }
}
