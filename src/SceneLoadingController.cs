using UnityEngine;

public class SceneLoadingController : MonoBehaviour {
    public GameObject loadingText;

    private void InitLocalization()
    {
    }

	/// <summary>
	/// The scene indices here are build-settings indices: MainMenu and LevelSelect both go to 1,
	/// GamePlay to 2.
	/// </summary>
	void Start () {
        InitLocalization();

        if (Helpers.CurrentScene == Scene.MainMenu)
        {
            Application.LoadLevel(Helpers.SCENE_MAIN_MENU);
        }
        if (Helpers.CurrentScene == Scene.LevelSelect)
        {
            Application.LoadLevel(Helpers.SCENE_LEVEL_SELECT);
        }
        if (Helpers.CurrentScene == Scene.GamePlay)
        {
	        Application.LoadLevel(Helpers.SCENE_GAMEPLAY);
        }
	}

    void Update()
    {
    }

}
