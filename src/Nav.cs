/*
 * Static navigation between scenes and popups. It records the current scene and the caller's
 * `navSource`. `ShowPopup` locks popups and `HidePopup` unlocks them, so while locked, further
 * `ShowPopup` calls return null unless `forceOpen` is set. `GoLevel` and `HidePopups` act only
 * after `State.isReadyPromise` resolves.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Nav
{

	private static bool popupsLocked;

	public static string currentScene = "Splash";
	public static string navSource = "Splash";

	public static void GoLogin(string navSource)
	{
		Nav.navSource = navSource;
		SceneManager.LoadScene("Login");
	}

	public static void LockPopups()
	{
		popupsLocked = true;
	}

	public static void UnlockPopups()
	{
		popupsLocked = false;
	}

	public static void GoMap(string navSource)
	{
		Nav.navSource = navSource;
		// Avoids reloading the Map scene when it is already current.
		if ( currentScene != "Map" )
		{
			currentScene = "Map";
			SceneManager.LoadScene("Map");
		}
	}

	public static void GoLevel(string navSource)
	{
		Nav.navSource = navSource;

		State.isReadyPromise.Done( (res) => {
			try
			{
				// The level controller is reset before the Level scene loads.
				LevelController.Reset();
				currentScene = "Level";
				SceneManager.LoadScene("Level");
			}
			catch ( Exception )
			{

			}
		} );
	}


	public static Popup ShowPopup(Popups popup)
	{
		return ShowPopup( popup, true );
	}

	public static Popup ShowPopup(Popups popup, bool closeOthers)
	{
		return ShowPopup( popup, closeOthers, false );
	}

	public static Popup ShowPopup(Popups popup, bool closeOthers, bool forceOpen)
	{
		if (!popupsLocked || forceOpen)
		{
			// The lock is set before the call, so it stays set even if showing the popup throws.
			LockPopups();
			try
			{
				return PopupController.i.ShowPopup(popup, closeOthers);
			}
			catch ( Exception e )
			{
				Debug.LogError(e);
			}
		}
		return null;
	}



	public static void HidePopups()
	{
		State.isReadyPromise.Done( (res) => {
			try
			{
				PopupController.i.HideAll();
			}
			catch ( Exception )
			{

			}
		} );
	}

	public static Popup HidePopup(Popups popup)
	{
		UnlockPopups();
		try
		{
			return PopupController.i.HidePopup(popup);
		}
		catch ( Exception )
		{

		}
		return null;
	}

}
