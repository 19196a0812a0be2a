/*
 * Once Main runs, copies player_data.music into the audio volume every second.
 */
using UnityEngine;

[System.Serializable]
public class audio_manager : MonoBehaviour {
	public void  change_sound (){
		if(audio) audio.volume=player_data.music;
	}

	public void Main (){ InvokeRepeating("change_sound",0,1);
	}
}
