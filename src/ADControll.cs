/*
 * Controls a rewarded-video offer. It picks the ad game ID for Android or iPhone and initializes
 * ads. Then each frame it hides, shows or collapses its own GameObject, depending on whether the
 * "rewardedVideo" placement is ready and how often the current level was failed. The failure count
 * is read from the scene-name-plus-"DeathTime" PlayerPrefs key, the key GameController increments
 * on each game over. ShowAD plays the placement, and only a finished video marks the level passed
 * and loads Home.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
public class ADControll : MonoBehaviour {

    public string GameId;
    // Use this for initialization

    private string levelName;
    private string levelDeathTime;
    public string IosId = "YOUR_IOS_GAME_ID";
    public string AndroidId = "YOUR_ANDROID_GAME_ID";

	void Start () {
        if (Application.platform == RuntimePlatform.Android)
        {
            GameId = AndroidId;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GameId = IosId;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            print("这是windows");
        }
        else
        {
            print(RuntimePlatform.WindowsEditor);
        }

        print(GameId);

        Advertisement.Initialize(GameId);
        levelName = SceneManager.GetActiveScene().name;
        // Example: scene "Level3" gives the key "Level3DeathTime", which must match the key
        // GameController writes on game over.
        levelDeathTime = levelName + "DeathTime";
	}
	
	// Update is called once per frame
	void Update () {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Fewer than 7 recorded failures deactivates the object. An unset key reads as 0, so a
            // fresh level takes this branch. Once inactive, Update no longer runs, so the object
            // stays hidden for the rest of the scene.
            if(PlayerPrefs.GetInt(levelDeathTime) < 7)
            {
                print(gameObject);
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            print(gameObject);
            // Zero scale hides the object but keeps it active, so Update keeps polling and
            // restores scale 1 once an ad becomes ready.
            gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        }

	}

    public void ShowNormalAD()
    {
        Advertisement.Show();
    }

    public void ShowAD()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // HandleShowResult receives the outcome when the video ends.
            var options = new ShowOptions { resultCallback = HandleShowResult };

            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                //如果看完广告，将该关卡记为已通过
                // Writes the same pass flag GameController sets on a real clear, keyed by the
                // scene name.
                PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
                SceneManager.LoadScene("Home");
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
