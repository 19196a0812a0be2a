/*
 * Captures a player name through a hidden GUI text field and the touch keyboard, and mirrors it
 * into a TextMesh every frame. Clicking kj starts typing, and clicking elsewhere ends it. Clicking
 * the OK button saves the name to player_data and loads the "check" scene.
 */
using UnityEngine;

[System.Serializable]
public partial class name_bar : MonoBehaviour
{
	public GameObject kj;
	public GameObject button_ok;
	
	public TextMesh nametextmesh;
	
	public bool select;
	
	public string player_name;
	
	public TouchScreenKeyboard keyboard;
	
	public virtual void Start()
	{
		button_ok.SetActive(false);
		player_name = "";
		nametextmesh.text = player_name;
	}
	
	public virtual void OnGUI()
	{
    GUI.SetNextControlName("player_name");
		// The zero-size rect keeps the field hidden, and it caps the name at 12 characters.
		player_name = GUI.TextField(new Rect(-10,10,0,0), player_name, 12);
		
		if(select)
		{
			GUI.FocusControl("player_name");
			if(keyboard.done)
			{
				player_name = keyboard.text;
				type_finish();
			}
		}
	}
	
	public virtual void Update()
	{
		nametextmesh.text = player_name;
		
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit, 100)) 
			{
				if(hit.collider.gameObject == kj)
				{
					select = true;
					// "|" is a cursor placeholder, and type_finish treats it as empty.
					player_name = "|";
					button_ok.SetActive(false);
					keyboard = TouchScreenKeyboard.Open(player_name, TouchScreenKeyboardType.Default);
				}
				else if(hit.collider.gameObject == button_ok)
				{
					player_data.player_name = player_name;
					select = false;
					Application.LoadLevel("check");
				}
				// Any hit other than kj, including the OK button, or a miss ends typing.
				if(hit.collider.gameObject != kj)
				{
					type_finish();
				}
			}
			else
			{
				type_finish();
			}
		}
	}
	
	public virtual void type_finish()
	{
		select = false;
		// An empty or placeholder name hides OK. Otherwise check_enter decides whether the name is
		// stored and OK is shown.
		if((player_name == "|")||(player_name == ""))
		{
			player_name = "";
			button_ok.SetActive(false);
		}
		else
		{
			if(check_enter())
			{
				player_data.player_name = player_name;
				button_ok.SetActive(true);
			}
			else button_ok.SetActive(false);
			
			print(PlayerPrefs.GetString("player_name"));
		}
	}
}
