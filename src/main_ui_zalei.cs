/*
 * Shows the player's resources and the current tank's prices, upgrade levels and timers as text,
 * and draws its stat bars. Update copies values from the static player_data into the text meshes
 * every frame once player_data.data_ready is set. refresh_ui_data parses the current tank's
 * comma-separated record through cur_tank_data_read, then chooses the buy button. It scales the
 * normal, upgrade and damage bar objects and writes the final stats back to player_data. Update
 * indexes cur_tank_base_data, so cur_tank_data_read must have filled it before data_ready turns
 * true.
 */
using UnityEngine;

[System.Serializable]
public class main_ui_zalei : MonoBehaviour
{
	public TextMesh oil_textmesh;
	public TextMesh coin_textmesh;
	public TextMesh gem_textmesh;
	public TextMesh oil_price_textmesh;
	public TextMesh player_name_textmesh;
	public TextMesh player_exp_textmesh;
	public TextMesh tank_name_textmesh;
	public TextMesh buy_price_textmesh;
	public TextMesh repair_price_textmesh;
	public TextMesh repair_time_last_textmesh;
	public TextMesh repair_finish_textmesh;
	public TextMesh direct_ammo_coin_textmesh;
	public TextMesh direct_ammo_gem_textmesh;
	public TextMesh bomb_ammo_coin_textmesh;
	public TextMesh bomb_ammo_gem_textmesh;
	public TextMesh nuke_ammo_gem_textmesh;
	public TextMesh upgrade_armor_textmesh;
	public TextMesh upgrade_damage_textmesh;
	public TextMesh upgrade_reload_textmesh;
	public TextMesh upgrade_speed_textmesh;
	public TextMesh armor_level_textmesh;
	public TextMesh damage_level_textmesh;
	public TextMesh reload_level_textmesh;
	public TextMesh speed_level_textmesh;
	public TextMesh upgrade_item_textmesh;
	public TextMesh upgrade_finish_time_textmesh;
	public TextMesh upgrade_finish_price_textmesh;
	public TextMesh direct_coin_price_textmesh;
	public TextMesh direct_gem_price_textmesh;
	public TextMesh bomb_coin_price_textmesh;
	public TextMesh bomb_gem_price_textmesh;
	public TextMesh nuke_gem_price_textmesh;
	public TextMesh exp_limit_textmesh;
	public TextMesh dm_oil_textmesh;
	
	public TextMesh tf_oil_textmesh;

	//current tank
	
	public GameObject armor_normal;
	public GameObject armor_upgrade;
	public GameObject armor_damage;
	public GameObject speed_normal;
	public GameObject speed_upgrade;
	public GameObject speed_damage;
	public GameObject reload_normal;
	public GameObject reload_upgrade;
	public GameObject reload_damage;
	public GameObject damage_normal;
	public GameObject damage_upgrade;
	public GameObject damage_damage;
	
	/// <summary>
	/// Fields of the current tank's record as this class uses them: 0 name, 1 speed, 2 armor, 3
	/// reload, 4 damage, 5 buy currency flag, 6 buy price, 7 repair price, 9 fix price, 10 to 14
	/// ammo prices, 15 to 18 upgrade price bases (armor, speed, reload, damage), 19 exp limit.
	/// </summary>
	public string[] cur_tank_base_data;

	/// <summary>
	/// Each min and max pair is the range that solve_length maps to a bar's x scale: min gives 0
	/// and max gives 1.
	/// </summary>
	public float max_armor;
	public float min_armor;
	public float max_speed;
	public float min_speed;
	public float max_reload;
	public float min_reload;
	public float max_damage;
	public float min_damage;
	
	public GameObject buy_button_coin;
	public GameObject buy_button_gem;
	
	/// <summary>
	/// Indexed by player_upgrade_item of the current tank to get the label shown before the upgrade
	/// level.
	/// </summary>
	public string[] upgrade_item_array;
	public GameObject special_offer;
	
	public virtual void Start()
	{
		// The offer is hidden first and shown again only when the "iap" int is 0.
		// PlayerPrefs.GetInt also returns 0 when the key was never saved.
		special_offer.SetActive(false);
		//check whether player has bought yet
		if(PlayerPrefs.GetInt("iap")==0)special_offer.SetActive(true);
	}
	
