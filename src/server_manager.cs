/*
 * Drives a server browser screen: clicks on 3D buttons are found by a raycast from camera_ui, host
 * lists polled from the master server fill five-per-page button slots, and picking a server or
 * hosting loads the battle level through the loading scene. A refresh clears the list, switches to
 * a random master server, then requests hosts, and the replies arrive later in Update's polling.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class server_manager : MonoBehaviour {
	public Camera camera_ui;
	public GameObject button_refresh;
	public GameObject button_host;
	public GameObject[] button_server;
	public TextMesh[] button_server_text;
	public GameObject button_next;
	public GameObject button_preves;
	public int server_count;
	public int server_view_num;
	public uLink.HostData[] hostdata;
	
	public GameObject loading_text;
	
	/// <summary>
	/// Seconds left before the refresh button reappears; refresh_server sets it to 5 and Update
	/// counts it down.
	/// </summary>
	public float next_refresh;
	
	public int back_id;
	
	public void  Start (){
		next_refresh=0;
	}
	public void  Update (){
		if(next_refresh>0)next_refresh-=Time.deltaTime;
		else if(!button_refresh.activeSelf){
			button_refresh.SetActive(true);
			loading_text.SetActive(false);
		}
		// Repaints only when the polled list differs from the cached one, so pages are redrawn as
		// replies arrive rather than every frame.
		if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(uLink.MasterServer.PollHostList(),hostdata)){
			hostdata=uLink.MasterServer.PollHostList();
			server_count=hostdata.Length;
			refresh_page();
			if(server_count!=0)loading_text.SetActive(false);
		}
		Ray ray = camera_ui.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast (ray,out hit,100.0f)) {
		    if (Input.GetMouseButtonUp (0)){
			    if(Array.IndexOf(button_server,hit.collider.gameObject)>=0){
					for(int i=0;i<button_server.Length;i++){
						if(hit.collider.gameObject==button_server[i]){
							// The slot index plus the page offset gives the hostdata index, e.g.
							// slot 2 on the second page is server 7.
							player_data.server_id=i+server_view_num;
							go_battle();
							break;
						}
					}
			    }
			    else if (hit.collider.gameObject==button_host){
					// Integer Range excludes the maximum, giving 0, 1 or 2.
					player_data.back_id=UnityEngine.Random.Range(0, 3);
					player_data.host_game=true;
					go_battle();
			    }
			    else if (hit.collider.gameObject==button_refresh){
			    	StartCoroutine (refresh_server ());
			    }
			    else if (hit.collider.gameObject==button_next){
			    	// With 12 servers the offset steps 0, 5, 10 and stops there, since 10 is not
			    	// below 7.
			    	if(server_view_num<server_count-5){
				    	server_view_num+=5;
				    }
			    	refresh_page();
			    }
			    else if (hit.collider.gameObject==button_preves){
			    	if(server_view_num>=5){
				    	server_view_num-=5;
				    }
			    	refresh_page();
			    }
		    }
		}
	}
	/// <summary>
	/// Unregisters and disconnects, points the master server at a random entry of wot_masterserver,
	/// then waits one second before the caller continues.
	/// </summary>
	public IEnumerator set_master_server (){
		uLink.MasterServer.UnregisterHost();
		uLink.Network.Disconnect(500);
		int kk=UnityEngine.Random.Range(0,player_data.wot_masterserver.Length);
		uLink.MasterServer.ipAddress=player_data.wot_masterserver[kk];
		uLink.MasterServer.port=23466;
		print("set master = "+player_data.wot_masterserver[kk]);
		yield return new WaitForSeconds(1);
	}
	public IEnumerator refresh_server(){
		next_refresh=5;
		uLink.MasterServer.ClearHostList();
		hostdata=uLink.MasterServer.PollHostList();
		server_view_num=0;
		server_count=0;
		refresh_page();
		loading_text.SetActive(true);
		button_refresh.SetActive(false);
		// Waits for the master switch before requesting hosts, so the request goes to the new
		// server.
		yield return StartCoroutine (set_master_server ());
		server_count=hostdata.Length;
		server_view_num=0;
		refresh_page();
		uLink.MasterServer.RequestHostList(player_data.game_type);
		print("refresh server!");
	}
	public void refresh_page(){
		for(int i=0;i<button_server.Length;i++){
			// Shows a slot only while a host exists for it, e.g. 12 servers at offset 10 fill two
			// slots.
			if(i<server_count-server_view_num){
				button_server[i].SetActive(true);
				button_server_text[i].text=(hostdata[i+server_view_num].gameName+"   "+hostdata[i+server_view_num].connectedPlayers+"/"+hostdata[i+server_view_num].playerLimit);
			}
			else button_server[i].SetActive(false);
		}
	}
	public void go_battle(){
		loading.levelname="test_tank3";
		Application.LoadLevel("loading");
	}
}
