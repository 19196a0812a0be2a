/*
 * Plays a sprite-sheet flipbook on parent_org. OnEnable resets the timer, lowers parent_org 2
 * units, gives it a random square scale unless paodan_bomb is set, and may turn the sprite 180
 * degrees. Update picks a frame from elapsed time and sets the texture offset and scale. After the
 * last frame, type 1 destroys parent_org and its material, while other types deactivate the
 * parent. LateUpdate keeps parent_org turned toward the main camera.
 */
using UnityEngine;


[System.Serializable]
public class tex_ani : MonoBehaviour {
	public int type;
	public GameObject parent_org;
	public int uvAnimationTileX;
	public int uvAnimationTileY;
	public int framesPerSecond;
	public int index;
	public float bomb_time;
	public bool paodan_bomb;
	public GameObject camera_cache;
	public void OnEnable (){
		camera_cache=GameObject.FindWithTag("MainCamera");
		bomb_time=0;
		index=0;
		
		Vector3 position=parent_org.transform.position;
		position.y-=2;
		parent_org.transform.position=position;
		
		if(!paodan_bomb){
			// The integer Random.Range excludes its maximum, so the scale is 18 to 30.
			int y=Random.Range(18,31);
			Vector3 scale=parent_org.transform.localScale;
			scale.x=y;
			parent_org.transform.localScale=scale;
			scale=parent_org.transform.localScale;
			scale.y=parent_org.transform.localScale.x;
			parent_org.transform.localScale=scale;
		}
		
		Vector3 angles=transform.localEulerAngles;
		if( Random.value>0.5f ){
			angles.y=180;
		}else{
			angles.y=0;
		}
		transform.localEulerAngles=angles;
		
	}
	
	public void Update (){
		bomb_time+=Time.deltaTime;
		// At 20 fps on a 4 by 4 sheet, 0.3 seconds gives frame 6, so u is 2, v is 1 and the offset
		// is (0.5, 0.5).
		index = (int)(bomb_time*framesPerSecond); 
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		int uIndex = index % uvAnimationTileX;
		int vIndex = index / uvAnimationTileX;
		
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		
		Vector2 offset = new Vector2 (uIndex * size.x, (1.0f - size.y) - vIndex * size.y);
		
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
		
		if(index>=(uvAnimationTileX*uvAnimationTileY)){
			if(type==1){
				Destroy(this.gameObject.renderer.material);
				Destroy(parent_org);
			}
			else transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void LateUpdate(){
		parent_org.transform.forward=-camera_cache.transform.forward;		
	}
}
