using UnityEngine;
using System;

[Serializable]
public class show_tank : MonoBehaviour {
	public GameObject tank_pos;
	public GameObject[] tank_all;
	public GameObject clone_tank;
	
	public void Start (){
	
	}
	
	public void Update (){
	
	}
	/// <summary>
	/// Replaces the previous preview with the tank chosen by player_cur_tank at tank_pos, then
	/// turns off its tank_con control, physics and collider so it stays a still model.
	/// </summary>
	public void change_tank (){
		Destroy(clone_tank);
		clone_tank=(GameObject)Instantiate(tank_all[player_data.player_cur_tank],tank_pos.transform.position,tank_pos.transform.rotation);
		tank_con tank_=(tank_con)clone_tank.GetComponent ("tank_con");
		tank_.enabled=false;
		clone_tank.rigidbody.isKinematic=true;
		clone_tank.collider.enabled=false;
	}
}
