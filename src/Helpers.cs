/*
 * Static helpers for scene navigation, hiding and showing objects by moving them far along x,
 * mouse-raycast button tests, playing sounds only when sound is on, placing transforms at screen
 * corners and classifying the aspect ratio. NavigateTo keeps the current scene in SCENE_CURRENT,
 * which CurrentScene exposes. Moves between the main menu and level select only slide the camera;
 * every other move goes through the loading scene.
 */
using System;
using UnityEngine;

public class Helpers
{
	public const int SCENE_START = 0;
	public const int SCENE_MAIN_MENU = 1;
	public const int SCENE_LEVEL_SELECT = 1;
	public const int SCENE_GAMEPLAY = 2;
	public const int SCENE_LOADING = 3;

	public static Scene SCENE_CURRENT;
	
	public enum GUICorner
	{
		CORNER_TOP_LEFT 		= 0,
		CORNER_TOP_RIGHT		= 1,
		CORNER_BOTTOM_LEFT		= 2,
		CORNER_BOTTOM_RIGHT		= 3
	};

	public enum ScreenAspectRatio
	{
		ASPECT_2_3_i4 = 0,
		ASPECT_3_4_iPad = 1,
		ASPECT_9_16_i5 = 2
	};

    /// <summary>
    /// Camera x positions for the main menu and level select, which NavigateTo switches between by
    /// sliding the camera instead of loading a scene.
    /// </summary>
    public const float CAMPOSX_MAIN_MENU = -75f;
    public const float CAMPOSX_LEVEL_SELECT = 20.107f;

	public static void NavigateTo(Scene scene)
	{
	    // A move between the main menu and level select, in either direction, only shifts the main
	    // camera on x and returns early, with no scene load and no ad re-enable.
	    if (SCENE_CURRENT == Scene.MainMenu && scene == Scene.LevelSelect)
	    {
	        SCENE_CURRENT = scene;
	        Vector3 camPos = Camera.main.transform.position;
	        camPos.x = CAMPOSX_LEVEL_SELECT;
	        Camera.main.transform.position = camPos;
	        return;
	    }
        else if (SCENE_CURRENT == Scene.LevelSelect && scene == Scene.MainMenu)
        {
            SCENE_CURRENT = scene;
            Vector3 camPos = Camera.main.transform.position;
            camPos.x = CAMPOSX_MAIN_MENU;
            Camera.main.transform.position = camPos;
            return;
        }

        // Every other move records the target first and then loads the loading scene by index, so
        // the target is already set when that scene starts.
        SCENE_CURRENT = scene;
        AdHelper.ReEnableIntersitialAds();
        Application.LoadLevel(SCENE_LOADING);
	}
	
	public static Scene CurrentScene
	{
		get
		{
			return SCENE_CURRENT;
		}
	}
	 
	/// <summary>
	/// Hides an item by shifting its x by 999999; the -200 threshold makes a second call do
	/// nothing. For example, x 5 goes to -999994 and stays there. Any item already left of -200
	/// counts as hidden.
	/// </summary>
	public static void HideItem(Transform theItem)
	{
		Vector3 theItemPosition = theItem.position;
		if (theItemPosition.x > -200)
		{
			theItem.position = new Vector3((theItem.position.x - 999999), theItem.position.y, theItem.position.z);
		}
	}
	
	/// <summary>
	/// Reverses HideItem: -999994 returns to 5; items right of -200 are left alone.
	/// </summary>
	public static void ShowItem(Transform theItem)
	{
		Vector3 theItemPosition = theItem.position;
		if (theItemPosition.x < -200)
		{
			theItem.position = new Vector3((theItem.position.x + 999999), theItem.position.y, theItem.position.z);
		}
	}

