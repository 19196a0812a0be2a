/*
 * Applies hit, bomb and nuke impacts at a point. Each impact spawns effects through the shared
 * explosion_manager and asks other peers over uLink to replay them. It then damages rigidbodies in
 * range under another root object and pushes every rigidbody in range. Remote peers run
 * do_effect_rpc, which only spawns effects and applies force. Damage goes out from the caller
 * through do_damage, which raises get_damage on the target's network view.
 */
using UnityEngine;


[System.Serializable]
public class weapon_con : MonoBehaviour {
	
	public explosion_manager explosion_manager;/////explo紀錄爆炸
	public int hit_damage;/////其他武器射的破壞
	public int bomb_damage;/////大砲的破壞
	public int nuke_damage;
	public float hit_radius;/////其他武器射的範圍
	public float bomb_radius;/////大砲的範圍
	public float nuke_radius;
	public float hit_power;/////其他武器射的力量
	public float bomb_power;/////大砲的力量
	public float nuke_power;
	
	public tank_con tank_con;
	public tank_con enemy_tank_con;
	
	public uLink.NetworkView networkView_cache;
	
	public float bomb_time;
	
	public void  Start (){
		// explosion_manager stays unset when no object carries the explo tag.
		if(GameObject.FindWithTag("explo")) explosion_manager=(explosion_manager)GameObject.FindWithTag("explo").GetComponent("explosion_manager");
	}
	
	public void Update (){
		if(bomb_time>0) bomb_time-=Time.deltaTime;	
	}
	
	public void  do_hit_effect ( Vector3 pos,   Collider hit_collider,   float dis_in,   int paid_type_in  ){
		// All three effect methods share bomb_time. After any impact, the others are ignored until
		// Update counts it below zero, about one second later.
		if(bomb_time>0) return;
		
		bomb_time=1;
		
		explosion_manager.do_hit(pos);
		// Code 0 makes remote peers replay the hit effect and force in do_effect_rpc.
		networkView_cache.RPC("do_effect_rpc",uLink.RPCMode.Others,0,pos);
		    
		float power;
		float radius;
		int damage;
		
		damage=0;
		float y = 0; 
		// y is the base damage chosen by paid type. Any other type leaves it at 0, so only force
		// applies.
		if(paid_type_in==(int)TCPFramework.Tank_Paid.book) y=hit_damage;
		else if(paid_type_in==(int)TCPFramework.Tank_Paid.book_A) y=hit_damage*1.21f;
		else if(paid_type_in==(int)TCPFramework.Tank_Paid.book_B) y=hit_damage*1.50f;
        
		power=hit_power;
		radius=hit_radius;
		
		Collider[] colliders=Physics.OverlapSphere(pos,radius);
        foreach (Collider hit in colliders) {
			if (!hit) continue;
			if(hit.rigidbody){
				if(hit.transform.root!=this.transform.root){
					float dis;
					
					dis=Vector3.Distance(pos,hit.transform.position);
					if(dis<radius){
						// Splash damage falls with the square of distance. With y 100 at half the
						// radius, 100 × 0.25 × 0.1 gives 2.
						damage=(int)(y*(1-dis/radius)*(1-dis/radius)*0.1f);
						if(hit==hit_collider){
							Vector3 dir;
							float dot_dir;
							
							dir=pos-this.transform.position;
							dir=dir.normalized;
							
							// 1 − |dot| is small when the shot runs along the target's facing axis
							// and 1 when it strikes side-on. It is clamped to 0.3 to 1.
							dot_dir=Mathf.Clamp(1-Mathf.Abs(Vector3.Dot(dir,-hit_collider.transform.forward)),0.3f,1);
							
							// dis_in/50, clamped to 0 to 3.9, shrinks the direct-hit bonus from 4y
							// at 0 to 0.1y at 195 or more.
							damage=(int)(damage+y*(4-Mathf.Clamp(dis_in/50,0,3.9f))*dot_dir);
						}
						do_damage(damage,hit,paid_type_in);
					}
				}
				
				// The force sits outside the root check, so it also pushes this object's own
				// bodies.
				hit.rigidbody.AddExplosionForce(power,pos,radius, 3.0f);
			}
		}
	}
	
