/*
 * Holds one tank's stats and prices as Inspector-set fields; Start calls update_tank_data, whose
 * body here is empty, so the fields keep their Inspector values.
 */
using System;
using UnityEngine;

[Serializable]
public class tank_data_manager : MonoBehaviour {
	public int tank_id;

	public string tank_name;

	public float tank_speed;

	public int tank_hp;

	public float tank_reload_time;

	public int tank_damage;

	public int tank_paid_type;

	public int tank_price;

	public int tank_fix_price;

	public int tank_fix_time;

	public int tank_battle_fix_price;

	public int direct_ammo_coin_price;

	public int direct_ammo_gem_price;

	public int bomb_ammo_coin_price;

	public int bomb_ammo_gem_price;

	public int nuke_ammo_gem_price;

	public int armor_upgrade_price;

	public int speed_upgrade_price;

	public int reload_upgrade_price;

	public int damage_upgrade_price;

	/// <summary>
	/// update_tank_data is virtual, so a subclass that overrides it has its own version run from
	/// here.
	/// </summary>
	public virtual void Start() {
		update_tank_data();
	}

	public virtual void update_tank_data() {}
}
