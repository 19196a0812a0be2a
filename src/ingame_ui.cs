/*
 * Runs the in-match HUD for a networked tank battle on uLink. Each frame, Update casts touches,
 * and on Windows also keys and the mouse, onto UI colliders, and it drives the reload bar, ammo
 * counts, chat input and the countdown label. update_score, which Main schedules to repeat,
 * rebuilds the scoreboard, sends the server's clock to clients, shows or hides the fix and reborn
 * buttons, and starts battle_end once time runs out. Chat and the three-row info feed reach every
 * peer through the talk_add and update_info RPCs. quit and battle_end share time_left and
 * game_end, and both end in a disconnect and a load of the "loading" scene.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ingame_ui : MonoBehaviour
{
    /// <summary>
    /// Supplies tank_con, the local player's tank, and player; a null tank_con means there is no
    /// local tank, and most reload and button logic is then skipped.
    /// </summary>
    public cam_con cam_con;
    public GameObject button_quit;
    public GameObject button_slide;
    public GameObject button_talk;
    public GameObject button_fix;
    public GameObject button_reborn;
    public TextMesh reborn_price_text;
    public GameObject button_score;
    public GameObject talk_bar;
    public GameObject new_talk_mark;
    public GameObject reloading_bar;
    public GameObject[] weapon_type_mark;
    public TextMesh text_reloading;
    public TextMesh text_armor_count;
    public GameObject talk_bar_all;
    public TextMesh text_selftalk;
    public TextMesh text_talk;
    /// <summary>
    /// The chat line being typed; the hidden GUI TextField in OnGUI and the touch keyboard both
    /// write into it.
    /// </summary>
    public string string_selftalk;
    /// <summary>
    /// The chat history, newline-separated with the newest message first, cut down to what fits the
    /// panel height.
    /// </summary>
    public string string_talk;
    /// <summary>
    /// True while the chat input has focus; OnGUI keeps focus on the hidden field, and Update wraps
    /// the typed text, only while it is set.
    /// </summary>
    public bool select;
    
    public TextMesh text_time;
    /// <summary>
    /// Seconds remaining in the match; only the server counts it down, and clients overwrite it
    /// through update_time.
    /// </summary>
    public float time_left;
    public TextMesh text_fixprice;
    public TextMesh text_coin;
    public TextMesh text_gem;
    
    public GameObject score_bar;
    public TextMesh text_name;
    public TextMesh text_score;
    public TextMesh text_dead;
    public GameObject[] team_mark;
    public GameObject[] enemy_mark;
    public TextMesh text_info01;
    public TextMesh text_info02;
    public TextMesh text_info03;
    public GameObject[] info_mark01;
    public GameObject[] info_mark02;
    public GameObject[] info_mark03;
    /// <summary>
    /// The icon index shown beside each info-feed row; values outside 0..8, such as the 9 used for
    /// plain messages, show no icon.
    /// </summary>
    public int mark_type01=0;
    public int mark_type02=0;
    public int mark_type03=0;
    public GameObject[] player_all;

    public Vector3 text_size;

    /// <summary>
    /// Recomputed every frame while typing; of these three, only text_one_line decides where line
    /// breaks go.
    /// </summary>
    public int self_change_line=0;
    public int self_length=0;
    public int text_one_line=0;

    /// <summary>
    /// Cooldowns in seconds that Update counts down; a tap sets them to 30 for fix and 15 for
    /// reborn.
    /// </summary>
    public float next_fix_time=0;
    public float next_reborn_time=0;
    
    public GameObject ui_all;
    public ingame_netdownload ingame_netdownload;
    public TextMesh final_player_exp_textmesh;
    public TextMesh final_player_coin_textmesh;
    public GameObject battle_end_bar;
    /// <summary>
    /// Set once the match is over, so battle_end is not started a second time by the timer or a
    /// server disconnect.
    /// </summary>
    public bool game_end=false;

    public AudioClip button_sound;
    
    /// <summary>
    /// Opened by select_talkbar; OnGUI reads keyboard.done while select is true, so select must
    /// only be set after this is assigned.
    /// </summary>
    public TouchScreenKeyboard keyboard;
    
    /// <summary>
    /// Scratch array of chat lines, filled by splitting string_talk on '\n'.
    /// </summary>
    public string[] new_talk;
    
    public GameObject fire_button;
    public GameObject change_button;
    public GameObject aim_button;

    /// <summary>
    /// Coroutine that resets the HUD, fills in prices after a short wait, and leaves the match if
    /// no tank has appeared 20 seconds later.
    /// </summary>
    public IEnumerator Start()
    {
        time_left=999;
        new_talk_mark.SetActive(false);
        game_end=false;
        string_selftalk=System.String.Empty;
        string_talk = System.String.Empty;
        text_selftalk.text = string_selftalk;
        text_talk.text = string_talk;
        // Each call shifts the feed down one row, so three calls blank all three rows; mark 9
        // fails the below-9 check, so no icon shows.
        update_info(System.String.Empty , 9);
        update_info(System.String.Empty , 9);
        update_info(System.String.Empty , 9);
        battle_end_bar.SetActive(false);
        
        button_fix.SetActive(false);
        button_reborn.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        // Prices are written only after the 0.2 second wait above.
        text_fixprice.text = player_data.tank_fix_price_ingame.ToString();
        reborn_price_text.text = player_data.wot_reborn_price.ToString();
        
        yield return new WaitForSeconds(20);
        // If cam_con still has no tank after 20 seconds, the player leaves the match.
        if(!cam_con.tank_con)StartCoroutine(quit());
    }

    public void OnGUI()
    {
        // This name must match the one passed to FocusControl below.
        GUI.SetNextControlName("talk_info");
        // A zero-sized field placed at x -10, limited to 50 characters, that catches
        // physical-keyboard typing into string_selftalk.
        string_selftalk=GUI.TextField(new Rect(-10,10,0,0),string_selftalk,50);
        if (select) {
            GUI.FocusControl("talk_info"); //實此上此行很重要

            // When the touch keyboard reports done, its text replaces the typed line and input
            // focus is released.
            if (keyboard.done)
            {
                string_selftalk = keyboard.text;
                deselect_talkbar();
            }
        }
    }

    public void Update()
    {
        if(next_fix_time>0)next_fix_time-=Time.deltaTime;
        if(next_reborn_time>0)next_reborn_time-=Time.deltaTime;
        
        // Clients keep the last value the server sent through update_time.
        if (uLink.Network.isServer) time_left -= Time.deltaTime;
        text_coin.text = player_data_ingame.player_coin.ToString();
        text_gem.text = player_data_ingame.player_gem.ToString();
        // "f0" rounds to whole seconds, for example 12.6 is shown as "13".
        text_time.text = time_left.ToString("f0");
        
        // Every touch is raycast up to 100 units from this object's camera; Began plays the click
        // sound, and Ended picks the action by which collider was hit.
        foreach (Touch t in Input.touches) 
        {
            Ray ray = camera.ScreenPointToRay(t.position);
            RaycastHit hit = new RaycastHit();
            if(Physics.Raycast(ray,out hit,100))
            {
                if(t.phase==TouchPhase.Began)AudioSource.PlayClipAtPoint(button_sound,new Vector3(0,0,0));
                if(t.phase==TouchPhase.Ended)
                {
                    if(hit.collider.gameObject==button_quit)
                    {
                        // Quitting zeroes the score. When a tank exists, its deaths are copied and
                        // battle_end(0) is reported before quit runs; battle_end reports 1 and
                        // keeps the score.
                        player_data_ingame.player_score=0;
                        if(cam_con.tank_con)
                        {
                            player_data_ingame.player_dead=cam_con.tank_con.player_dead;
                            ingame_netdownload.StartCoroutine(ingame_netdownload.battle_end(0));
                        }
                        StartCoroutine(quit());
                    }
                    else if(hit.collider.gameObject==button_slide)
                    {
                        new_talk_mark.SetActive(false);
                        show_talkbar();
                    }
                    else if(hit.collider.gameObject==talk_bar)
                    {
                        select_talkbar();
                    }
                    else if(hit.collider.gameObject==button_talk)
                    {
                        talk_send();
                    }
                    else if(hit.collider.gameObject==button_fix)
                    {
                        // The button hides and a 30 second cooldown starts; update_score only
                        // shows it again once next_fix_time has reached 0.
                        button_fix.SetActive(false);
                        next_fix_time= 30;
                        ingame_netdownload.StartCoroutine(ingame_netdownload.fix_tank());
                        //用uLink覆蓋自己的戰況通知
                        gameObject.GetComponent<uLink.NetworkView>().RPC("update_info", uLink.RPCMode.All, (player_data.player_name+" FIXED HIS TANK!"), 9);
                    }
                    else if (hit.collider.gameObject == button_score)
                    {
                        // A tap toggles the scoreboard, and it is refreshed before it is shown.
                        if (score_bar.activeSelf) score_bar.SetActive(false);
                        else {
                            update_score();
                            score_bar.SetActive(true);
                        }
                    }
                    else if(hit.collider.gameObject==button_reborn)
                    {
                        button_reborn.SetActive(false);
                        next_reborn_time = 15;
                        ingame_netdownload.StartCoroutine(ingame_netdownload.tank_reborn());
                    }  
                    
                    // A tap on anything but the talk bar, including the other buttons, ends chat
                    // input.
                    if(hit.collider.gameObject!=talk_bar)deselect_talkbar();
                }
            }
        }
        
        
        
        if (cam_con.tank_con)//如果玩家存在
        {
            if(cam_con.tank_con.weapon_paid_type>=6)
            {
                // Full reload time is wot_nuke_reload_time for types 6 and up, otherwise the
                // tank's own. The bar's x scale is (full − reload_time) / full; with full 4 and
                // reload_time 1 that is 0.75, and it reaches 1 when reload_time is 0.
                float nuke_time=(player_data.wot_nuke_reload_time-cam_con.tank_con.reload_time)/player_data.wot_nuke_reload_time;
                Vector3 size01=reloading_bar.transform.localScale;
                size01.x=nuke_time;
                reloading_bar.transform.localScale=size01;
            }
            else
            {
                float time01=(cam_con.tank_con.tank_reload_time-cam_con.tank_con.reload_time)/cam_con.tank_con.tank_reload_time;
                Vector3 size01=reloading_bar.transform.localScale;
                size01.x=time01;
                reloading_bar.transform.localScale=size01;
            }
            
            // The label and ammo count are rewritten only when the state flips between READY and
            // RELOADING, not on every frame.
            if(reloading_bar.transform.localScale.x>=1)
            {
                if(text_reloading.text!="READY!")
                {
                    text_reloading.text="READY!";
                    // Types 0 and 3 show "---"; 1 and 2 read player_direct_count, 4 and 5 read
                    // player_bomb_count[1..2], and 6 to 8 read player_nuke_count[0..2]. Any other
                    // type leaves the count as it was.
                    if(cam_con.tank_con.weapon_paid_type==0 || cam_con.tank_con.weapon_paid_type==3)text_armor_count.text="---";
                    else if(cam_con.tank_con.weapon_paid_type==1)text_armor_count.text=player_data_ingame.player_direct_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==2)text_armor_count.text=player_data_ingame.player_direct_count[2].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==4)text_armor_count.text=player_data_ingame.player_bomb_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==5)text_armor_count.text=player_data_ingame.player_bomb_count[2].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==6)text_armor_count.text=player_data_ingame.player_nuke_count[0].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==7)text_armor_count.text=player_data_ingame.player_nuke_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==8)text_armor_count.text=player_data_ingame.player_nuke_count[2].ToString();
                }
            }
            else
            {
                if(text_reloading.text!="RELOADING!")
                {
                    text_reloading.text="RELOADING!";
                    if(cam_con.tank_con.weapon_paid_type==0 || cam_con.tank_con.weapon_paid_type==3)text_armor_count.text="---";
                    else if(cam_con.tank_con.weapon_paid_type==1)text_armor_count.text=player_data_ingame.player_direct_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==2)text_armor_count.text=player_data_ingame.player_direct_count[2].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==4)text_armor_count.text=player_data_ingame.player_bomb_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==5)text_armor_count.text=player_data_ingame.player_bomb_count[2].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==6)text_armor_count.text=player_data_ingame.player_nuke_count[0].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==7)text_armor_count.text=player_data_ingame.player_nuke_count[1].ToString();
                    else if(cam_con.tank_con.weapon_paid_type==8)text_armor_count.text=player_data_ingame.player_nuke_count[2].ToString();
                }
            }
            
            // weapon_paid_type indexes weapon_type_mark, so it must be below the array's length.
            // Marks switch only when the current type's mark is inactive, meaning the weapon
            // changed.
            if(!weapon_type_mark[cam_con.tank_con.weapon_paid_type].activeSelf)
            {
                foreach(GameObject obj01 in weapon_type_mark)obj01.SetActive(false);
                weapon_type_mark[cam_con.tank_con.weapon_paid_type].SetActive(true);
                if(cam_con.tank_con.weapon_paid_type==0 || cam_con.tank_con.weapon_paid_type==3)text_armor_count.text="---";
                else if(cam_con.tank_con.weapon_paid_type==1)text_armor_count.text=player_data_ingame.player_direct_count[1].ToString();
                else if(cam_con.tank_con.weapon_paid_type==2)text_armor_count.text=player_data_ingame.player_direct_count[2].ToString();
                else if(cam_con.tank_con.weapon_paid_type==4)text_armor_count.text=player_data_ingame.player_bomb_count[1].ToString();
                else if(cam_con.tank_con.weapon_paid_type==5)text_armor_count.text=player_data_ingame.player_bomb_count[2].ToString();
                else if(cam_con.tank_con.weapon_paid_type==6)text_armor_count.text=player_data_ingame.player_nuke_count[0].ToString();
                else if(cam_con.tank_con.weapon_paid_type==7)text_armor_count.text=player_data_ingame.player_nuke_count[1].ToString();
                else if(cam_con.tank_con.weapon_paid_type==8)text_armor_count.text=player_data_ingame.player_nuke_count[2].ToString();
            }
        }	
            
        if(select)
        {
            text_selftalk.text = string_selftalk;
            text_size = text_talk.renderer.bounds.size;
            
            // text_one_line is characters divided by width/0.62. For example, 20 characters at
            // width 3.1 gives 3.1/0.62 = 5 and 20/5 = 4, so breaks go before indices 4, 8, 12 and
            // 16. At most four breaks are added, and a result of 0 adds none.
            self_change_line = (int)(text_selftalk.renderer.bounds.size.x / 0.62f);
            self_length = string_selftalk.Length;
            text_one_line = (int)(string_selftalk.Length / (text_selftalk.renderer.bounds.size.x / 0.62f));
            
            for(int i=0; i<string_selftalk.Length;i++)
            {
                // The label is cleared only inside the loop, so an empty string keeps the empty
                // text set above.
                if(i==0)text_selftalk.text=System.String.Empty;
                if(i!=0 && (i==text_one_line || i==(text_one_line*2) || i==(text_one_line*3) || i==(text_one_line*4) ) )
                {
                    text_selftalk.text += ("\n"+string_selftalk[i]);
                    continue;
                }
                text_selftalk.text += string_selftalk[i];
            }
        }
        
        // Desktop controls: T toggles the chat panel, the middle mouse button focuses input, Enter
        // sends, left shift shows the scoreboard while held, and Escape matches the quit button.
        if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer) 
        {
            if(Input.GetKeyDown("t")){show_talkbar();}
            if(Input.GetMouseButtonDown(2)){select_talkbar();}
            if(Input.GetKeyDown("return")){talk_send();}
            if(Input.GetKeyDown("left shift")){update_score(); score_bar.SetActive(true);}
            if(Input.GetKeyUp("left shift"))score_bar.SetActive(false);
            
            if(Input.GetKeyUp("escape"))
            {
                player_data_ingame.player_score=0;
                if(cam_con.tank_con)
                {
                    player_data_ingame.player_dead = cam_con.tank_con.player_dead;
                    
                    ingame_netdownload.StartCoroutine(ingame_netdownload.battle_end(0));
                }
                StartCoroutine(quit());
            }
            
        }
    }
    
    /// <summary>
    /// Works only while the chat panel is open. It seeds "|" as a placeholder and opens the touch
    /// keyboard with that text.
    /// </summary>
    public virtual void select_talkbar() 
    {
        if (talk_bar_all.activeSelf) {
            select = true;
            string_selftalk = "|";
            text_selftalk.text = string_selftalk;
            keyboard=TouchScreenKeyboard.Open(string_selftalk,TouchScreenKeyboardType.Default);
        }
    }
    public virtual void deselect_talkbar()
    {
        select=false;
        // A bare placeholder is cleared, so an untouched input leaves nothing behind.
        if(string_selftalk=="|")string_selftalk=string.Empty;
        text_selftalk.text = string_selftalk;
    }
    /// <summary>
    /// Toggles the chat panel; closing it also drops input focus, and opening it redraws the
    /// history.
    /// </summary>
    public virtual void show_talkbar()
    {
        if(talk_bar_all.activeSelf)
        {
            talk_bar_all.SetActive(false);
            select=false;
        }
        else
        {
            talk_bar_all.SetActive(true);
            
            text_talk.text=System.String.Empty;
            // Lines are added newest first until the rendered height reaches 0.88. The check runs
            // before each line is added, so the line that crosses the limit is kept and older ones
            // are dropped from string_talk for good.
            new_talk=string_talk.Split("\n"[0]);
            
            for(int i=0; i<new_talk.Length ;i++)
            {
                if(text_talk.renderer.bounds.size.y>=0.88f)break;
                
                if(i==0)
                {
                    string_talk=System.String.Empty;
                    string_talk+=new_talk[i];
                }
                else string_talk+=("\n"+new_talk[i]);
                text_talk.text=string_talk;
            }
        }
    }
    public virtual void talk_send()
    {
        // Empty text and the lone placeholder are not sent.
        if(text_selftalk.text.Length>0 && text_selftalk.text!="|")
        {
            // The displayed text is sent, so line breaks added by wrapping travel with the
            // message.
            string_selftalk=text_selftalk.text;
            
            // RPCMode.All includes the sender, so its own message arrives back through talk_add
            // rather than being added here.
            gameObject.GetComponent<uLink.NetworkView>().RPC("talk_add",uLink.RPCMode.All,player_data.player_name+" : \n"+string_selftalk);
            
            string_selftalk=System.String.Empty;
            text_selftalk.text = System.String.Empty;
        }
    }
    
    /// <summary>
    /// Called on every peer; it prepends the message, shows the new-message mark only if the panel
    /// is closed, and trims the history the same way show_talkbar does.
    /// </summary>
    [RPC]
    public virtual  void talk_add(string talk_in)
    {
        if(talk_bar_all.activeSelf)new_talk_mark.SetActive(false);
        else new_talk_mark.SetActive(true);
        string_talk=(talk_in+"\n")+string_talk;
        text_talk.text=System.String.Empty;
        new_talk=string_talk.Split("\n"[0]);
        
        for(int i=0; i<new_talk.Length ;i++)
        {
            if(text_talk.renderer.bounds.size.y>=0.88f)break;
            
            if(i==0)
            {
                string_talk=System.String.Empty;
                string_talk+=new_talk[i];
            }
            else string_talk+=("\n"+new_talk[i]);
            text_talk.text=string_talk;
        }
        
    }
    
    /// <summary>
    /// Shifts the three feed rows down, dropping the oldest. All icons are then cleared and one is
    /// shown for each row whose mark is 0..8 and within its array.
    /// </summary>
    [RPC]
    public virtual  void update_info(string info_in ,int mark_in)
    {
        text_info03.text=text_info02.text;
        mark_type03=mark_type02;
        
        text_info02.text=text_info01.text;
        mark_type02=mark_type01;
        
        text_info01.text=info_in;
        mark_type01=mark_in;
        
        clear_mark(info_mark01);
        clear_mark(info_mark02);
        clear_mark(info_mark03);
        
        if(mark_type01>=0 && mark_type01<9 && mark_type01<info_mark01.Length)info_mark01[mark_type01].SetActive(true);
        if(mark_type02>=0 && mark_type02<9 && mark_type02<info_mark02.Length)info_mark02[mark_type02].SetActive(true);
        if(mark_type03>=0 && mark_type03<9 && mark_type03<info_mark03.Length)info_mark03[mark_type03].SetActive(true);
    }
    public virtual void clear_mark(GameObject[] mark_collect_in)
    {
        foreach(GameObject tmp_mark in mark_collect_in)tmp_mark.SetActive(false);
    }
    
    /// <summary>
    /// Rebuilds the scoreboard from every object tagged "Player"; each must carry a tank_con. It
    /// also caches player_all for the disconnect handler and refreshes button and end-of-match
    /// state.
    /// </summary>
    public virtual void update_score()
    {
        player_all=GameObject.FindGameObjectsWithTag("Player");
        tank_con tmp_tank_con=null;
        text_name.text=System.String.Empty;
        text_score.text=System.String.Empty;
        text_dead.text=System.String.Empty;
        foreach(GameObject team1 in team_mark)team1.SetActive(false);
        foreach(GameObject team1 in enemy_mark)team1.SetActive(false);
        
        for(int i=0;i<player_all.Length;i++)
        {
            if(cam_con.player)
            {
                // Index i is shared with team_mark and enemy_mark, so those arrays need at least
                // as many entries as there are players. Only objects with the same root as
                // cam_con.player get the team mark.
                if(player_all[i].transform.root==cam_con.player.transform.root)team_mark[i].SetActive(true);
                else enemy_mark[i].SetActive(true);
            }
            
            tmp_tank_con=(tank_con)player_all[i].GetComponent("tank_con");
            text_name.text += (tmp_tank_con.player_name+"\n");
            text_score.text += (("SCORE:  "+tmp_tank_con.player_score)+"\n");
            text_dead.text += (("DEAD:  "+tmp_tank_con.player_dead)+"\n");
        }
        
        //update time
        if (uLink.Network.isServer)
            gameObject.GetComponent<uLink.NetworkView>().RPC("update_time", uLink.RPCMode.Others, time_left);
        
        //update fix button-------------------
        if(player_data_ingame.player_gem>=player_data.tank_fix_price_ingame)
        {
            if(next_fix_time<=0 && cam_con.tank_con)
            {
                // The fix button needs enough gems, an expired cooldown, a tank, and hp above 0
                // but at most half. With tank_hp 100, cur 50 shows it, while 51 or 0 hide it.
                if(cam_con.tank_con.tank_cur_hp<=(cam_con.tank_con.tank_hp*0.5f) && cam_con.tank_con.tank_cur_hp>0) {if(!button_fix.activeSelf)button_fix.SetActive(true);}
                else {if(button_fix.activeSelf)button_fix.SetActive(false);}
            }
            else {if(button_fix.activeSelf)button_fix.SetActive(false);}
        }
        else {if(button_fix.activeSelf)button_fix.SetActive(false);}
        
        
        //update REBORN button-------------
        if(player_data_ingame.player_gem>=player_data.wot_reborn_price && cam_con.tank_con && next_reborn_time<=0)
        {
            // The reborn button shows only when the tank's hp is 0 or less and the gem and
            // cooldown checks pass.
            if(cam_con.tank_con.tank_cur_hp<=0) {if(!button_reborn.activeSelf)button_reborn.SetActive(true);}
            else {if(button_reborn.activeSelf)button_reborn.SetActive(false);}
        }
        else {if(button_reborn.activeSelf)button_reborn.SetActive(false);}
        
        
        
        // game_end makes sure this starts battle_end only once.
        if(time_left<=0 && !game_end)
        {
            game_end=true;
            StartCoroutine(battle_end());
        }
        if(time_left>0 && !ui_all.activeSelf && !game_end)ui_all.SetActive(true);
    }
    /// <summary>
    /// Clients take the server's remaining time as it is.
    /// </summary>
    [RPC]
    public virtual void update_time(float time_in)
    {
        time_left=time_in;
    }

    public virtual void uLink_OnServerInitialized()
    {
        // The server starts a match at 280 seconds.
        time_left = 280;
    }
    public virtual void uLink_OnPlayerConnected()
    {
        if (uLink.Network.isServer)//如果你是Server
            if(time_left>0)time_left += 30;
    }
    /// <summary>
    /// Server only. It looks up the leaver in the player_all cached by the last update_score,
    /// announces them by name, then removes their buffered RPCs and network objects.
    /// </summary>
    public virtual void uLink_OnPlayerDisconnected(uLink.NetworkPlayer player_info)
    {
        if (uLink.Network.isServer)//如果你是Server
        {
            tank_con tmp_tank_con=null;
            foreach(GameObject disconnect_player in player_all)
            {
                if(disconnect_player.GetComponent<uLink.NetworkView>().owner==player_info)
                {
                    tmp_tank_con=(tank_con)disconnect_player.GetComponent("tank_con");
                    gameObject.GetComponent<uLink.NetworkView>().RPC("update_info",uLink.RPCMode.All,tmp_tank_con.player_name+" LEAVED GAME!", 9); 
                }
            }
            
            uLink.Network.RemoveRPCs(player_info);
            uLink.Network.DestroyPlayerObjects(player_info);
        }
        
    }
    
    /// <summary>
    /// Ends the session: it hides the HUD and controls, unregisters from the master server if
    /// hosting, disconnects, and after 2 seconds loads the "loading" scene with levelname "main".
    /// </summary>
    public virtual IEnumerator quit()//離開
    {
        time_left = 0;
        game_end = true;
        
        ui_all.SetActive(false);
        off_button();
        
        if (uLink.Network.isServer) uLink.MasterServer.UnregisterHost();
        uLink.Network.Disconnect();
    
        time_left = 0;
        score_bar.SetActive(false);
        select=false;
        yield return new WaitForSeconds(2);
        loading.levelname="main";
        Application.LoadLevel("loading");
    }
    
    /// <summary>
    /// Losing the server posts a feed message and, unless the match is already over, runs the
    /// end-of-battle screen.
    /// </summary>
    public virtual void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection info) 
    {
        update_info("DISCONNECT FROM SERVER!",9);
        uLink.Network.Disconnect(1000);
        if(!game_end)StartCoroutine(battle_end());
    }
    /// <summary>
    /// Copies the local tank's score and deaths, so cam_con.tank_con must exist. It reports
    /// battle_end(1), shows the results 2 seconds later, and then quits after 3 more seconds.
    /// </summary>
    public virtual IEnumerator battle_end()//遊戲結束
    {
        
        time_left = 0;
        game_end = true;
        
        ui_all.SetActive(false);
        off_button();
        player_data_ingame.player_score=cam_con.tank_con.player_score;
        player_data_ingame.player_dead	= cam_con.tank_con.player_dead;
        ingame_netdownload.StartCoroutine(ingame_netdownload.battle_end(1));
        yield return new WaitForSeconds(2);
        // Coins shown are score × wot_score_multi × (player_exp + wot_exp_multi + 0.1) /
        // wot_exp_multi + 150. For score 10, multi 2, exp 100 and exp_multi 50: 20 × 3.002 + 150 =
        // 210.04, shown as "210".
        final_player_coin_textmesh.text=((player_data_ingame.player_score*player_data.wot_score_multi)*((player_data.player_exp+player_data.wot_exp_multi+0.1f)/player_data.wot_exp_multi) + 150).ToString("f0");
        // Players below 1000 exp are shown score + 1 exp; anyone else is shown 0.
        if(player_data.player_exp<1000)final_player_exp_textmesh.text=(player_data_ingame.player_score+1).ToString();
        else final_player_exp_textmesh.text="0";
        battle_end_bar.SetActive(true);
        yield return new WaitForSeconds(3);
        StartCoroutine(quit());
    }
    /// <summary>
    /// Hides the fire, change and aim buttons by turning off their guiTexture.
    /// </summary>
    public virtual void off_button()
    {
        fire_button.guiTexture.enabled=false;
        change_button.guiTexture.enabled=false;
        aim_button.guiTexture.enabled=false;
    }
    /// <summary>
    /// Calls update_score after 1 second and then every 0.5 seconds.
    /// </summary>
    public virtual void Main() {InvokeRepeating("update_score",1,0.5f);}
}