	public virtual void Update()
	{
		// Nothing is refreshed until the player data is loaded, so the text meshes keep their
		// scene values until then.
		if(player_data.data_ready)
		{
			// The special offer stays visible only until data is ready. The activeSelf check keeps
			// SetActive from being called every frame.
			if(special_offer.activeSelf)
			{
				special_offer.SetActive(false);
			}
			
			dm_oil_textmesh.text = player_data.wot_fight_oil.ToString();
			
			tf_oil_textmesh.text = player_data.wot_fight_oil.ToString();
			
			exp_limit_textmesh.text = cur_tank_base_data[19];
			
			// The oil count is always shown against a fixed cap of 12.
			oil_textmesh.text  = player_data.player_oil.ToString() + " / 12";
			coin_textmesh.text = player_data.player_coin.ToString();
			gem_textmesh.text  = player_data.player_gem.ToString();

			oil_price_textmesh.text = player_data.wot_oil_price.ToString();
			
			player_name_textmesh.text = player_data.player_name;
			
			player_exp_textmesh.text = player_data.player_exp.ToString();
			
			tank_name_textmesh.text = cur_tank_base_data[0];
			buy_price_textmesh.text = cur_tank_base_data[6];
			repair_price_textmesh.text = cur_tank_base_data[7];
			//hour
			repair_time_last_textmesh.text = player_data.player_repair_time_last[player_data.player_cur_tank]/60 + " Hour " + (player_data.player_repair_time_last[player_data.player_cur_tank] - player_data.player_repair_time_last[player_data.player_cur_tank]/60*60).ToString("f0") + " Min" ;
			//gem to finish
			repair_finish_textmesh.text = ((player_data.wot_repair_finish_price * player_data.player_repair_time_last[player_data.player_cur_tank])+1).ToString("f0");
			
			direct_ammo_coin_textmesh.text = player_data.direct_ammo_coin[player_data.player_cur_tank].ToString();
			direct_ammo_gem_textmesh.text = player_data.direct_ammo_gem[player_data.player_cur_tank].ToString();
			bomb_ammo_coin_textmesh.text = player_data.bomb_ammo_coin[player_data.player_cur_tank].ToString();
			bomb_ammo_gem_textmesh.text = player_data.bomb_ammo_gem[player_data.player_cur_tank].ToString();
			nuke_ammo_gem_textmesh.text = player_data.nuke_ammo_gem[player_data.player_cur_tank].ToString();
			
			// The price grows with the square of the level: base times level times
			// wot_upgrade_price times level. With base 100, level 2 and price 3 it is 100 * 2 * 3
			// * 2 = 1200.
			upgrade_armor_textmesh.text = (int.Parse(cur_tank_base_data[15]) * player_data.player_armor_upgrade[player_data.player_cur_tank] * player_data.wot_upgrade_price * player_data.player_armor_upgrade[player_data.player_cur_tank]).ToString();
			upgrade_damage_textmesh.text = (int.Parse(cur_tank_base_data[18]) * player_data.player_damage_upgrade[player_data.player_cur_tank] * player_data.wot_upgrade_price * player_data.player_damage_upgrade[player_data.player_cur_tank]).ToString();
			upgrade_reload_textmesh.text = (int.Parse(cur_tank_base_data[17]) * player_data.player_reload_upgrade[player_data.player_cur_tank] * player_data.wot_upgrade_price * player_data.player_reload_upgrade[player_data.player_cur_tank]).ToString();
			upgrade_speed_textmesh.text = (int.Parse(cur_tank_base_data[16]) * player_data.player_speed_upgrade[player_data.player_cur_tank] * player_data.wot_upgrade_price * player_data.player_speed_upgrade[player_data.player_cur_tank]).ToString();
			armor_level_textmesh.text = player_data.player_armor_upgrade[player_data.player_cur_tank].ToString();
			damage_level_textmesh.text = player_data.player_damage_upgrade[player_data.player_cur_tank].ToString();
			reload_level_textmesh.text = player_data.player_reload_upgrade[player_data.player_cur_tank].ToString();
			speed_level_textmesh.text = player_data.player_speed_upgrade[player_data.player_cur_tank].ToString();
			// The stored upgrade item index picks the name from upgrade_item_array, and " LV." and
			// that item's level follow it.
			upgrade_item_textmesh.text = upgrade_item_array[player_data.player_upgrade_item[player_data.player_cur_tank]] + " LV." + player_data.player_upgrade_item_level[player_data.player_cur_tank].ToString();
			// The hour part is the remaining value divided by 60. The minute part is that value
			// minus the hour part times 60.
			upgrade_finish_time_textmesh.text = player_data.player_upgrade_time_last[player_data.player_cur_tank]/60 + " Hour " + (player_data.player_upgrade_time_last[player_data.player_cur_tank] - player_data.player_upgrade_time_last[player_data.player_cur_tank]/60*60).ToString("f0") + " Min" ;
			upgrade_finish_price_textmesh.text = player_data.player_upgrade_finish_price[player_data.player_cur_tank].ToString();
			
			direct_coin_price_textmesh.text = cur_tank_base_data[10];
			direct_gem_price_textmesh.text = cur_tank_base_data[11];
			bomb_coin_price_textmesh.text = cur_tank_base_data[12];
			bomb_gem_price_textmesh.text = cur_tank_base_data[13];
			nuke_gem_price_textmesh.text = cur_tank_base_data[14];
		}
	}
	
