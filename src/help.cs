/*
 * Shows the help_all pages one per left click, with a click sound, and a click past the last page
 * sets loading.levelname to main and loads the loading scene.
 */
using System;
using UnityEngine;

[Serializable]
public class help : MonoBehaviour {
	public GameObject[] help_all;

	public int page;

	public AudioClip button_sound;

	public virtual void Start() {
		// Hides every page so that only index 0 is visible after this.
		deactive_all();
		page = 0;
		help_all[page].SetActive(true);
	}

	public virtual void Update() {
		if (Input.GetMouseButtonDown(0)) {
			AudioSource.PlayClipAtPoint(button_sound, new Vector3(0, 0, 0));
			page++;
			deactive_all();
			if (page < help_all.Length) {
				help_all[page].SetActive(true);
			} else {
				loading.levelname = "main";
				Application.LoadLevel("loading");
			}
		}
	}

	public virtual void deactive_all() {
		foreach (GameObject page_object in help_all) {
			page_object.SetActive(false);
		}
	}
}
