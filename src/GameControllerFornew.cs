/*
 * Runs the tutorial scene. It shows timed hint texts while scaling the hint panel in, and reloads
 * the scene once PlayerMotion reports a wall hit. When CoinMotion's count reaches the Coin-tagged
 * total from Start, it records the tutorial done under LocalSave.ifNew and loads Home. The static
 * flags and CoinCount are reset in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GameControllerFornew : MonoBehaviour {

    //用于控制拿完金币后翻面载入下一个场景
    public static bool gameOver;
    public static bool gamePass;
    public static int CoinCount;

    //新手提示板块与提示文字
    public Transform Tutorial;
    public Text TutorialText;
    private float timer;
    private int allCoin;
    private float TutorailSpeed = 8f;

    // Use this for initialization
    void Start () {
        gameOver = false;
        gamePass = false;
        CoinCount = 0;
        allCoin = GameObject.FindGameObjectsWithTag("Coin").Length;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!gameOver)
        {
            //如果吃完了所有金币
            if (CoinCount == allCoin)
            {
                // With no coins, 0 == 0 passes the tutorial on the first frame.
                gamePass = true;
            }

            //显示提示语句并且缓慢移动看见金币后的语句
            timer = timer + Time.deltaTime;
            // The timer starts at 0 and only grows, so this holds every frame; the text switches
            // at 4 s and again at 12 s.
            if (timer >= 0)
            {
                Tutorial.localScale = Vector3.Lerp(Tutorial.localScale, new Vector3(1, 1, 1), Time.deltaTime*TutorailSpeed);
                TutorialText.text = "点击左/右半屏幕控制方块";
                if (timer > 4)
                {
                    TutorialText.text = "左/右指的是方块前进方向的左右！注意不要碰到墙壁";
                    if (timer > 12)
                    {
                        TutorialText.text = "吃掉上面所有的金币，正式关卡里有记时，在记时内获取所有金币才获胜";
                    } 
                }
            }
        }
        //如果gameOver
        else
        {
            //重新加载场景
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        //游戏通关
        if (gamePass)
        {
            PlayerPrefs.SetInt(LocalSave.ifNew, 1);
            SceneManager.LoadScene("Home");
        }
    }
}
