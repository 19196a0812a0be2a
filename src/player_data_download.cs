/*
 * Keeps the shared player_data statics in step with a game server through Unity WWW form posts,
 * and updates the main UI from the replies. Start takes one of two paths. On first entry it loads
 * the game settings, the full player and tank data, then the refresh chain; on later entries it
 * runs only the refresh chain. If data_ready is still false after 20 seconds it retries once, and
 * after 20 more it loads the loading scene with "serverbusy". Each action coroutine posts
 * game_code, player_id and related fields, then writes the '/'-split reply into fixed slots of
 * player_data.all_player_data. It then calls player_data.player_data_read, main_ui.refresh_data
 * and reset. Those actions raise a mask through open_mask, and Update counts time_left down, first
 * to start one resync and then to change scene if the mask is still up.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
[Serializable]
public class player_data_download: MonoBehaviour{
	/// <summary>
	/// Set from player_data.player_server in Start; every request except get_game_url appends one
	/// of the path fields below to it.
	/// </summary>
	public string server_url;
	
	/// <summary>
	/// Paths appended to server_url; each coroutine below posts to exactly one of them.
	/// </summary>
	public string all_player_data_url;
	public string all_tank_url;
	public string buy_tank_url;
	public string refresh_oil_url;
	public string buy_oil_url;
	public string buy_ammo_url;
	public string repair_url;
	public string finish_repair_url;
	public string refresh_repair_url;
	public string refresh_upgrade_url;
	public string upgrade_url;
	public string finish_upgrade_url;
	public string game_start_url;
	public string refresh_money_url;
	public string rating_oil_url;
	/// <summary>
	/// Fetched on its own as a full address by get_game_url, not appended to server_url.
	/// </summary>
	public string game_rating_url;
	
	/// <summary>
	/// Replies split on '/' by the two download coroutines, which also assign these same arrays to
	/// player_data.
	/// </summary>
	public string[]  all_player_data;
	public string[]  all_tank_data;
	
	
	public main_ui_zalei main_ui_zalei;
	public main_ui main_ui;
	public GameObject waitserver;
	public GameObject mask;
	/// <summary>
	/// time_left is the mask countdown in seconds and count_num its stage: 0 idle, 1 after
	/// open_mask (10 s before a resync), 2 during serverbusy (5 s before giving up).
	/// </summary>
	public float time_left;
	public int count_num;
	
	
	/// <summary>
	/// Starts the three refreshes side by side without waiting, so their replies may land in any
	/// order; unlike refresh it does not fetch money and never calls reset.
	/// </summary>
	public virtual void  refresh_now (){
		StartCoroutine(refresh_oil());
		StartCoroutine(refresh_repair());
		StartCoroutine(refresh_upgrade());
		
		print("refresh!");
	
	}

	/// <summary>
	/// Each request waits for the previous one to finish; refresh_player_money comes last, and its
	/// reset hides any mask and zeroes the countdown.
	/// </summary>
	public virtual IEnumerator  refresh (){
		yield return StartCoroutine(refresh_oil());
		yield return StartCoroutine(refresh_repair());
		yield return StartCoroutine(refresh_upgrade());
		yield return StartCoroutine(refresh_player_money());
		print("refresh!");
	}

	/// <summary>
	/// The entry coroutine is checked twice at 20-second intervals; a retry starts a second run of
	/// it without stopping the first.
	/// </summary>
	public virtual IEnumerator  Start (){
		server_url = player_data.player_server;
		if(!player_data.notfirst_entergame)
			StartCoroutine(first_entergame());
		else
			StartCoroutine(second_entergame());
		// Runs alongside the entry coroutine and is not waited on.
		StartCoroutine(get_game_url());
		yield return new WaitForSeconds(20);
		if(!player_data.data_ready)
			if(!player_data.notfirst_entergame)
				StartCoroutine(first_entergame());
			else
				StartCoroutine(second_entergame());
		
		yield return new WaitForSeconds(20);
		if(!player_data.data_ready)
		{
			loading.levelname = "serverbusy";
			Application.LoadLevel("loading");
		}
	}
	
	/// <summary>
	/// Order matters: game_start sets the price constants, and the player download fills
	/// all_player_data, which the refreshes then write into by slot. data_ready and
	/// notfirst_entergame are set only after all four coroutines return, and data_ready is what
	/// Start checks before retrying.
	/// </summary>
	public virtual IEnumerator  first_entergame (){
		yield return StartCoroutine(game_start());
		yield return StartCoroutine(download_all_player_data());
		yield return StartCoroutine(download_all_tank_data());
		yield return StartCoroutine(refresh());
		player_data.data_ready = true;
		player_data.notfirst_entergame = true;
		// The waiting panel is hidden and the player and tank bars shown only once the data has
		// arrived.
		waitserver.SetActive(false);
		main_ui.player_bar.SetActive(true);
		main_ui.tank_state_bar.SetActive(true);
		
		main_ui.normal_bar_state();
		
		main_ui.show_tank.change_tank();
		main_ui_zalei.cur_tank_data_read(player_data.player_cur_tank);
		
	}
	
	/// <summary>
	/// Skips game_start and both full downloads and reuses what player_data already holds; only the
	/// refresh chain is awaited before the same UI steps as first_entergame.
	/// </summary>
	public virtual IEnumerator  second_entergame (){
		yield return StartCoroutine(refresh());
		player_data.data_ready = true;
		waitserver.SetActive(false);
		main_ui.player_bar.SetActive(true);
		main_ui.tank_state_bar.SetActive(true);
		
		main_ui.normal_bar_state();
		
		main_ui.show_tank.change_tank();
		
		main_ui_zalei.cur_tank_data_read(player_data.player_cur_tank);
	}

	/// <summary>
	/// The reply is split on '/'. Slot 0 is split further on '?' into per-ammo values, and slots 7
	/// and 8 into per-tank repair and upgrade strings, so fewer than nine slots throws on indexing.
	/// On a request error nothing changes.
	/// </summary>
	public virtual IEnumerator  download_all_player_data (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+all_player_data_url,playerForm);//下载玩家全部信息
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			all_player_data = data_WWW.text.Split('/');
			player_data.all_player_data = all_player_data;
			player_data.player_all_ammo = all_player_data[0].Split('?');
			player_data.player_tank_repair_string = all_player_data[7].Split('?');
			player_data.player_tank_upgrade_string  = all_player_data[8].Split('?');
			player_data.player_data_read();
		}
	}
	
	/// <summary>
	/// Needs only game_code; the '/' slots are stored unparsed in player_data.all_tank_data, and
	/// main_ui.refresh_data redraws from them.
	/// </summary>
	public virtual IEnumerator  download_all_tank_data (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		WWW data_WWW = new WWW(server_url+all_tank_url,playerForm);//下载tank信息
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			all_tank_data = data_WWW.text.Split('/');
			player_data.all_tank_data = all_tank_data;
			main_ui.refresh_data();
		}
	}

	/// <summary>
	/// Buys player_data.player_cur_tank. Reply slots 0, 1 and 2 go to all_player_data 1, 2 and 6,
	/// and slot 5 records the current tank, as in every update below, before player_data_read
	/// re-parses the array. On an error or the screened-out literal reply, reset is not reached, so
	/// the mask stays up and Update's countdown takes over.
	/// </summary>
	public virtual IEnumerator  buy_tank (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("tank_id",player_data.player_cur_tank);
		WWW data_WWW = new WWW(server_url+buy_tank_url,playerForm);//购买坦克
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[6] = data_back[2];
				player_data.all_player_data[1] = data_back[0];
				player_data.all_player_data[2] = data_back[1];
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		
		}
	}
	
	/// <summary>
	/// Replaces all_player_data slot 4 with the whole reply text; it opens no mask, so it can run
	/// in the background from refresh_now.
	/// </summary>
	public virtual IEnumerator  refresh_oil (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+refresh_oil_url,playerForm);//刷新石油数量
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string data_back = data_WWW.text;
				player_data.all_player_data[4] = data_back;
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
			}
		}
	}



	/// <summary>
	/// Same slot 4 update as refresh_oil, but behind the mask and followed by reset.
	/// </summary>
	public virtual IEnumerator  rating_oil (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+rating_oil_url,playerForm);//补充石油
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string data_back = data_WWW.text;
				player_data.all_player_data[4] = data_back;
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}
	
	/// <summary>
	/// Sends the current player_data.player_oil; reply slot 0 goes to all_player_data 2 and slot 1
	/// to slot 4.
	/// </summary>
	public virtual IEnumerator  buy_oil (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("player_oil",player_data.player_oil);
		WWW data_WWW = new WWW(server_url+buy_oil_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[2] = data_back[0];
				player_data.all_player_data[4] = data_back[1];
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}

	/// <summary>
	/// The reply has four '/' fields: two for all_player_data 1 and 2, then a value and the ammo
	/// index it belongs to. For example, "900/15/40/2" stores "40" in player_all_ammo[2]; the index
	/// comes from the reply, not from ammo_type.
	/// </summary>
	public virtual IEnumerator  buy_ammo ( int ammo_type  ){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("player_cur_tank",player_data.player_cur_tank);
		playerForm.AddField("ammo_type",ammo_type);
		WWW data_WWW = new WWW(server_url+buy_ammo_url,playerForm);//购买子弹
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[1] = data_back[0];
				player_data.all_player_data[2] = data_back[1];
				player_data.player_all_ammo[int.Parse(data_back[3])] = data_back[2];
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}
	
	
	/// <summary>
	/// Reply slot 3 is the tank index: slot 1 becomes that tank's repair string and slot 2, parsed
	/// as int, its remaining repair time; slot 0 goes to all_player_data 1.
	/// </summary>
	public virtual IEnumerator  repair_tank (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("player_cur_tank",player_data.player_cur_tank);
		WWW data_WWW = new WWW(server_url+repair_url,playerForm);//维修坦克
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[1] = data_back[0];
				player_data.player_tank_repair_string[int.Parse(data_back[3])] = data_back[1];
				player_data.player_repair_time_last[int.Parse(data_back[3])] = int.Parse(data_back[2]);
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}
	
	public virtual IEnumerator  finish_repair (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("player_cur_tank",player_data.player_cur_tank);
		// The price sent is wot_repair_finish_price times the current tank's remaining repair
		// time, plus 1, truncated to int; e.g. 0.5 × 37 + 1 = 19.5 sends 19. It relies on
		// game_start having set the rate.
		playerForm.AddField("player_fix_price",(int)(player_data.wot_repair_finish_price*player_data.player_repair_time_last[player_data.player_cur_tank]+1));
		WWW data_WWW = new WWW(server_url+finish_repair_url,playerForm);//提前完成维修
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				// Same four-field layout as repair_tank, but slot 0 updates all_player_data 2
				// rather than 1.
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[2] = data_back[0];
				player_data.player_tank_repair_string[int.Parse(data_back[3])] = data_back[1];
				player_data.player_repair_time_last[int.Parse(data_back[3])] = int.Parse(data_back[2]);
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}

	/// <summary>
	/// The reply has two '?' parts, each a '/' list. The repair strings replace
	/// player_tank_repair_string whole, while the times are written by position into
	/// player_repair_time_last, so that array must be at least as long as the time list.
	/// </summary>
	public virtual IEnumerator refresh_repair(){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+refresh_repair_url,playerForm);//刷新坦克维修状态
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('?');
				string[] tank_repair = data_back[0].Split('/');
				string[] tank_time_last = data_back[1].Split('/');
				player_data.player_tank_repair_string = tank_repair;
				int i=0;
				foreach(var tank_time in tank_time_last)
				{
					player_data.player_repair_time_last[i]=int.Parse(tank_time);
					i++;
				}
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
			}
		}
	}
	
	/// <summary>
	/// Same two-part layout as refresh_repair, but the loop runs over the upgrade list and reads
	/// the time list at the same index, so the time list needs at least as many entries as the
	/// upgrade list.
	/// </summary>
	public virtual IEnumerator  refresh_upgrade (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+refresh_upgrade_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('?');
				string[] tank_upgrade = data_back[0].Split('/');
				string[] tank_time_last = data_back[1].Split('/');
				player_data.player_tank_upgrade_string = tank_upgrade;
				for(int i=0;i<tank_upgrade.Length;i++)
				{
					player_data.player_upgrade_time_last[i]=int.Parse(tank_time_last[i]);
				}
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
			}
		}
	}
	
	/// <summary>
	/// Sends the item to upgrade along with the current tank; the reply follows the repair_tank
	/// layout but fills the upgrade arrays.
	/// </summary>
	public virtual IEnumerator  upgrade_tank ( int upgrade_item_in  ){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("upgrade_item",upgrade_item_in);
		playerForm.AddField("player_cur_tank",player_data.player_cur_tank);
		WWW data_WWW = new WWW(server_url+upgrade_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[1] = data_back[0];
				player_data.player_tank_upgrade_string[int.Parse(data_back[3])] = data_back[1];
				player_data.player_upgrade_time_last[int.Parse(data_back[3])] = int.Parse(data_back[2]);
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}
	
	public virtual IEnumerator  finish_upgrade (){
		open_mask();
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		playerForm.AddField("player_cur_tank",player_data.player_cur_tank);
		// Unlike finish_repair, the price is read ready-made from player_upgrade_finish_price for
		// the current tank instead of being computed here.
		playerForm.AddField("player_finshi_price",player_data.player_upgrade_finish_price[player_data.player_cur_tank]);
		WWW data_WWW = new WWW(server_url+finish_upgrade_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[2] = data_back[0];
				player_data.player_tank_upgrade_string[int.Parse(data_back[3])] = data_back[1];
				player_data.player_upgrade_time_last[int.Parse(data_back[3])] = int.Parse(data_back[2]);
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
			}
		}
	}
	
	/// <summary>
	/// Slots 0 and 1 go to all_player_data 1 and 2. It is the only refresh that calls reset, so
	/// finishing the refresh chain clears any mask; it also sets check_pause.allow_pause to 0.
	/// </summary>
	public virtual IEnumerator  refresh_player_money (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		playerForm.AddField("player_id",player_data.player_id);
		WWW data_WWW = new WWW(server_url+refresh_money_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			if(data_WWW.text != "fuckyou")
			{
				string[] data_back = data_WWW.text.Split('/');
				player_data.all_player_data[1] = data_back[0];
				player_data.all_player_data[2] = data_back[1];
				player_data.all_player_data[5] = player_data.player_cur_tank.ToString();
				player_data.player_data_read();
				main_ui.refresh_data();
				reset();
				check_pause.allow_pause = 0;
			}
		}
	}


	/// <summary>
	/// Reads eleven '/' fields of settings into the player_data wot_ fields. Floats parse with the
	/// invariant culture, so a '.' decimal works under any device locale, and field 4 is itself a
	/// ',' list. A missing field or bad number throws, leaving the later fields unset.
	/// </summary>
	public virtual IEnumerator  game_start (){
		WWWForm playerForm = new WWWForm();
		playerForm.AddField("game_code",logo.game_code);
		WWW data_WWW = new WWW(server_url+game_start_url,playerForm);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			string[] data_back = data_WWW.text.Split('/');
			player_data.wot_oil_price = int.Parse(data_back[0]);
			player_data.wot_repair_finish_price = float.Parse(data_back[1], System.Globalization.CultureInfo.InvariantCulture);
			player_data.wot_upgrade_price = int.Parse(data_back[2]);
			player_data.wot_upgrade_finshi_price = float.Parse(data_back[3], System.Globalization.CultureInfo.InvariantCulture);
			player_data.wot_masterserver = data_back[4].Split(',');
			player_data.wot_nuke_reload_time = float.Parse(data_back[5], System.Globalization.CultureInfo.InvariantCulture);
			player_data.wot_dead_time = float.Parse(data_back[6], System.Globalization.CultureInfo.InvariantCulture);
			player_data.wot_reborn_price = int.Parse(data_back[7]);
			player_data.wot_score_multi = int.Parse(data_back[8]);
			player_data.wot_exp_multi = int.Parse(data_back[9]);
			player_data.wot_fight_oil = int.Parse(data_back[10]);
		}
	}
	/// <summary>
	/// Plain GET of game_rating_url; the text is stored in player_data.game_url, and a failed
	/// request leaves it unchanged.
	/// </summary>
	public virtual IEnumerator  get_game_url (){
		WWW data_WWW = new WWW(game_rating_url);
		yield return data_WWW;
		if(string.IsNullOrEmpty(data_WWW.error))
		{
			print(data_WWW.text);
			player_data.game_url = data_WWW.text;
		}
	}

	/// <summary>
	/// Enters stage 1: the mask shows for 10 seconds while the action's reply is awaited, and a
	/// reset from a successful reply ends it early.
	/// </summary>
	public virtual void  open_mask (){
		time_left = 10;
		count_num = 1;
		mask.SetActive(true);
	}
	
	/// <summary>
	/// Stage 2, started by Update when stage 1 runs out. Setting count_num to 2 before the first
	/// yield keeps Update from starting it again next frame. The full player download plus the
	/// refresh chain then get 5 seconds, and refresh_player_money's reset clears the mask if they
	/// finish in time.
	/// </summary>
	public virtual IEnumerator  serverbusy (){
		count_num = 2;
		time_left = 5;
		yield return StartCoroutine(download_all_player_data());
		yield return StartCoroutine(refresh());
		mask.SetActive(false);
	}
	
	/// <summary>
	/// Back to stage 0; with the mask hidden and time_left at 0, Update does nothing further.
	/// </summary>
	public virtual void  reset (){
		mask.SetActive(false);
		time_left = 0;
		count_num = 0;
	}
	
	/// <summary>
	/// While time_left is positive it only counts down. At zero it acts only if the mask is
	/// showing: stage 1 starts serverbusy, and stage 2 resets and loads the loading scene with
	/// levelname "serverbusy".
	/// </summary>
	public virtual void  Update (){
		if(time_left > 0)
			time_left -= Time.deltaTime;
		else
		{
			if(mask.activeSelf && count_num == 1)
				StartCoroutine(serverbusy());
			else if (mask.activeSelf && count_num == 2)
			{
				reset();
				loading.levelname = "serverbusy";
				Application.LoadLevel("loading");
			}
		}
	}
	
	/// <summary>
	/// Schedules refresh_now by name through InvokeRepeating, first after 50 seconds and then every
	/// 60 seconds.
	/// </summary>
	public virtual void  Main (){
		InvokeRepeating("refresh_now", 50, 60);
	}
	
}
