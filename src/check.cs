/*
 * Asks a version endpoint whether this build may run and, if it may, asks a second endpoint which
 * game server the player belongs to, then loads the loading scene with the next scene's name
 * stored in loading.levelname. Start launches check_version, and an "ok" reply starts get_server.
 * get_server fills the static player_data fields from a slash-separated reply and picks the
 * creation or main scene from the ids saved in PlayerPrefs. A transport error in either step sends
 * the player to the serverbusy scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class check : MonoBehaviour
{
    public string check_version_url;
    public string get_server_url;

    public virtual void Start()
    {
        StartCoroutine(check_version());
    }

    public virtual void Update()
    {

    }



    public virtual IEnumerator check_version()
    {

        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_version", logo.game_version);
        // Platform is sent as one of three values; every runtime other than iPhone and Android
        // maps to "other".
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            playerForm.AddField("player_platform", "ios");
        else
            if (Application.platform == RuntimePlatform.Android)
                playerForm.AddField("player_platform", "android");
            else
                playerForm.AddField("player_platform", "other");

        WWW data_WWW = new WWW(check_version_url, playerForm);
        yield return data_WWW;
        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            // One reserved reply skips both branches below, so the coroutine ends with no scene
            // change.
            if (data_WWW.text != "fuckyou")
            {
                // Any other reply, even an empty body, is stored as the update URL, and the update
                // scene follows.
                if (data_WWW.text == "ok")
                    StartCoroutine(get_server());
                else
                {
                    update_game.update_url = data_WWW.text;
                    update_game_now();
                }
            }


        }
        else
        {
            // Only a transport error reaches here; a reply the server sends on purpose never does.
            loading.levelname = "serverbusy";
            Application.LoadLevel("loading");
        }




    }

    public virtual IEnumerator get_server()
    {
        print("get_server");
        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player with nothing saved sends id
        // 0 and mark 0.
        playerForm.AddField("player_id", PlayerPrefs.GetInt("player_id"));
        playerForm.AddField("player_mark", PlayerPrefs.GetInt("player_mark"));
        playerForm.AddField("player_name", player_data.player_name);
       

        WWW data_WWW = new WWW(get_server_url, playerForm);
        yield return data_WWW;
        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            if (data_WWW.text != "retry" && data_WWW.text != "cheat")
            {
                string[] player_info = data_WWW.text.Split("/"[0]);
                int info_id, info_mark, info_server_id;
                // Fewer than five parts, or an id, mark or server id that is not an integer, is
                // handled like a network failure.
                if (player_info.Length < 5
                    || !int.TryParse(player_info[0], out info_id)
                    || !int.TryParse(player_info[2], out info_mark)
                    || !int.TryParse(player_info[4], out info_server_id))
                {
                    loading.levelname = "serverbusy";
                    Application.LoadLevel("loading");
                    yield break;
                }
                // Both saved values still being 0 means no stored character, so the creation scene
                // follows; otherwise the main scene does.
                if (PlayerPrefs.GetInt("player_mark") == 0 && PlayerPrefs.GetInt("player_id") == 0)
                    loading.levelname = "creat";
                else
                    loading.levelname = "main";
                player_data.player_id = info_id;
                player_data.player_mark = info_mark;
                player_data.player_server = player_info[1];
                // The bare host becomes a base URL with a trailing slash, and creat_player_net and
                // ingame_netdownload append their endpoint paths straight onto it.
                player_data.player_server = "http://" + player_data.player_server +"/";
                player_data.player_name = player_info[3];
                player_data.player_server_id = info_server_id;
                Application.LoadLevel("loading");

            }
            else
                if (data_WWW.text == "retry")
            {
                // A "retry" reply waits two seconds and starts this coroutine again through
                // re_get_server, and nothing here caps the number of attempts.
                yield return new WaitForSeconds(2);
                re_get_server();
            }
            else if (data_WWW.text == "cheat")
            {
                // A "cheat" reply clears the saved id and mark, so the next run counts as a new
                // player, then returns to the logo scene after one second.
                PlayerPrefs.SetInt("player_id", 0);
                PlayerPrefs.SetInt("player_mark", 0);
                yield return new WaitForSeconds(1);
                loading.levelname = "logo";
                Application.LoadLevel("loading");
            }


        }
        else
        {
            loading.levelname = "serverbusy";
            Application.LoadLevel("loading");
        }






    }

    public virtual void re_get_server()
    {
        print("re_get_server()");
        StartCoroutine(get_server());
    }

    public virtual void update_game_now()
    {
        print("update_game");
        loading.levelname = "update";
        Application.LoadLevel("loading");
    }
    public virtual void Main()
    {
    }
}
