/*
 * Builds a match scene and joins the local player to it over uLink, using the static settings in
 * player_data. Start picks a background index, which comes from player_data when hosting and
 * otherwise from the chosen host's registered comment. It instantiates that background, tunes
 * terrain and lighting to the graphics level, then either starts a server or connects to one. The
 * uLink callbacks fired after the server starts or the connection succeeds spawn the player's
 * tank, pick its team and broadcast a buffered setup RPC.
 */
using UnityEngine;
using System.Collections;

public class network_manager : MonoBehaviour {
	public GameObject[] background_all;
	public GameObject[] tank_all;
	public int listenPort;
	public uLink.HostData[] hostdata;
	public cam_con cam_con;
	public GameObject grounp_01;
	public GameObject grounp_02;
	public GameObject cloud;
	
	// Use this for initialization
	public IEnumerator  Start (){
		int back_id;
		if (player_data.host_game)
		{
			back_id= player_data.back_id;
		}
		else
		{
			// The background index is the text before the first slash in the chosen host's
			// comment, the back_id/exp string that host_server registers; a comment of "3/1200"
			// loads background 3.
			hostdata=uLink.MasterServer.PollHostList();
			yield return null;
			back_id=int.Parse(hostdata[player_data.server_id].comment.Split(new char[]{"/"[0]})[0]);
		}
		GameObject clone_back=(GameObject)Instantiate(background_all[back_id],new Vector3(0,0,0),background_all[back_id].transform.rotation);
		yield return null;
		setup_terrain ();
		yield return null;
		if (player_data.host_game)
			{
				host_server ();
			}
		else
			{
				connect_server();
			}
		
		
	}
	
	public void  host_server (){
		if (uLink.Network.peerType==uLink.NetworkPeerType.Disconnected )
		{
			// The port is drawn from 1000 up to 39999 (the int overload excludes the upper bound),
			// and the server is started with 7 as its connection limit.
			listenPort=Random.Range(1000,40000);
			uLink.Network.InitializeServer(7,listenPort,false);
			uLink.MasterServer.RegisterHost(player_data.game_type,player_data.player_name,player_data.back_id +"/"+player_data.player_exp );
			Debug.Log("start server,user = "+player_data.player_name);
			
			
		}
		
		
	}
	
	public void  connect_server (){
		if (uLink.Network.peerType==uLink.NetworkPeerType.Disconnected)
		{
			hostdata=uLink.MasterServer.PollHostList();
			// server_id indexes the freshly polled host list.
			uLink.Network.Connect(hostdata[player_data.server_id]);
			Debug.Log("try connect to"+hostdata[player_data.server_id].gameName+"'s"+hostdata[player_data.server_id].gameType+" server,user = "+player_data.player_name);
		}
		
	}
	
	public IEnumerator  born_player ( float time_in ){
		yield return new WaitForSeconds (time_in );
		// The tank is network-instantiated at (100,1000,100), in group 0.
		GameObject clone_tank=uLink.Network.Instantiate(tank_all[player_data.player_cur_tank],new Vector3(100,1000,100),tank_all[player_data.player_cur_tank].transform.rotation,0);
		yield return null;
		
		string grounp_name="aaa";
		// In deathmatch the placeholder name stays. Otherwise the host always takes grounp_01, and
		// a client takes grounp_02 only when grounp_01 has more children: 3 against 2 sends it to
		// grounp_02, while 2 against 2 sends it to grounp_01.
		if (player_data.game_type!="wot_deathmatch")
		{
			if (uLink.Network.isServer)
			{
				grounp_name= "grounp_01" ;
			}
			else if (grounp_01.transform.childCount>grounp_02.transform.childCount)
			{
				grounp_name= "grounp_02" ;
			}
			else
			{
				grounp_name= "grounp_01" ;
			}
		}
		
		int tank_hp=(int)player_data.final_armor;
		// AllBuffered replays this call for peers that connect later, so they also receive the
		// tank's team, name, id and hit points.
		clone_tank.GetComponent<uLink.NetworkView>().RPC("setup_tank",uLink.RPCMode.AllBuffered,grounp_name,player_data.player_name,player_data.player_id,tank_hp );
		
		cam_con.StartCoroutine_Auto (cam_con.find_player (2));
	}
	
	public void  uLink_OnServerInitialized (){
		StartCoroutine(born_player(0));
		print("server_initialized!");
	}
	
	public void  uLink_OnConnectedToServer (){
		// A client spawns after 3 seconds, whereas the server spawns at once.
		StartCoroutine(born_player(3));
		print("connect to server!");
	}
	
	public void  setup_terrain (){
		Terrain terrain=Terrain.activeTerrain;
		// graphic is clamped to 0 through 0.99 and stored back. At 0.5 it gives tree distance
		// 1350, billboard distance 85, detail density 0.325 and detail distance 130.
		player_data.graphic=Mathf.Clamp(player_data.graphic,0,0.99f);
		terrain.treeDistance=player_data.graphic *1700+500;
		terrain.treeBillboardDistance=player_data.graphic *170;
		terrain.detailObjectDensity=player_data.graphic *0.65f;
		terrain.detailObjectDistance=player_data.graphic *200+30;
		
		GameObject sun=GameObject.FindWithTag("sun");
		if (sun)
		{
			// Shadows are off below 0.4. From 0.4 up they are hard, with distance graphic*50+30,
			// so 0.5 gives 55.
			if (player_data.graphic<0.4f)
			{
				sun.light.shadows=LightShadows.None ;
			}
			else
			{
				sun.light.shadows=LightShadows.Hard ;
				QualitySettings.shadowDistance=player_data.graphic *50+30;
			}
		}
		
		// Clouds appear from 0.15 and fog from 0.25.
		if (player_data.graphic>=0.15f)
		{
			cloud.SetActive (true );
		}
		else
		{
			cloud.SetActive (false );
		}
		
		if (player_data.graphic>=0.25f)
		{
			RenderSettings.fog=true;
		}
		else
		{
			RenderSettings.fog=false;
		}
	}
}
