/*
 * Swaps a tank between its detailed renderers and its low-detail ones by distance from the main
 * camera. Distances beyond lod_dis show the low-detail body, turret and barrel, and nearer ones
 * show the full model.
 */
using UnityEngine;

[System.Serializable]
public class lod_con : MonoBehaviour {

	public GameObject tank_body;

	public GameObject tank_paotai;
	public GameObject tank_paoguan;
	public GameObject tank_lvdai;
	public GameObject tank_wheel;
	
	public GameObject lod_tank_body;
	
	public GameObject lod_tank_paotai;
	public GameObject lod_tank_paoguan;
	
	public float lod_dis;
	
	public GameObject cam;
	
	
	public virtual void Start () {
	
		// The switch distance grows with the graphics setting; for example, a setting of 1 gives
		// 70 units.
		lod_dis = player_data.graphic *60 +10;
		cam = Camera.main.gameObject;
		
		lod_off();
	}
	
	
	public virtual void lod_check()
	{
		if(Vector3.Distance(transform.position, cam.transform.position) > lod_dis)
			lod_on();
		else
			lod_off();
	}
	
	public virtual void lod_on()
	{
		lod_tank_body.renderer.enabled = true;
		lod_tank_paotai.renderer.enabled = true;
		lod_tank_paoguan.renderer.enabled = true;
		
		tank_body.renderer.enabled = false;
		tank_paotai.renderer.enabled = false;
		tank_paoguan.renderer.enabled = false;
		tank_lvdai.renderer.enabled = false;
		// The wheel object is optional and is skipped when unset.
		if(tank_wheel)
			tank_wheel.renderer.enabled = false;
		
		
		

	}
	
	public virtual void lod_off()
	{
		lod_tank_body.renderer.enabled = false;
		lod_tank_paotai.renderer.enabled = false;
		lod_tank_paoguan.renderer.enabled = false;
		
		tank_body.renderer.enabled = true;
		tank_paotai.renderer.enabled = true;
		tank_paoguan.renderer.enabled = true;
		tank_lvdai.renderer.enabled = true;
		if(tank_wheel)
			tank_wheel.renderer.enabled = true;
		

	}
	
	public virtual void Main()
	{
		// Runs lod_check one second later and then every 0.4 seconds.
		InvokeRepeating("lod_check", 1, 0.4f);
	}

}