	public void  do_bomb_effect ( Vector3 pos,   Collider hit_collider,   float dis_in,   int paid_type_in  ){
		if(bomb_time>0) return;
		
		bomb_time=1;
		
		explosion_manager.dead_effect(pos,10);
		networkView_cache.RPC("do_effect_rpc",uLink.RPCMode.Others,1,pos);
		
		float power;
		float radius=0;
		int damage;
		
		damage=0;
		
		float y = 0; 
		// Both damage and radius depend on paid type. An unmatched type leaves radius at 0.
		if(paid_type_in==(int)TCPFramework.Tank_Paid.atomic){
			y=hit_damage;
			radius=bomb_radius;
		}
		else if(paid_type_in==(int)TCPFramework.Tank_Paid.atomic_A){
			y=hit_damage;
			radius=bomb_radius*1.3f;
		}
		else if(paid_type_in==(int)TCPFramework.Tank_Paid.atomic_B){
			y=hit_damage*1.4f;
			radius=bomb_radius*1.4f;
		}
		
		power=bomb_power;
		
		Collider[] colliders=Physics.OverlapSphere(pos,radius);
        foreach (Collider hit in colliders) {
			if (!hit) continue;
			if(hit.rigidbody){
				if(hit.transform.root!=this.transform.root){
					float dis;
					
					dis=Vector3.Distance(pos,hit.transform.position);
					if(dis<radius){
						damage=(int)(y*(1-dis/radius)*(1-dis/radius));
						if(hit==hit_collider){
							Vector3 dir;
							float dot_dir;
							
							dir=pos-this.transform.position;
							dir=dir.normalized;
							
							dot_dir=Mathf.Clamp(1-Mathf.Abs(Vector3.Dot(dir,hit_collider.transform.forward)),0.35f,1);
							
							// dis_in/150 is clamped to 1 to 2.9, so the bonus factor runs from 2
							// at 150 or less down to 0.1 at 435 or more, then is scaled by 0.25.
							damage=(int)(damage+y*(3-Mathf.Clamp(dis_in/150,1,2.9f))*dot_dir*0.25f);
							
						}
						do_damage(damage,hit,paid_type_in);
					}
				}
				
				hit.rigidbody.AddExplosionForce(power,pos,radius, 3.0f);
			}
		}
	}
	
	public void  do_nuke_effect ( Vector3 pos,   Collider hit_collider,   float dis_in,   int paid_type_in  ){
		if(bomb_time>0) return;
		
		bomb_time=1;
		
		explosion_manager.do_nuke(pos,20);
		networkView_cache.RPC("do_effect_rpc",uLink.RPCMode.Others,2,pos);
		
		float power;
		float radius;
		int damage;
		
		damage=0;
		
		power=nuke_power;
		radius=nuke_radius;
		float y = nuke_damage;
		
		
		Collider[] colliders=Physics.OverlapSphere(pos,radius);
        foreach (Collider hit in colliders) {
			if (!hit) continue;
			if(hit.rigidbody){
				if(hit.transform.root!=this.transform.root){
					float dis;
					
					dis=Vector3.Distance(pos,hit.transform.position);
					if(dis<radius){
						damage=(int)(y*(1-dis/radius)*(1-dis/radius));
						if(hit==hit_collider){
							Vector3 dir;
							float dot_dir;
							
							dir=pos-this.transform.position;
							dir=dir.normalized;
							
							dot_dir=Mathf.Clamp(1-Mathf.Abs(Vector3.Dot(dir,hit_collider.transform.forward)),0.35f,1);
							
							damage=(int)(damage+y*(3-Mathf.Clamp(dis_in/150,1,2.9f))*dot_dir*0.07f);
							
						}
						// Only objects tagged Player take nuke damage, though all bodies in range
						// are pushed.
						if(hit.gameObject.tag=="Player") do_damage(damage,hit,paid_type_in);
					}
				}
				
				hit.rigidbody.AddExplosionForce(power,pos,radius, 3.0f);
			}
		}
	}
	
	[RPC]
	public void do_effect_rpc (int type_in ,   Vector3 pos ){
		
		if(type_in==0){
			explosion_manager.do_hit(pos);
			do_physic(hit_radius,hit_power,pos);
		}
		else if(type_in==1)
		{
			explosion_manager.dead_effect(pos,10);
			do_physic(bomb_radius,bomb_power,pos);
		}
		else if(type_in==2)
		{
			explosion_manager.do_nuke(pos,20);
			do_physic(nuke_radius,nuke_power,pos);
		}
	}
	
	public void  do_physic ( float radius_in ,   float power_in ,   Vector3 pos_in ){
		Collider[] colliders=Physics.OverlapSphere(pos_in,radius_in);
        foreach (Collider hit in colliders) {
			if (!hit) continue;
			if(hit.rigidbody)	hit.rigidbody.AddExplosionForce(power_in,pos_in,radius_in, 3.0f);
		}
	}
	
	public void  do_damage ( int damage_in ,   Collider collider_in ,  int paid_type_in ){
		// A collider without a uLink NetworkView takes no damage.
		if(collider_in.GetComponent(typeof(uLink.NetworkView))){
			tank_con eny_tank_con=(tank_con)collider_in.GetComponent("tank_con");
			
			// A point is scored when the damage would bring a living target to zero hp or below.
			// This is counted before the damage is sent.
			if(damage_in>=eny_tank_con.tank_cur_hp && eny_tank_con.tank_cur_hp>0) this.tank_con.player_score+=1;
			
			// Damage goes only to targets this peer does not own that still have hp. get_damage is
			// raised on every peer with the attacker's name, id and paid type.
			if(!((uLink.NetworkView)collider_in.gameObject.GetComponent(typeof(uLink.NetworkView))).isMine && eny_tank_con.tank_cur_hp>0){
				((uLink.NetworkView)collider_in.gameObject.GetComponent(typeof(uLink.NetworkView))).RPC("get_damage",uLink.RPCMode.All,damage_in,this.tank_con.player_name,this.tank_con.player_id,paid_type_in);
			}
		}
	}
}
