/*
 * Runs a timed level. It counts the Coin-tagged objects at start and advances a timer while play
 * is on. A pass needs coinGet (set by CoinMotion on the last coin) while the timer is within
 * goalTime; game over comes from coins finished late or from PlayerMotion's wall hit. The static
 * flags and counters are shared with those scripts and reset in Start. At the end, the matching
 * panel fades in and its buttons appear at alpha 0.95, while failures and best times persist in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    //Coin数量以及时间的显示
    public Text coinText;
    public Text timeText;

    //五个失败后的panel与游戏通关后的panel
    public GameObject gameOverPanelText;
    public GameObject gameOverPanelRestart;
    public GameObject gameOverPanelBack;
    public GameObject gameOverReason;      //主要用于判断失败原因
    public GameObject gameOverTime;        //用于显示用时
    public GameObject GameOverPanel;


    public GameObject gamePassPanelText;
    public GameObject gamepassPanelTime;   //用于显示通关用时
    public GameObject gamepassPanelBestTime;//用于显示通关用时
    public GameObject gamePassPanelRestart;
    public GameObject gamePassPanelBack;
    public GameObject gamePassPanelNext;
    public GameObject GamePassPanel;



    public float goalTime;
    /// <summary>
    /// Makes the failure counters and ad check run once per game over, not on every frame the panel
    /// is fading.
    /// </summary>
    private int ADTime;

    /// <summary>
    /// An interstitial is tried on every 27th total failure, e.g. 27, 54, 81.
    /// </summary>
    private int deathTimeForAD = 27;
    //记时工具
    private float timer;
    /// <summary>
    /// Fade rate: each frame the panel colour closes deltaTime*5 of the remaining gap to white.
    /// </summary>
    private float panelLefpTime = 5f;
    //金币的显示，预制体中一开始有？，在场景中加载？

    private GameObject[] coins;
    public static int coinsMaxCount;
    public static int coinsCount;

    //主要用于游戏通关以及失败的判断
    public static bool gamePass;
    public static bool coinGet;
    public static bool gameOver;

    //获取当前游戏关卡名，用于判断
    private string levelName;

    // Use this for initialization
    void Start()
    {
        //初始化
        coins = GameObject.FindGameObjectsWithTag("Coin");
        // Counted once at start, so with no coins nothing sets coinGet and only a wall hit ends
        // the level.
        coinsMaxCount = coins.Length;
        coinsCount = 0;
        coinText.text = coinsCount + "/" + coinsMaxCount;

        coinGet = false;
        gamePass = false;
        gameOver = false;

        timer = 0f;
        ADTime = 0;

        levelName = SceneManager.GetActiveScene().name;
    }

    // Update is called once per frame
    void Update()
    {
        //如果时间记时中没有超出目标时间且吃掉了所有金币，游戏通关
        if (coinGet && timer <= goalTime)
        {
            // Once either flag is set the timer stops advancing, so the pass/timeout split is
            // decided on the first frame after coinGet.
            gamePass = true;
        }

        /*如果吃完了全部金币，时间超出目标时间，游戏结束
         *时间一定也会超出，吃掉金币时判断会有一个时间差，没关系，只执行这一次判断而已；
         */
        if (coinGet && timer > goalTime)
        {
            gameOver = true;
        }


        if (gamePass || gameOver)
        {
            //用于保留小数点后一位（GameOver才有）
            double showTimer = System.Math.Round(timer, 1);


            //游戏结束执行语句


            if (gameOver)
            {
                //广告1，死亡次数计算，放到gameOver函数中，防止玩家不继续下一关造成次数不统计的问题
                int DeathTime;
                string levelDeathTime;
                int levelDeathTimeInt;
                if (ADTime == 0)
                {
                    //全部关卡的死亡时间
                    DeathTime = PlayerPrefs.GetInt(LocalSave.deathTime);
                    ++DeathTime;
                    print(DeathTime);
                    PlayerPrefs.SetInt(LocalSave.deathTime, DeathTime);

                    //该关卡死亡次数
                    levelDeathTime = levelName + "DeathTime";
                    levelDeathTimeInt = PlayerPrefs.GetInt(levelDeathTime);
                    ++levelDeathTimeInt;
                    PlayerPrefs.SetInt(levelDeathTime, levelDeathTimeInt);

                    // Example: total 54 gives 54 % 27 == 0, so an ad shows if ready; 55 skips. A
                    // multiple with no ready ad is not retried because ADTime blocks this block.
                    if (DeathTime % deathTimeForAD == 0 && Advertisement.IsReady())
                    {
                        Advertisement.Show();
                    }
                    ++ADTime;
                }


                //gameOver面板出现
                GameOverPanel.SetActive(true);
                // From alpha 0 at 60 fps the factor is about 0.083, so alpha passes 0.95 after
                // roughly 35 frames.
                GameOverPanel.GetComponent<Image>().color = Color.Lerp(GameOverPanel.GetComponent<Image>().color, Color.white,
                    Time.deltaTime * panelLefpTime);
                //在gameOver面板颜色渐深时，其他按钮也出现
                if (GameOverPanel.GetComponent<Image>().color.a >= 0.95)
                {
                    //显示用时的内容
                    gameOverTime.SetActive(true);
                    gameOverTime.GetComponent<Text>().text = showTimer.ToString() + "秒";

                    //按钮出现
                    gameOverPanelText.SetActive(true);
                    gameOverPanelRestart.SetActive(true);
                    gameOverPanelBack.SetActive(true);

                    //死亡原因出现
                    gameOverReason.SetActive(true);

                    //判断死亡原因
                    if (coinGet && timer > goalTime)
                    {
                        gameOverReason.GetComponent<Text>().text = "超时";
                    }
                    else
                    {
                        gameOverReason.GetComponent<Text>().text = "毁坏";
                    }

                }
            }

            //游戏通过执行语句
            else if (gamePass)
            {
                //通过面板出现
                GamePassPanel.SetActive(true);
                GamePassPanel.GetComponent<Image>().color = Color.Lerp(GamePassPanel.GetComponent<Image>().color, Color.white,
                    Time.deltaTime * panelLefpTime);
                //通过面板颜色变深时，其他按钮颜色出现
                if (GamePassPanel.GetComponent<Image>().color.a >= 0.95)
                {
                    gamePassPanelText.SetActive(true);
                    gamePassPanelRestart.SetActive(true);
                    gamePassPanelBack.SetActive(true);
                    gamePassPanelNext.SetActive(true);
                    gamepassPanelTime.SetActive(true);

                    gamepassPanelTime.GetComponent<Text>().text = showTimer.ToString() + "秒";
                    gamepassPanelBestTime.SetActive(true);
                    //记录玩家是否通过该关卡
                    PlayerPrefs.SetInt(levelName, 1);

                    //计算玩家通关该关卡最佳时间并保存,剩下来的部分到LevelCotrol脚本去处理
                    string levelBestTime = levelName + "BestTime";

                    // An unset key returns String.Empty, which the next branch treats as a first
                    // clear.
                    string playerBestTime = PlayerPrefs.GetString(levelBestTime);

                    if (playerBestTime == String.Empty)                                 //首次通关
                    {
                        PlayerPrefs.SetString(levelBestTime, showTimer.ToString());
                    }

                    else if (showTimer < double.Parse(playerBestTime))                  //比最佳时间短
                    {
                        PlayerPrefs.SetString(levelBestTime, showTimer.ToString());
                        gamepassPanelBestTime.GetComponent<Text>().text = "最佳:" + showTimer.ToString() + "秒";
                    }
                    else                                                                //较长时间通关，显示最佳时间而不是此次用时
                    {
                        gamepassPanelBestTime.GetComponent<Text>().text = "最佳:" + playerBestTime + "秒";
                    }

                }

            }
        }

        //游戏进行时执行语句
        else
        {
            //必须加上这句，游戏才能从0开始计时
            timer = timer + Time.deltaTime;

            //显示时间文本控制，用Math来保留小数点后1位
            timeText.text = System.Math.Round(timer, 1).ToString();
            //显示金币获得数量
            coinText.text = coinsCount + "/" + coinsMaxCount;

        }


    }
}
