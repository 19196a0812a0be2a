/*
 * Places name labels over the other tanks on screen, keeping one pool of markers for enemies and
 * one for players under the local player's root. Start instantiates 15 markers per pool. Main
 * schedules find_enemy and find_player every half second to refill the target arrays and label
 * texts. Update projects each target through the main camera every frame. A marker is moved over
 * its target when the target is in front of the camera, and it is returned to its parent
 * otherwise. All arrays share one index, so target i always uses marker i.
 */
using UnityEngine;

[System.Serializable]
public class mark_sys : MonoBehaviour
{
	public float view_distance;

	public cam_con cam_con;
	public GameObject target_point;
	public GameObject player_target_point;
	
	public GameObject mark_collect;
	public GameObject mark_collect_enemy;
	
	public GameObject[] enemy;
	/// <summary>
	/// Last viewport position of each enemy. Zero marks a slot whose marker is already reset.
	/// </summary>
	public Vector3[] view_position;
	public GameObject[] target_point_all;
	public string[] enemy_name_all;
	public string[] enemy_tank_name_all;
	public TextMesh[] enemy_name_textmesh;
	public TextMesh[] enemy_tank_textmesh;
	
	public GameObject[] player;
	public Vector3[] player_view_position;
	public GameObject[] player_target_point_all;
	public string[] player_name_all;
	public string[] player_tank_name_all;
	public TextMesh[] player_name_textmesh;
	public TextMesh[] player_tank_textmesh;
	
	public Camera camera_cache;
	
	public tank_con tank_con;
	
	public virtual void Start()
	{
		camera_cache = Camera.main;
		// All per-target arrays hold 15 slots, and the marker pools match that size.
		target_point_all = new GameObject[15];
		player_target_point_all = new GameObject[15];
		view_position = new Vector3[15];
		player_view_position = new Vector3[15];
		player_name_all = new string[15];
		enemy_name_all = new string[15];
		player_tank_name_all = new string[15];
		enemy_tank_name_all = new string[15];
		enemy_name_textmesh = new TextMesh[15];
		player_name_textmesh = new TextMesh[15];
		enemy_tank_textmesh = new TextMesh[15];
		player_tank_textmesh = new TextMesh[15];
		
		int j = 0;
		// The loop only counts over the fresh array, and each slot is filled with a new marker
		// parented under the collection.
		foreach(GameObject go in target_point_all)
		{
			target_point_all[j] = (GameObject)Instantiate(target_point, transform.position, target_point.transform.rotation);
			target_point_all[j].transform.parent = mark_collect_enemy.transform;
			j = j + 1;
		}
		
		int i = 0;
		foreach(GameObject go in player_target_point_all)
		{
			player_target_point_all[i] = (GameObject)Instantiate(player_target_point, transform.position, player_target_point.transform.rotation);
			player_target_point_all[i].transform.parent = mark_collect.transform;
			i = i + 1;
		}
	}
	
	public virtual void find_enemy()
	{
		if( cam_con.player )
		{
			enemy = GameObject.FindGameObjectsWithTag("Player");
			// Enemy i is labelled on marker i. Tanks are found by the "Player" tag, so the local
			// player's own team is found too and is filtered out below.
			for(int i = 0; i < enemy.Length; i++)
			{
				tank_con = (tank_con)enemy[i].GetComponent("tank_con");
				enemy_name_all[i] = tank_con.player_name;
				enemy_name_textmesh[i] = (TextMesh)target_point_all[i].GetComponentInChildren(typeof(TextMesh));
				
				enemy_name_textmesh[i].text = enemy_name_all[i];
				
				enemy_tank_name_all[i] = tank_con.tank_name;
				// GetComponentsInChildren includes the name mesh itself at index 0, so index 1 is
				// the next TextMesh under it, which holds the tank name.
				enemy_tank_textmesh[i] = (TextMesh)enemy_name_textmesh[i].GetComponentsInChildren(typeof(TextMesh))[1];
				
				enemy_tank_textmesh[i].text = enemy_tank_name_all[i];
				
				// Tanks under the same root as the local player are nulled after labelling, so
				// Update skips them and resets their markers.
				if(enemy[i].transform.root == cam_con.player.transform.root)
				{
					enemy[i] = null;
				}
			}
		}
	}
	
