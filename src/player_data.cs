/*
 * Keeps the player's account, economy, match and option values in static fields that persist
 * across scenes and that other scripts such as network_manager read directly. Start resets the
 * host and ready flags, allocates fixed-size arrays and loads local options from PlayerPrefs.
 * player_data_read turns the raw text in all_player_data and the per-tank comma strings into
 * integer arrays. It needs all_player_data, player_all_ammo, player_tank_repair_string,
 * player_tank_upgrade_string and wot_upgrade_finshi_price to be set first, and needs Start to have
 * allocated player_upgrade_time_last.
 */
using UnityEngine;

public class player_data : MonoBehaviour {
	public static bool data_ready = false;
	public static string[] all_player_data;
	public static int player_id;
	public static int player_mark;
	public static string player_name;
	public static string player_server;
	public static int player_server_id;
	public static string game_url;
	public static int player_coin;
	public static int player_gem;
	public static int player_exp;
	public static int player_oil;
	public static int player_cur_tank;
	public static string[] player_all_tank_string;
	public static string[] player_all_ammo;
	public static int[] direct_ammo_coin;
	public static int[] direct_ammo_gem;
	public static int[] bomb_ammo_coin;
	public static int[] bomb_ammo_gem;
	public static int[] nuke_ammo_gem;
	public static string[] player_tank_repair_string;
	public static int[] player_tank_damaged;
	public static int[] player_tank_in_repair;
	public static int[] player_repair_time_last;
	public static int tank_fix_price_ingame;
	public static string[] player_tank_upgrade_string;
	public static int[] player_armor_upgrade;
	public static int[] player_speed_upgrade;
	public static int[] player_reload_upgrade;
	public static int[] player_damage_upgrade;
	public static int[] player_upgrade_item;
	public static int[] player_upgrade_time_last;
	public static int[] player_upgrade_item_level;
	public static int[] player_upgrade_finish_price;
	public static string[] all_tank_data;
	public static int[] player_direct_count;
	public static int[] player_bomb_count;
	public static int[] player_nuke_count;
	public static string game_type;
	public static int back_id;
	public static int server_id;
	public static bool host_game = false;
	public static int wot_oil_price;
	public static float wot_repair_finish_price;
	public static float wot_upgrade_finshi_price;
	public static int wot_upgrade_price;
	public static string[] wot_masterserver;
	public static float wot_nuke_reload_time;
	public static float wot_dead_time;
	public static int wot_reborn_price;
	public static int wot_score_multi;
	public static int wot_exp_multi;
	public static int wot_fight_oil;
	public static bool notfirst_entergame = false;
	public static float final_speed;
	public static float final_armor;
	public static float final_reload;
	public static float final_damage;
	public static int invert_y;
	public static int music;
	public static float sensitivity;
	public static float graphic;
	
	// Use this for initialization
	public void   Start  (){
		
		host_game = false ;
		
		// These arrays hold 16 entries. player_data_read reads player_upgrade_time_last[i] for
		// every tank, so it supports at most 16 tanks.
		player_repair_time_last =new int[16] ;
		player_upgrade_time_last =new int[16] ;
		player_upgrade_finish_price =new int[16] ;
		
		data_ready = false ;
		player_direct_count =new int[3] ;
		player_bomb_count =new int[3] ;
		player_nuke_count =new int[3] ;
		
		// PlayerPrefs returns 0 for a missing key, so on first run every option is 0, and
		// network_manager treats graphic 0 as the lowest quality.
		invert_y=PlayerPrefs.GetInt("invert_y");
		music=PlayerPrefs.GetInt("music");
		sensitivity=PlayerPrefs.GetFloat("sensitivity");
		graphic=PlayerPrefs.GetFloat("graphic");
		
	}
	
