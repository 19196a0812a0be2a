/*
 * Copies the player's profile and the current tank's ammo stock from player_data into static
 * fields when the scene starts, so other in-match code can read them without a reference, and
 * zeroes the per-match spending counters.
 */
using System;
using UnityEngine;

[Serializable]
public class player_data_ingame : MonoBehaviour {
	[NonSerialized]
	public static string player_name;

	[NonSerialized]
	public static int player_id;

	[NonSerialized]
	public static int player_coin;

	[NonSerialized]
	public static int player_gem;

	[NonSerialized]
	public static int player_cur_tank;

	[NonSerialized]
	public static int[] player_direct_count;

	[NonSerialized]
	public static int[] player_bomb_count;

	[NonSerialized]
	public static int[] player_nuke_count;

	public int[] direct_count;

	public int[] bomb_count;

	public int[] nuke_count;

	[NonSerialized]
	public static int used_direct_coin;

	[NonSerialized]
	public static int used_direct_gem;

	[NonSerialized]
	public static int used_bomb_coin;

	[NonSerialized]
	public static int used_bomb_gem;

	[NonSerialized]
	public static int used_nuke_gem;

	[NonSerialized]
	public static int player_score;

	[NonSerialized]
	public static int player_dead;

	public virtual void Start() {
		player_name = player_data.player_name;
		player_cur_tank = player_data.player_cur_tank;
		player_coin = player_data.player_coin;
		player_gem = player_data.player_gem;
		// The arrays must be sized in the Inspector, with at least 3 slots for direct and bomb and
		// 1 for nuke, or these writes throw; slot 0 gets 999999999 instead of a stored count.
		direct_count[0] = 999999999;
		direct_count[1] = player_data.direct_ammo_coin[player_data.player_cur_tank];
		direct_count[2] = player_data.direct_ammo_gem[player_data.player_cur_tank];
		bomb_count[0] = 999999999;
		bomb_count[1] = player_data.bomb_ammo_coin[player_data.player_cur_tank];
		bomb_count[2] = player_data.bomb_ammo_gem[player_data.player_cur_tank];
		nuke_count[0] = player_data.nuke_ammo_gem[player_data.player_cur_tank];
		// The statics take the same array objects as the instance fields, so a change made through
		// either one is seen through both.
		player_direct_count = direct_count;
		player_bomb_count = bomb_count;
		player_nuke_count = nuke_count;
		used_direct_coin = 0;
		used_direct_gem = 0;
		used_bomb_coin = 0;
		used_bomb_gem = 0;
		used_nuke_gem = 0;
	}

	public virtual void Update() {}
}