	public virtual void find_player()
	{
		if( cam_con.player )
		{
			// The array is sized by child count, and i advances for every child, tagged or not, so
			// marker i always matches child i.
			player = new GameObject[cam_con.player.transform.root.childCount];
			int i = 0;
			foreach (Transform trans in cam_con.player.transform.root)
			{
				if(trans.tag == "Player")
				{
					player[i] = trans.gameObject;
					// The locally owned tank is nulled, so it gets no marker.
					if(((uLink.NetworkView)player[i].GetComponent(typeof(uLink.NetworkView))).isMine)
					{
						player[i] = null;
					}
					else
					{
						tank_con = (tank_con)player[i].GetComponent("tank_con");
						player_name_all[i] = tank_con.player_name;
						player_name_textmesh[i] = (TextMesh)player_target_point_all[i].GetComponentInChildren(typeof(TextMesh));
						
						player_name_textmesh[i].text = player_name_all[i];
						
						player_tank_name_all[i] = tank_con.tank_name;
						player_tank_textmesh[i] = (TextMesh)player_name_textmesh[i].GetComponentsInChildren(typeof(TextMesh))[1];
						
						player_tank_textmesh[i].text = player_tank_name_all[i];
					}
				}
				i = i + 1;
			}
		}
	}
	
	public virtual void Update()
	{
		for(int i = 0; i < view_position.Length; i++)
		{
			if((i < enemy.Length) && enemy[i] && cam_con.player)
			{
				view_position[i] = camera_cache.WorldToViewportPoint(enemy[i].transform.position);
				
				// Enemy markers show only when depth is above 1 and below view_distance. Otherwise
				// they go back to the parent's origin.
				if((view_position[i].z>1)&&(view_position[i].z<view_distance))
				{
					target_point_all[i].transform.position = camera.ViewportToWorldPoint(new Vector3(view_position[i].x, view_position[i].y,0.4f));
				}
				else
				{
					if(target_point_all[i].transform.localPosition != Vector3.zero)
					{
						target_point_all[i].transform.localPosition = Vector3.zero;
					}
				}
			}
			else
			{
				// The reset happens once. A zeroed view_position marks a slot as already cleared.
				if(view_position[i] != Vector3.zero)
				{
					view_position[i] = Vector3.zero;
					target_point_all[i].transform.localPosition = Vector3.zero;
				}
			}
		}
		
		for(int i = 0; i < player_view_position.Length; i++)
		{
			if((i < player.Length) && player[i] && cam_con.player && (player[i] != cam_con.player))
			{
				player_view_position[i] = camera_cache.WorldToViewportPoint(player[i].transform.position);
				
				// Allied markers have no distance limit and need only depth above 1.
				if((player_view_position[i].z>1))
				{
					player_target_point_all[i].transform.position = camera.ViewportToWorldPoint(new Vector3(player_view_position[i].x, player_view_position[i].y,0.4f));
				}
				else
				{
					if(player_target_point_all[i].transform.localPosition != Vector3.zero)
					{
						player_target_point_all[i].transform.localPosition = Vector3.zero;
					}
				}
			}
			else
			{
				if(player_view_position[i] != Vector3.zero)
				{
					player_view_position[i] = Vector3.zero;
					player_target_point_all[i].transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Both searches start at once and then repeat every 0.5 seconds until cancelled.
	/// </summary>
	public virtual void Main()
	{
		InvokeRepeating("find_enemy", 0, 0.5f);
		InvokeRepeating("find_player", 0, 0.5f);
	}
}
