/*
 * Each frame, forces the active terrain's detail draw distance to 940.
 */
using UnityEngine;


[System.Serializable]
public class terrain_test : MonoBehaviour {
	
	public void Update (){
		Terrain.activeTerrain.detailObjectDistance=940;
	}
}
