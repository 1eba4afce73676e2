/*
 * Manages a pause menu held in an additively loaded scene named Pause. The game opens with it
 * shown, Escape toggles it, and visibility is judged by whether that scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause : GameBehaviour
{
	void Awake ()
	{
		pause = this;
	}

	void Start ()
	{
		ShowPause ();
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
			TogglePause ();
	}

	public bool IsShowingPause ()
	{
		var pauseScene = SceneManager.GetSceneByName ("Pause");
		return pauseScene.IsValid () && pauseScene.isLoaded;
	}

	public void TogglePause ()
	{
		if (IsShowingPause ())
			HidePause ();
		else
			ShowPause ();
	}

	public void ShowPause ()
	{
		// The check prevents loading a second copy of the pause scene.
		if (!IsShowingPause ())
			SceneManager.LoadScene ("Pause", LoadSceneMode.Additive);
	}

	public void HidePause ()
	{
		// Unloading is asynchronous, so IsShowingPause can still return true until it completes.
		SceneManager.UnloadSceneAsync ("Pause");
	}
}
