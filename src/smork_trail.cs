/*
 * On Start, randomizes the trail widths and lifetime, turns on gravity and pushes the rigidbody
 * with a random force whose vertical part is never negative.
 */
using UnityEngine;


[System.Serializable]
public class smork_trail : MonoBehaviour {
	public float force;
	public TrailRenderer trailRenderer;
	public void  Start (){
		
		rigidbody.drag=Random.Range(0,1);
		
		trailRenderer.endWidth=1+Random.value*3;
		trailRenderer.startWidth=0.1f+Random.value*0.5f;
		trailRenderer.time=0.3f+Random.value*2;
		
		rigidbody.useGravity=true;
		trailRenderer.enabled=true;
		rigidbody.AddForce(new Vector3(Random.Range(-force, force),Random.Range(0, force),Random.Range(-force, force))*(0.5f+Random.value));
		
		// endWidth lies between 1 and 4, so the object lives 3 to 6 seconds.
		Destroy(gameObject,trailRenderer.endWidth+2);
	}
}