	/// <summary>
	/// Loads record id_in from player_data.all_tank_data into cur_tank_base_data, which Update and
	/// refresh_ui_data both read.
	/// </summary>
	public virtual void cur_tank_data_read( int id_in  ) 
	{
		// ","[0] is the comma char, so each comma separates one field.
		cur_tank_base_data = player_data.all_tank_data[id_in].Split(","[0]);
		// The fix price is read here, so any caller of cur_tank_data_read also updates
		// player_data.tank_fix_price_ingame.
		player_data.tank_fix_price_ingame = int.Parse(cur_tank_base_data[9]);
	}
	
	/// <summary>
	/// Rebuilds the stat bars for the current tank and stores the final speed, armor, reload and
	/// damage in player_data. Each call re-reads the tank record first.
	/// </summary>
	public virtual void refresh_ui_data()
	{
		cur_tank_data_read(player_data.player_cur_tank);
		
		// Field 5 equal to "0" shows the coin buy button. Any other value shows the gem button.
		if(cur_tank_base_data[5]=="0")
		{
			buy_button_coin.SetActive(true);
			buy_button_gem.SetActive(false);
		}
		else
		{
			buy_button_coin.SetActive(false);
			buy_button_gem.SetActive(true);
		}
		
		float tank_damage_percent;
		// The tank's damage value is divided by a fixed constant to give the fraction used below
		// to lower the stats.
		tank_damage_percent = player_data.player_tank_damaged[player_data.player_cur_tank] / 160.1f;
		
		float armor_normal;
		float speed_normal;
		float reload_normal;
		float damage_normal;
		
		// InvariantCulture makes a "." decimal point parse the same way on devices of any locale.
		armor_normal = float.Parse(cur_tank_base_data[2], System.Globalization.CultureInfo.InvariantCulture);
		speed_normal = float.Parse(cur_tank_base_data[1], System.Globalization.CultureInfo.InvariantCulture);
		reload_normal = float.Parse(cur_tank_base_data[3], System.Globalization.CultureInfo.InvariantCulture);
		damage_normal = float.Parse(cur_tank_base_data[4], System.Globalization.CultureInfo.InvariantCulture);
		
		float armor_upgrade;
		float speed_upgrade;
		float reload_upgrade;
		float damage_upgrade;
		
		// Level 1 leaves the base value unchanged. Each further level multiplies armor and speed
		// by 1.03, reload by 0.97 and damage by 1.02. Armor 100 at level 3 becomes 100 * 1.03^2 =
		// 106.09.
		armor_upgrade = armor_normal * (Mathf.Pow(1.03f,player_data.player_armor_upgrade[player_data.player_cur_tank] - 1));
		speed_upgrade = speed_normal * (Mathf.Pow(1.03f,player_data.player_speed_upgrade[player_data.player_cur_tank] - 1));
		reload_upgrade = reload_normal * (Mathf.Pow(0.97f,player_data.player_reload_upgrade[player_data.player_cur_tank] - 1));
		damage_upgrade = damage_normal * (Mathf.Pow(1.02f,player_data.player_damage_upgrade[player_data.player_cur_tank] - 1));
		
		// localScale is a struct, so each bar reads it, changes x and assigns it back. Changing a
		// read copy alone would not resize anything.
		Vector3 scale;
		
		//----------------------
		//normal
		float armor_normal_length = solve_length(max_armor,min_armor, armor_normal - armor_normal * tank_damage_percent);
		
		// The normal bar is the base stat minus the damage fraction of that base. Armor 100 with
		// fraction 0.25 gives 75.
		scale = this.armor_normal.transform.localScale;
		scale.x = armor_normal_length;
		this.armor_normal.transform.localScale = scale;
		
		float speed_normal_length = solve_length(max_speed,min_speed, speed_normal - speed_normal * tank_damage_percent);
		
		scale = this.speed_normal.transform.localScale;
		scale.x = speed_normal_length;
		this.speed_normal.transform.localScale = scale;
		
		// Reload grows with damage instead of shrinking: 10 times the fraction is added, so
		// fraction 0.5 adds 5.
		float reload_normal_length = solve_length(max_reload,min_reload, reload_normal + 10 * tank_damage_percent);
		
		scale = this.reload_normal.transform.localScale;
		scale.x = reload_normal_length;
		this.reload_normal.transform.localScale = scale;
		
		float damage_normal_length = solve_length(max_damage,min_damage, damage_normal - damage_normal * tank_damage_percent);
		
		scale = this.damage_normal.transform.localScale;
		scale.x = damage_normal_length;
		this.damage_normal.transform.localScale = scale;
		
		//upgrade
		float armor_upgrade_length = solve_length(max_armor,min_armor, armor_upgrade - armor_normal * tank_damage_percent);
		
		// The upgrade bar subtracts the damage loss, still figured from the base stat, from the
		// upgraded value. Armor 106.09 at fraction 0.25 gives 106.09 - 25 = 81.09.
		scale = this.armor_upgrade.transform.localScale;
		scale.x = armor_upgrade_length;
		this.armor_upgrade.transform.localScale = scale;
		
		float speed_upgrade_length = solve_length(max_speed,min_speed, speed_upgrade - speed_normal * tank_damage_percent);
		
		scale = this.speed_upgrade.transform.localScale;
		scale.x = speed_upgrade_length;
		this.speed_upgrade.transform.localScale = scale;
		
		float reload_upgrade_length = solve_length(max_reload,min_reload, reload_upgrade + 10 * tank_damage_percent);
		
		scale = this.reload_upgrade.transform.localScale;
		scale.x = reload_upgrade_length;
		this.reload_upgrade.transform.localScale = scale;
		
		float damage_upgrade_length = solve_length(max_damage,min_damage, damage_upgrade - damage_normal * tank_damage_percent);
		
		scale = this.damage_upgrade.transform.localScale;
		scale.x = damage_upgrade_length;
		this.damage_upgrade.transform.localScale = scale;
		//damage
		
		float armor_damage_length = solve_length(max_armor,min_armor, armor_upgrade);
		
		// The damage bars use the upgraded value with no damage applied, so they show the full
		// length that damage has cut back.
		scale = this.armor_damage.transform.localScale;
		scale.x = armor_damage_length;
		this.armor_damage.transform.localScale = scale;
		
		float speed_damage_length = solve_length(max_speed,min_speed, speed_upgrade);
		
		scale = this.speed_damage.transform.localScale;
		scale.x = speed_damage_length;
		this.speed_damage.transform.localScale = scale;
		
		float reload_damage_length = solve_length(max_reload,min_reload, reload_upgrade);
		
		scale = this.reload_damage.transform.localScale;
		scale.x = reload_damage_length;
		this.reload_damage.transform.localScale = scale;
		
		float damage_damage_length = solve_length(max_damage,min_damage, damage_upgrade);
		
		scale = this.damage_damage.transform.localScale;
		scale.x = damage_damage_length;
		this.damage_damage.transform.localScale = scale;
		
		//---------------
		player_data.final_speed = speed_upgrade - speed_normal * tank_damage_percent;
		// These final values equal the values behind the upgrade bars, so the stored stats match
		// what the bars show.
		player_data.final_armor = armor_upgrade - armor_normal * tank_damage_percent;
		player_data.final_reload = reload_upgrade + 10 * tank_damage_percent;
		player_data.final_damage = damage_upgrade - damage_normal * tank_damage_percent;
		
	}
	
	/// <summary>
	/// Maps num_in linearly from min_in..max_in to 0..1. Max 200, min 100 and num 150 give 0.5. A
	/// num below min clamps to 0, and a num above max gives more than 1.
	/// </summary>
	public virtual float solve_length( float max_in, float min_in, float num_in  ) 
	{
		float length_out = (num_in - min_in) / (max_in - min_in);
		// Written as !(x >= 0) so that NaN, from 0/0 when min equals max, also becomes 0.
		if(!(length_out >= 0))
		{
			length_out = 0;
		}
		return length_out;
	}
}
