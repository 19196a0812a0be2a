/*
 * Runs an intro view. The logo camera starts 9 units along its forward axis and eases back to its
 * placed position, while lvdai's texture scrolls along y with its bump map kept in step.
 * stop_lvdai sets a flag that decays the scroll speed toward zero and starts logo's check
 * coroutine.
 */
using UnityEngine;


[System.Serializable]
public class logo_all : MonoBehaviour {
	public GameObject lvdai;
	public GameObject cam_logo;
	public Vector3 cam_pos;
	public float lvdai_speed;
	public bool lvdai_stop;
	public logo logo;
	public void  Start (){
		lvdai_stop=false;
		
		// Saved before the move so Update has a target to return to.
		cam_pos=cam_logo.transform.position;
		cam_logo.transform.position=cam_logo.transform.position+cam_logo.transform.forward*9;
		
	}
	
	public void Update (){
		cam_logo.transform.position=Vector3.Lerp(cam_logo.transform.position,cam_pos,Time.deltaTime*0.5f);
		Vector2 offset=lvdai.renderer.material.mainTextureOffset;
		offset.y+=lvdai_speed*Time.deltaTime;
		lvdai.renderer.material.mainTextureOffset=offset;
		lvdai.renderer.material.SetTextureOffset("_BumpMap",new Vector2(0,lvdai.renderer.material.mainTextureOffset.y));

		if(lvdai_stop) lvdai_speed=Mathf.Lerp(lvdai_speed,0,Time.deltaTime*12);
	}

	public void  stop_lvdai (){
		lvdai_stop=true;
		logo.StartCoroutine_Auto(logo.check());
	}
}
