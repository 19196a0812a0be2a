/*
 * Registers the character on the game server chosen by check, posting game_code and player_id to
 * server_url plus creat_player_url. Only the exact reply "done!" saves id and mark to PlayerPrefs
 * and loads the main scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class creat_player_net : MonoBehaviour
{
    public string creat_player_url;
    public string server_url;

    public virtual void Start()
    {
        server_url = player_data.player_server;
        StartCoroutine(creat_player());
    }

    public virtual void Update()
    {
    }

    public virtual IEnumerator creat_player()
    {

        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_id", player_data.player_id);
        WWW data_WWW = new WWW(server_url + creat_player_url, playerForm);
        yield return data_WWW;
        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            // Id and mark are saved only here; any other successful reply leaves the player on
            // this scene with nothing stored.
            if (data_WWW.text == "done!")
            {
                PlayerPrefs.SetInt("player_id", player_data.player_id);
                PlayerPrefs.SetInt("player_mark", player_data.player_mark);
                loading.levelname = "main";
                Application.LoadLevel("loading");
            }
        }
        else
        {
            loading.levelname = "serverbusy";
            Application.LoadLevel("loading");
        }
    }

    public virtual void Main()
    {
    }
}
