/*
 * Animates a nuke cloud. Two texture offsets scroll downward at 0.07 and 0.02 units per second.
 * After the 10-second delay that Start waits as a coroutine, both smoke materials lose 0.1 alpha
 * per second.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class nuke : MonoBehaviour {
	public GameObject nuke_bomb;
	public GameObject nuke_bomb_01;
	public GameObject smoke_01;
	public GameObject smoke_02;
	public bool folloff;
	public  IEnumerator  Start (){
		folloff=false;
		yield return new WaitForSeconds(10);
		folloff=true;
	}
	
	public void Update (){
		Vector2 offset=nuke_bomb.renderer.material.mainTextureOffset;
		offset.y-=Time.deltaTime*0.07f;
		nuke_bomb.renderer.material.mainTextureOffset=offset;
		Vector2 offset_01=nuke_bomb_01.renderer.material.mainTextureOffset;
		offset_01.y-=Time.deltaTime*0.02f;
		nuke_bomb_01.renderer.material.mainTextureOffset=offset_01;
		
		// From full opacity, the smoke alpha reaches 0 after 10 more seconds. At that point 20
		// seconds have passed in total.
		if(folloff){
			Color color_01=smoke_01.renderer.material.color;
			color_01.a-=Time.deltaTime*0.1f;
			smoke_01.renderer.material.color=color_01;
			Color color_02=smoke_02.renderer.material.color;
			color_02.a-=Time.deltaTime*0.1f;
			smoke_02.renderer.material.color=color_02;
		}
	}
}
