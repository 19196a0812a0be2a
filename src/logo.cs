/*
 * Sets up the first scene. Start shows the loading bar and sets the static game code and version
 * that every network form reads, along with the uLink license key. check waits five seconds and
 * starts the OBB fetch on Android. It then either shows the name bar and writes default settings
 * for a first-time player, or goes straight to the check scene.
 */
using UnityEngine;
using System.Collections;
using System;
using uLink;

[System.Serializable]
public class logo : MonoBehaviour
{

    [NonSerialized]
    public static string game_code;
    [NonSerialized]
    public static string game_version;

    public GameObject namebar;
    public GameObject loading_bar;


    public virtual void Start()
    {   

        // Playback of the attached audio starts three seconds into the clip.
        audio.time = 3;
        loading_bar.SetActive(true);
        namebar.SetActive(false);

        game_version = "1.0.0";
        game_code = "wot_hash_fuckmmo";
        uLink.Network.licenseKey = "YOUR-ULINK-LICENSE-KEY";

    }

    public virtual IEnumerator check()
    {

        yield return new WaitForSeconds(5);
        if (GooglePlayDownloader.RunningOnAndroid()) {
            GooglePlayDownloader.FetchOBB();
        }
        loading_bar.SetActive(false);
        // Missing keys read as 0, so only a player with no saved id and mark gets the defaults.
        if (PlayerPrefs.GetInt("player_mark") == 0 && PlayerPrefs.GetInt("player_id") == 0)
        {
            namebar.SetActive(true);
            PlayerPrefs.SetInt("invert_y", 1);
            PlayerPrefs.SetInt("music", 1);

            PlayerPrefs.SetFloat("sensitivity", 0.3f);


            // Graphic level follows core count: 1, 2, 4 or 8 cores give 0.01, 0.22, 0.33 or 0.5,
            // and any other count, such as 6, gives 0.15.
            if (SystemInfo.processorCount == 1)
                PlayerPrefs.SetFloat("graphic", 0.01f);
            else
                if (SystemInfo.processorCount == 2)
                    PlayerPrefs.SetFloat("graphic", 0.22f);
                else
                    if (SystemInfo.processorCount == 4)
                        PlayerPrefs.SetFloat("graphic", 0.33f);
                    else
                        if (SystemInfo.processorCount == 8)
                            PlayerPrefs.SetFloat("graphic", 0.5f);
                        else

                            PlayerPrefs.SetFloat("graphic", 0.15f);
        }
        else
        {
            player_data.player_name = "test";
            Application.LoadLevel("check");
        }
    }
    public virtual void Main()
    {
    }
}