	public static void player_data_read() {
		// Fields 1 to 4 hold coin, gem, exp and oil, and field 6 holds a comma list of tanks.
		// int.Parse throws on any non-numeric field.
		player_coin = int.Parse(all_player_data [1]);
		player_gem = int.Parse(all_player_data [2]);
		player_exp = int.Parse(all_player_data [3]);
		player_oil = int.Parse(all_player_data [4]);
		player_all_tank_string=all_player_data[6].Split(new char[]{","[0]});
		
		// Every per-tank array takes its length from player_all_ammo, so the repair and upgrade
		// string arrays must have at least that many entries.
		direct_ammo_coin =new int[player_all_ammo.Length];
		direct_ammo_gem =new int[player_all_ammo.Length];
		bomb_ammo_coin =new int[player_all_ammo.Length];
		bomb_ammo_gem =new int[player_all_ammo.Length];
		nuke_ammo_gem =new int[player_all_ammo.Length];
		
		player_tank_damaged =new int[player_all_ammo.Length] ;
		player_tank_in_repair =new int[player_all_ammo.Length] ;
		player_armor_upgrade=new int[player_all_ammo.Length] ;
		player_speed_upgrade =new int[player_all_ammo.Length] ;
		player_reload_upgrade =new int[player_all_ammo.Length] ;
		player_damage_upgrade =new int[player_all_ammo.Length] ;
		player_upgrade_item=new int[player_all_ammo.Length] ;
		player_upgrade_item_level=new int[player_all_ammo.Length] ;
		
		for (int i=0;i<player_all_ammo.Length ;i++)
		{
			// Each ammo entry has five comma fields: direct coin, direct gem, bomb coin, bomb gem
			// and nuke gem.
			direct_ammo_coin [i]=int.Parse(player_all_ammo[i].Split(new char[]{","[0]})[0]);
			direct_ammo_gem [i]=int.Parse(player_all_ammo[i].Split(new char[]{","[0]})[1]);
			bomb_ammo_coin [i]=int.Parse(player_all_ammo[i].Split(new char[]{","[0]})[2]);
			bomb_ammo_gem [i]=int.Parse(player_all_ammo[i].Split(new char[]{","[0]})[3]);
			nuke_ammo_gem [i]=int.Parse(player_all_ammo[i].Split(new char[]{","[0]})[4]);
			
			// A repair entry gives the damaged flag and the in-repair flag. An upgrade entry gives
			// armor, speed, reload and damage levels, followed by the item currently upgrading.
			player_tank_damaged [i]=int.Parse(player_tank_repair_string[i].Split(new char[]{","[0]})[0]);
			player_tank_in_repair [i]=int.Parse(player_tank_repair_string[i].Split(new char[]{","[0]})[1]);
			player_armor_upgrade [i]=int.Parse(player_tank_upgrade_string[i].Split(new char[]{","[0]})[0]);
			player_speed_upgrade [i]=int.Parse(player_tank_upgrade_string[i].Split(new char[]{","[0]})[1]);
			player_reload_upgrade [i]=int.Parse(player_tank_upgrade_string[i].Split(new char[]{","[0]})[2]);
			player_damage_upgrade [i]=int.Parse(player_tank_upgrade_string[i].Split(new char[]{","[0]})[3]);
			player_upgrade_item [i]=int.Parse(player_tank_upgrade_string[i].Split(new char[]{","[0]})[4]);
			
			// The item code 1 to 4 selects which of the four levels is copied. "1,3,0,2,2" has
			// item 2, so the level is the speed value 3. Any other code leaves the level at 0 from
			// the new array.
			if (player_upgrade_item [i]==1)
			{
				player_upgrade_item_level[i]=player_armor_upgrade[i];
			}
			else if (player_upgrade_item [i]==2)
			{
				player_upgrade_item_level[i]=player_speed_upgrade[i];
			}
			else if (player_upgrade_item [i]==3)
			{
				player_upgrade_item_level[i]=player_reload_upgrade[i];
			}
			else if (player_upgrade_item [i]==4)
			{
				player_upgrade_item_level[i]=player_damage_upgrade[i];
			}
			
			// The price is time left times the rate plus one, truncated toward zero. With 25 left
			// and a rate of 0.5 it is 12.5+1, which gives 13, and with no time left it is 1.
			player_upgrade_finish_price [i]=(int)((player_upgrade_time_last[i]*wot_upgrade_finshi_price)+1);
		}
	}
}
