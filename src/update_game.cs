using UnityEngine;
using System;

[Serializable]
public class update_game : MonoBehaviour {
	public static string update_url;
	/// <summary>
	/// Opens update_url when button_update is clicked, raycasting from this object's camera on
	/// mouse release.
	/// </summary>
	public void Update (){
		Ray ray = camera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast (ray,out hit,100.0f)) {
		    if (Input.GetMouseButtonUp (0)){	
			    if (hit.collider.gameObject==button_update){
			    	Application.OpenURL(update_url);
			    }
		    }
		}
	}
	
	public GameObject button_update;
}
