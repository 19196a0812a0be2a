/*
 * Waits eight seconds, then sends the player through the loading scene to the check level.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class serverbusy : MonoBehaviour {
	public IEnumerator  Start (){
		yield return new WaitForSeconds(8);
		loading.levelname="check";
		Application.LoadLevel("loading");
	}
}
