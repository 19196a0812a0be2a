/*
 * Start resets the shared allow_pause to 0. While it stays at 0 or below, a pause message
 * unregisters a hosting server, disconnects, waits 0.2 seconds and loads the loading scene with
 * level name "check".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class check_pause : MonoBehaviour {
	public static int allow_pause;
	public void  Start (){
		allow_pause=0;
	}
	
	public  IEnumerator  OnApplicationPause (){
		if (allow_pause<=0){
			if(uLink.Network.isServer) uLink.MasterServer.UnregisterHost();
			uLink.Network.Disconnect();
			yield return new WaitForSeconds(0.2f);
			loading.levelname="check";
			Application.LoadLevel("loading");
		}
	}
}
