/*
 * Spawns visual effects at world positions by cloning the template objects held in its fields,
 * each clone taking this object's rotation. Start deactivates every child, so templates kept as
 * children stay hidden until cloned. Composite methods such as dead_effect, cg_bomb_effect and
 * super_effect call the single-effect spawners in a fixed mix. Their num argument sets how many
 * smoke trail clones are made.
 */
using UnityEngine;


[System.Serializable]
public class explosion_manager : MonoBehaviour {


	public GameObject explosion_big;
	public GameObject explosion_mid;//////炮轟爆炸
	public GameObject explosion_hit;/////幾關爆炸
	
	public GameObject smork_nuke;/////核彈煙
	public GameObject smoke_big;
	public GameObject smoke_trail;////尾煙
	public GameObject smoke_trail_big;////尾煙
	
	public GameObject spark;//////星星
	
	public void Start(){
		foreach(Transform t in transform){
			
			t.gameObject.SetActive(false);
		}
	}
	
	public void do_hit(Vector3 pos){
		GameObject make=(GameObject)Instantiate(explosion_hit,pos, transform.rotation);
		// A clone copies its template's inactive state, so it must be switched on to play.
		make.SetActive(true);
	}
	
	public void do_nuke(Vector3 pos,int num){
		do_smoke_trail_big(num,pos);
		smoke_nuke(pos);
	}
	
	public void smoke_nuke(Vector3 pos){	
		// The nuke smoke is raised 3 units above pos.
		GameObject make=(GameObject)Instantiate(smork_nuke,pos+new Vector3(0,3,0), transform.rotation);
		make.SetActive(true);
	}
	
	public void do_dead(Vector3 pos,Quaternion rot){
		sniper_effect(pos,5);
	}
	
	public void sniper_effect(Vector3 pos,int num){
		do_smoke_trail(num,pos);
		do_explosion_mid(pos);
	}
	
	public void dead_effect(Vector3 pos,int num){
		do_smoke_trail(num,pos);
		do_explosion_big(pos);
		do_smoke_big(pos);
		do_spark(pos);
	}
	
	public void cg_bomb_effect(Vector3 pos,int num){
		do_smoke_trail(num,pos);
		do_explosion_big(pos);
		do_spark(pos);
	}
	
	/// <summary>
	/// Uses this object's own position, not a passed-in point, with a fixed ten trails.
	/// </summary>
	public void super_effect(){
		do_smoke_trail(10,transform.position);
		do_explosion_big(transform.position);
		do_explosion_mid(transform.position);
		do_smoke_big(transform.position);
		do_spark(transform.position);
	}
	
	public void do_explosion_big(Vector3 pos){
		GameObject make=(GameObject)Instantiate(explosion_big,pos, transform.rotation);
		make.SetActive(true);
	}
	
	public void do_explosion_mid(Vector3 pos){
		GameObject make=(GameObject)Instantiate(explosion_mid,pos, transform.rotation);
		make.SetActive(true);
	}
	
	public void do_smoke_big(Vector3 pos){
		GameObject make=(GameObject)Instantiate(smoke_big,pos, transform.rotation);
		make.SetActive(true);
	}
	
	public void do_spark(Vector3 pos){
		GameObject make=(GameObject)Instantiate(spark,pos, transform.rotation);
		make.SetActive(true);
	}
	
	/// <summary>
	/// Each trail is a separate clone, so num 10 makes ten objects; zero or less makes none.
	/// </summary>
	public void do_smoke_trail(int num, Vector3 pos){
		int i;
		for (i = 0; i < num; i++) {
			GameObject make=(GameObject)Instantiate(smoke_trail,pos, transform.rotation);
			make.SetActive(true);
		}
	}
	
	public void do_smoke_trail_big(int num, Vector3 pos){
		int i;
		for (i = 0; i < num; i++) {
			GameObject make=(GameObject)Instantiate(smoke_trail_big,pos, transform.rotation);
			make.SetActive(true);
		}
	}
}
