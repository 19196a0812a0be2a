/*
 * Sends in-battle requests to the player's game server and copies the replies into the static
 * player_data tables. Start waits 40 seconds and then charges oil once. fix_tank and tank_reborn
 * spend gems on a repair or a respawn and update both the saved and the in-battle gem counts.
 * battle_end reports the battle's score and ammo use and stores the per-tank values the server
 * returns. Each request posts game_code and player_id to server_url plus its endpoint path, and a
 * transport error leaves every value unchanged.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ingame_netdownload : MonoBehaviour
{
    public string server_url;
    public string fix_tank_ingame_url;
    public string use_oil_ingame_url;
    public string reborn_url;
    public string battle_end_url;

    public ingame_ui ingame_ui;

    public virtual IEnumerator Start()
    {
        // server_url is read before the wait, so player_data.player_server must already be set
        // when the scene loads.
        server_url = player_data.player_server;
        // Oil is charged once, 40 seconds into the battle, and nothing in this class repeats the
        // request.
        yield return new WaitForSeconds(40);
        StartCoroutine(use_oil());
    }

    public virtual IEnumerator use_oil()
    {
        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_id", player_data.player_id);
        WWW data_WWW = new WWW(server_url + use_oil_ingame_url, playerForm);
        yield return data_WWW;

        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            string data_back = data_WWW.text;

            // The reply goes into slot 4 either way; only on "-99" is slot 5 left alone and
            // ingame_ui.quit started instead.
            if (data_WWW.text != "-99")
            {
                player_data.all_player_data[4] = data_back;
                player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
            }
            else
            {
                player_data.all_player_data[4] = data_back;



                ingame_ui.StartCoroutine(ingame_ui.quit());
            }
        }
    }

    public virtual IEnumerator fix_tank()
    {
        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_id", player_data.player_id);
        playerForm.AddField("player_cur_tank", player_data.player_cur_tank);
        WWW data_WWW = new WWW(server_url + fix_tank_ingame_url, playerForm);
        yield return data_WWW;

        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);

            string data_back = data_WWW.text;
            // Any reply other than "-999" is taken as the new gem total; a non-integer reply makes
            // int.Parse throw after slot 2 has already been written.
            if (data_WWW.text != "-999")
            {
                player_data.all_player_data[2] = data_back;
                player_data.player_gem = int.Parse(data_back);
                player_data_ingame.player_gem = player_data.player_gem;
                // The repair copies the tank's maximum hp into its current hp.
                ingame_ui.cam_con.tank_con.tank_cur_hp = ingame_ui.cam_con.tank_con.tank_hp;
            }
        }
    }

    public virtual IEnumerator tank_reborn()
    {
        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_id", player_data.player_id);
        WWW data_WWW = new WWW(server_url + reborn_url, playerForm);
        yield return data_WWW;

        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            string data_back = data_WWW.text;
            if (data_WWW.text != "-999")
            {
                player_data.all_player_data[2] = data_back;
                player_data.player_gem = int.Parse(data_back);
                player_data_ingame.player_gem = player_data.player_gem;
                // On success the tank controller's dead_time is set back to 0.
                ingame_ui.cam_con.tank_con.dead_time = 0;
            }
        }
    }

    public virtual IEnumerator battle_end(int type_in)
    {

        WWWForm playerForm = new WWWForm();
        playerForm.AddField("game_code", logo.game_code);
        playerForm.AddField("player_id", player_data.player_id);
        playerForm.AddField("player_cur_tank", player_data.player_cur_tank);
        playerForm.AddField("player_score", player_data_ingame.player_score);
        playerForm.AddField("player_dead", player_data_ingame.player_dead);
        playerForm.AddField("player_ammo_direct_coin", player_data_ingame.used_direct_coin);
        playerForm.AddField("player_ammo_direct_gem", player_data_ingame.used_direct_gem);
        playerForm.AddField("player_ammo_bomb_coin", player_data_ingame.used_bomb_coin);
        playerForm.AddField("player_ammo_bomb_gem", player_data_ingame.used_bomb_gem);
        playerForm.AddField("player_ammo_nuke_gem", player_data_ingame.used_nuke_gem);
        // type_in is forwarded unchanged; the other counters are the player_data_ingame totals
        // gathered during the battle.
        playerForm.AddField("type_in", type_in);

        WWW data_WWW = new WWW(server_url + battle_end_url, playerForm);
        yield return data_WWW;
        if (string.IsNullOrEmpty(data_WWW.error))
        {
            print(data_WWW.text);
            // Expected reply has five parts; e.g. "a/b/c/d/2" writes a and b to all_player_data[1]
            // and [3], then c and d to index 2 of the repair and ammo arrays.
            string[] data_back = data_WWW.text.Split("/"[0]);
            int player_tank_id;
            // Fewer than five parts, or a tank index that is not an integer or is negative, drops
            // the whole reply, so no slot is written.
            if (data_back.Length < 5 || !int.TryParse(data_back[4], out player_tank_id) || player_tank_id < 0)
                yield break;

            player_data.all_player_data[1] = data_back[0];
            player_data.all_player_data[3] = data_back[1];

            // An index past the end of either per-tank array is swallowed. Because the repair
            // string is written first, it can be stored even when the ammo string is not.
            try
            {
                player_data.player_tank_repair_string[player_tank_id] = data_back[2];
                player_data.player_all_ammo[player_tank_id] = data_back[3];
            }
            catch (System.IndexOutOfRangeException)
            {
            }


        }

    }

    public virtual void Main()
    {
    }
}
