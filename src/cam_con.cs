/*
 * Turns touch input, or keyboard and mouse on Windows, into move, aim, fire and zoom commands for
 * the locally owned tank, and keeps a third-person camera orbiting that tank's gun object. Start
 * sizes and places three on-screen buttons. find_player, run as a coroutine, binds the tank and
 * shows the buttons. Update does nothing until tank_con is set, then writes move_dir, aim_dir,
 * move, aim and back into it each frame. LateUpdate then places the camera from player,
 * final_height and aim_dir.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class cam_con : MonoBehaviour
{
    public float rot_speed;
    public float dis;
    public float height;
    
    public GameObject player;
    
    public tank_con tank_con;
    
    public GameObject fire_button;
    public GameObject change_button;
    public GameObject aim_button;
    
    public Vector3 tank_dir;
    public Vector2 move_org;
    public Vector2 move_dir;
    public bool move;
    public bool back;
    
    public Vector2 aim_org;
    public Vector2 aim_dir;
    public bool aim;
    public bool sniper_mode;
    
    public float screen_width;
    
    public float ground_dis;
    public float final_height;
        
    public Vector2 pos_org;
    public Vector2 mouse_pos;
    

    public GameObject[] all_player;

    public mark_sys mark_sys;
    
    public float touch_range;
    
    public float in_fix;

    public virtual void Start()
    {
        // Maps sensitivity to orbit speed; for example 0.5 gives 0.1 + 0.6 = 0.7.
        rot_speed = 0.1f + 1.2f * player_data.sensitivity;
        // -1 is Unity's never-sleep value, which keeps the device screen on during play.
        Screen.sleepTimeout = -1;
        
        screen_width = Screen.width;
        mouse_pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	    pos_org = mouse_pos;
	    
	    
	    float but_size;
	    
	      // Sizes are integer fractions of Screen.height. For example, a 1080-pixel-high screen
	      // that is not an iPhone gives 216-pixel buttons and a 135-pixel touch range, and an
	      // iPhone under 700 pixels high uses a quarter and a fifth.
	      if(Application.platform == RuntimePlatform.IPhonePlayer)
	      {
	    	        if(Screen.height < 700)
	    	        {
	    	                but_size = Screen.height/4;
	    	                touch_range = Screen.height/5;
	    	        }
	    	        else
	    	        {
	    	                but_size = Screen.height/7;
	    	                touch_range = Screen.height/10;
	    	        }
	      }
	      else
	      {
	    	        if(Screen.height < 500)
	    	        {
	    	                but_size = Screen.height/4;
	    	                touch_range = Screen.height/5;
	    	        }
	    	        else
	    	        {
	    	                but_size = Screen.height/5;
	    	                touch_range = Screen.height/8;
	    	        }
	      }
	      
	      // Buttons are laid out from the bottom-right corner: fire in the corner, aim to its
	      // left, and change above aim.
	      fire_button.guiTexture.pixelInset = new Rect(Screen.width-but_size, 0, but_size, but_size);
	      change_button.guiTexture.pixelInset = new Rect(Screen.width-but_size*2, but_size, but_size, but_size);
	      aim_button.guiTexture.pixelInset = new Rect(Screen.width-but_size*2, 0, but_size, but_size);

	      fire_button.guiTexture.enabled = false;
	      change_button.guiTexture.enabled = false;
	      aim_button.guiTexture.enabled = false;
    }

    public virtual void mouse()
    {
        Screen.showCursor = false;
        Screen.lockCursor = true;
    }

    public virtual IEnumerator find_player(float time_in)
    {
        yield return new WaitForSeconds(time_in);
        all_player = GameObject.FindGameObjectsWithTag("Player");
        if(all_player.Length != 0)
        {
            foreach(GameObject temp_player in all_player)
            {
                // Only the tank whose uLink network view is locally owned is bound; its gun object
                // becomes the follow target, and the tank is given this camera.
                if(((uLink.NetworkView)temp_player.GetComponent(typeof(uLink.NetworkView))).isMine)
                {
                    tank_con = (tank_con)temp_player.GetComponent("tank_con");
                    
                    if(tank_con)
                    {
                        player = tank_con.paoguan;
                        tank_con.camera_player = gameObject;
                    }
                }
            }
            
            // If no owned tank supplied a target, a random tagged object is followed instead.
            if(player == null)
            {
                player = all_player[Random.Range(0, all_player.Length)];
            }
        }
        
        if(player != null)
        {
	    	  fire_button.guiTexture.enabled = true;
	    	  change_button.guiTexture.enabled = true;	    	  
	    	  aim_button.guiTexture.enabled = true;
        }

    }

    public virtual void Update()
    {
	    if(tank_con)
	    {
        
	    	for(int i=0; i<Input.touchCount; i++)
		    {
			      // Touches on the left half of the screen steer; touches on the right half aim
			      // and press buttons.
			      if(Input.touches[i].position.x < screen_width/2)
			      {
			        if(Input.touches[i].phase == TouchPhase.Began)
			        {
			            move_org = Input.touches[i].position;
			        }
		          
				      move_dir = move_org - Input.touches[i].position;
				      // The anchor creeps toward the finger by about a tenth of the gap per
				      // second, so a held drag slowly weakens.
				      move_org = Vector2.Lerp(move_org, Input.touches[i].position, Time.deltaTime * 0.1f);
				      move_dir = move_org - Input.touches[i].position;
			    
				      move = true;
				      if(Input.touches[i].phase == TouchPhase.Ended)
				          move = false;
			      }
			      else
			      {
			        // A new right-half touch resets the button shades and starts a fresh aim
			        // anchor. Buttons are tested in the order fire, change, aim, and only the
			        // first hit acts.
			        if(Input.touches[i].phase == TouchPhase.Began)
			        {
			            fire_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
		    	        change_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
		    	        aim_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
		    	        
			            aim_org = Input.touches[i].position;
			    	        if (fire_button.guiTexture.HitTest(new Vector3(Input.touches[i].position.x,Input.touches[i].position.y,0)))
					    {
						        tank_con.StartCoroutine_Auto(tank_con.tank_fire());
						        fire_button.guiTexture.color = new Color(0.3f, 0.3f, 0.3f, 1);
					    }
					      
					    else if(change_button.guiTexture.HitTest(new Vector3(Input.touches[i].position.x,Input.touches[i].position.y,0)))
					    {
						        tank_con.change_weapon_type();
						        change_button.guiTexture.color = new Color(0.3f, 0.3f, 0.3f, 1);
					    }

					    else if(aim_button.guiTexture.HitTest(new Vector3(Input.touches[i].position.x,Input.touches[i].position.y,0)))
					    {
						        aim_button.guiTexture.color = new Color(0.3f, 0.3f, 0.3f, 1);
						        if(sniper_mode)
							          sniper_mode = false;
						        else
							          sniper_mode = true;
				            }
				        }
					    
					    // The offset is anchor minus finger, clamped per axis to ±touch_range; for
					    // example, a 200-pixel drag with touch_range 135 gives 135.
					    aim_org = Vector2.Lerp(aim_org, Input.touches[i].position, Time.deltaTime * 0.3f);
					    aim_dir = aim_org - Input.touches[i].position;
				    	  aim = true;
				    	  
				    	    if(aim_dir.x > touch_range)
					    aim_dir.x = touch_range;
				          else if(aim_dir.x < -touch_range)
					    aim_dir.x = -touch_range;
				    
				    	    if(aim_dir.y > touch_range)
					    aim_dir.y = touch_range;
				          else if(aim_dir.y < -touch_range)
					    aim_dir.y = -touch_range;

				          if(Input.touches[i].phase == TouchPhase.Ended)
				          {
				    	        aim = false;
				    	        back = false;
				    	        
				    	        fire_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
		    	                change_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
		    	                aim_button.guiTexture.color 	= new Color(0.5f, 0.5f, 0.5f, 1);
				          }
			      }
	            }
	    
		    if(Input.touchCount == 0)
		    {
			      move = false;
			      aim = false;
			      back = false;
		    }
	    

		    if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer)
		    {
			      // Negated to match the touch convention (origin minus finger); tank_con.move_dir
			      // below flips it back.
			      move_dir.y = -Input.GetAxis("Vertical");
			      move_dir.x = -Input.GetAxis("Horizontal");
			      if(move_dir != Vector2.zero)
			          move = true;
			      
			      mouse_pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			      pos_org = Vector2.Lerp(pos_org, mouse_pos, Time.deltaTime * 12);
			      aim_dir = pos_org - mouse_pos;
			      // The mouse-delta reading replaces the smoothed cursor offset. It is scaled by
			      // 70, clamped to ±70, then multiplied by 4, so a Mouse X of 0.5 gives -35 and
			      // then -140, and the largest value is 280.
			      aim_dir = new Vector2(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));
			      aim_dir *= 70;
			    
			      if(aim_dir.x > 70)
				    	aim_dir.x = 70;
			      else if(aim_dir.x < -70)
				    	aim_dir.x = -70;
			    
			      if(aim_dir.y > 70)
				    	aim_dir.y = 70;
			      else if(aim_dir.y < -70)
				    	aim_dir.y = -70;
			
			      aim = true;
			      aim_dir *= 4;
			
			      // Left click or space fires, and left alt switches weapon; zoom lasts only while
			      // the right button is held.
			      if(Input.GetMouseButtonDown(0))
			          tank_con.StartCoroutine_Auto(tank_con.tank_fire());
			      
			      if(Input.GetKeyDown("left alt"))
			          tank_con.change_weapon_type();
			      
			      if(Input.GetKeyDown("space"))
			          tank_con.StartCoroutine_Auto(tank_con.tank_fire());
			
			      if(Input.GetMouseButton(1))
			          sniper_mode = true;
			      else
			          sniper_mode = false;
		    }


        if(sniper_mode)
        {
            // Zoom eases the field of view toward 20 and scales aim by 0.17 for finer control.
            // Below 22 degrees, the view hands over to the tank's aim camera, and mark_sys is
            // pointed at that camera.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 20, Time.deltaTime * 12);
            aim_dir *= 0.17f;
				
		      if(camera.fieldOfView < 22 && camera.enabled)
		      {
					    tank_con.sniper_mode(true);
		        camera.enabled = false;
		              mark_sys.camera_cache = tank_con.camera_aim.camera;
		      }
        }
        else
        {
            // This camera is restored only once the view has widened past 25, above the 22-degree
            // handover point.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 60, Time.deltaTime * 12);
            if(camera.fieldOfView > 25 && camera.enabled == false)
            {
		          tank_con.sniper_mode(false);
		          camera.enabled = true;
		          mark_sys.camera_cache = camera;
            }
        }
            // Both vectors are negated back from the origin-minus-input convention, and screen y
            // becomes the tank's z.
            tank_con.move_dir       = new Vector3(-move_dir.x, 0, -move_dir.y);
            tank_con.aim_dir        = new Vector3(-aim_dir.x, -aim_dir.y, 0);
            tank_con.move           = move;
            tank_con.aim            = aim;
            tank_con.back           = back;
        
	    }	
    }

    public virtual void LateUpdate()
    {
        if(player && tank_con)
        {
            
            RaycastHit hit;
            
            // Pitch is zeroed first so that pulling back along forward stays horizontal; the
            // camera sits dis behind the target and 1 + final_height above it.
            Vector3 angles = transform.localEulerAngles;
            angles.x = 0;
            transform.localEulerAngles = angles;
            transform.position = player.transform.position + new Vector3(0, 1+final_height, 0);
            transform.position = transform.position - transform.forward * dis;

            // A downward ray of up to 100 units gives ground_dis, or 0 on a miss. in_fix maps it
            // into -1..0, so 0.4 gives -0.6 and anything of 1 or more gives 0.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100))
            ground_dis = hit.distance;
            else
            ground_dis = 0;

            in_fix = Mathf.Clamp(ground_dis-1, -1, 0);
            

            if(aim)
            {
                // Horizontal aim orbits the camera around the target, and vertical aim raises or
                // lowers final_height, each scaled by rot_speed and frame time.
                aim_dir.y = aim_dir.y * player_data.invert_y;
                transform.RotateAround(player.transform.position, Vector3.up, -2.3f * Time.deltaTime * aim_dir.x * rot_speed);
                final_height += aim_dir.y * Time.deltaTime * 0.3f * rot_speed;
            }
            // Height outside -7..11 eases back instead of stopping; for example, 13 at a frame
            // time of 0.02 becomes 12.8.
            final_height = Mathf.Lerp(final_height, Mathf.Clamp(final_height, -7, 11), Time.deltaTime * 5);

            transform.LookAt(player.transform.position + new Vector3(0, height, 0));
             
        }
    }
}
