/*
 * Splash scene that sets a 60 fps target, initialises localisation, analytics and ad caching, and
 * resets the review prompt for users who have not rated. After a fixed delay it moves on to the
 * main menu.
 */
using UnityEngine;

public class StartScene : MonoBehaviour {
	
    public GameObject fendaRoSplash;
    private float splashTimer = 0.0f;
    private float splashDelay = 3.0f;

    private void InitLocalization ()
    {
    }
	
    void Start () 
    {
		Application.targetFrameRate = 60;
		
		LangHelper.InitLocalizedLanguage();
        InitLocalization();
		
		// Flurry
		FlurryAndroid.onStartSession("FLURRY_API_KEY", true, false);
    	
		AdHelper.Initialize();
		AdHelper.CacheAdLevelSelectMenu();
		AdHelper.CacheChartboostGameWon();
		
		// reset ask for review if haven't rate is true (restart from the start app)
		if (!GlobalSettings.HasRatedApp()) 
		{
			EtceteraAndroid.resetAskForReview();
		}
    }

    /// <summary>
    /// Accumulates frame time; once more than splashDelay (3 s) has passed, it re-enables
    /// interstitial ads and loads the main menu.
    /// </summary>
    void Update () 
    {
        splashTimer += Time.deltaTime;
        if (splashTimer > splashDelay)
        {
            AdHelper.ReEnableIntersitialAds();
            Application.LoadLevel(Helpers.SCENE_MAIN_MENU);
        }
		
    }
}