	/// <summary>
	/// Only the nearest collider under the mouse counts, so another collider in front of the button
	/// makes this return false.
	/// </summary>
	public static bool CheckButtonHit(Transform buttonCheck)
	{
		Vector2 mousePos = Input.mousePosition;
		RaycastHit hit;
		
		if (UnityEngine.Physics.Raycast(Camera.main.ScreenPointToRay(mousePos), out hit))
		{
			if (hit.transform.Equals(buttonCheck))
			{
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// Same raycast test, but the hit object's name must also match buttonName, ignoring case.
    /// </summary>
    public static bool CheckButtonHitWithName(Transform buttonCheck, string buttonName)
    {
        Vector2 mousePos = Input.mousePosition;
        RaycastHit hit;

        if (UnityEngine.Physics.Raycast(Camera.main.ScreenPointToRay(mousePos), out hit))
        {
			if (hit.transform.Equals(buttonCheck) && string.Equals(hit.transform.gameObject.name, buttonName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

	public static void PlaySound(AudioSource audioSource)
	{
        if (GlobalSettings.SOUND_ON)
        {
		    audioSource.Play();
        }
	}
	
	public static bool HasInternetConnection()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// An empty string returns true and a null string throws. Char.IsNumber also accepts other
	/// Unicode numeric characters, while signs and decimal points return false.
	/// </summary>
	public static bool IsNumeric(string theNumberAsString)
    {
        bool _isNumeric = true;
        foreach (char c in theNumberAsString)
        {
            if (!Char.IsNumber(c))
            {
                _isNumeric = false;
                break;
            }
        }
        return _isNumeric;
    }

	public static void SetTransformRelativeToCorner(GUICorner theCorner, float xPaddingScreenPixels, float yPaddingScreenPixels, Transform theTransform, Camera theCamera)
	{
		SetTransformRelativeToCorner(theCorner, xPaddingScreenPixels, yPaddingScreenPixels, theTransform, theCamera, 0);
	}

	/// <summary>
	/// Places the transform at the chosen screen corner on the near clip plane, moves it inward by
	/// the paddings and right by positionXOffSet, and keeps its own z.
	/// </summary>
	public static void SetTransformRelativeToCorner(GUICorner theCorner, float xPaddingScreenPixels, float yPaddingScreenPixels, Transform theTransform, Camera theCamera, float positionXOffSet)
    {
        Vector3 cornerPosition = new Vector3(0, 0, 0);
        float originalPositionZ = theTransform.position.z;
        if (theCorner == GUICorner.CORNER_TOP_LEFT)
        {
            cornerPosition = theCamera.ScreenToWorldPoint(new Vector3(0, theCamera.pixelHeight, theCamera.nearClipPlane)); //top-left
			cornerPosition = new Vector3(cornerPosition.x + positionXOffSet + xPaddingScreenPixels, cornerPosition.y - yPaddingScreenPixels, cornerPosition.z);
        }
        else if (theCorner == GUICorner.CORNER_TOP_RIGHT)
        {
            cornerPosition = theCamera.ScreenToWorldPoint(new Vector3(theCamera.pixelWidth, theCamera.pixelHeight, theCamera.nearClipPlane));
            cornerPosition = new Vector3(cornerPosition.x + positionXOffSet - xPaddingScreenPixels, cornerPosition.y - yPaddingScreenPixels, cornerPosition.z);
        }
        else if (theCorner == GUICorner.CORNER_BOTTOM_LEFT)
        {
            cornerPosition = theCamera.ViewportToWorldPoint(new Vector3(0, 0, theCamera.nearClipPlane));
			cornerPosition = new Vector3(cornerPosition.x + positionXOffSet + xPaddingScreenPixels, cornerPosition.y + yPaddingScreenPixels, cornerPosition.z);
        }
        else if (theCorner == GUICorner.CORNER_BOTTOM_RIGHT)
        {
            cornerPosition = theCamera.ScreenToWorldPoint(new Vector3(theCamera.pixelWidth, 0, theCamera.nearClipPlane));
            cornerPosition = new Vector3(cornerPosition.x + positionXOffSet - xPaddingScreenPixels, cornerPosition.y + yPaddingScreenPixels, cornerPosition.z);
        }

        theTransform.position = new Vector3(cornerPosition.x, cornerPosition.y, originalPositionZ);
    }
	
	/// <summary>
	/// Compares the short side to the long side, so orientation does not matter: 640x1136 gives
	/// about 0.563 (9:16), 640x960 about 0.667 (2:3), and 768x1024 gives 0.75 (3:4).
	/// </summary>
	public static ScreenAspectRatio GetAspectRatio()
	{
		float screenX = Screen.width;
		float screenY = Screen.height;
		
		if (Screen.width > Screen.height) //always use the smallest value
		{
			screenX = Screen.height;
			screenY = Screen.width;
		}
		
		float screenFloat = screenX / screenY;
		
		if (screenFloat < 0.57f)
		{
			return ScreenAspectRatio.ASPECT_9_16_i5;
		}
		else if (screenFloat < 0.67)
		{
			return ScreenAspectRatio.ASPECT_2_3_i4;
		}	
		return ScreenAspectRatio.ASPECT_3_4_iPad;
	}
	
	public static bool IsIpad()
	{
		return false; // returning false as our assets cannot scale up to iPad's size (width 1536 x height 2048)
	}
}
