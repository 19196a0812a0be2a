/*
 * Each frame, eases the object's x position toward a tilt-driven target of 2 × acceleration.x −
 * 0.33.
 */
using UnityEngine;


[System.Serializable]
public class camera_shake : MonoBehaviour {

	public void  Start (){
	
	}
	
	public void Update (){
		Vector3 position=transform.position;
		position.x=Mathf.Lerp(transform.position.x, 2 * Input.acceleration.x - 0.33f,Time.deltaTime*3);
		transform.position=position;
		
	}
}
