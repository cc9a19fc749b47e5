/*
 * Runs the opponent-selection menu. On enable it reloads saved data, finds its labels by object
 * name, and shows the opponent for the saved map. The arrows step cIndex between 1 and 3, slide
 * three frames 330 units apart and update the opponent's name and text; a switching flag drops
 * calls until the slide ends. Continue fades a panel to black, picks the level, saves the map as 4
 * minus cIndex, and loads the scene when a second fade finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelMenu : MonoBehaviour
{
    private GameObject listItemg;

    private Text lb_title;
    private Text lbPage;
    private Text lbTotalScore;
    private Text lbTotalCoin;
    private Text lbCharactorName;
    private Text lbCharactorDetail;
    private Text btnContinue;
    private Text btnStart;
    private Text btnBack;
    public GameObject levelframe0;
    public GameObject levelframe1;
    public GameObject levelframe2;
    /// <summary>
    /// The selected opponent, from 1 to 3; the saved map is 4 minus this, so 3 is map 1 and 1 is
    /// map 3.
    /// </summary>
    private int cIndex = 0;
    public GameObject btnLeft;
    public GameObject btnRight;

    /// <summary>
    /// True while the frames slide; switchPage ignores calls until the slide's OnComplete clears
    /// it.
    /// </summary>
    private bool switching = false;

    public  GameObject mask;
    public GameObject PanelFade;

    private string lang = string.Empty;

    void Start()
    {
    }

    void OnEnable()
    {
        // resetData runs before the view is built, so the saved values are fresh when the labels
        // are filled.
        GameData.getInstance().resetData();
        GameManager.getInstance().showBanner();

        for (int i = 0; i < 3; i++)
        {
        }

        initView();

    }


	void Update () 
    {
	
	}

    void initView()
    {
        GameManager.getInstance().setBannerVisible(true);
        GameManager.getInstance().initLocalize();
        // Set before initIndex below, because setCharactorText picks its strings by lang.
        lang = "en";

        // GameObject.Find only returns active objects, so these named labels must be active in the
        // scene.
        lb_title = GameObject.Find("lb_title").GetComponent<Text>();
        lbTotalScore = GameObject.Find("lbTotalScore").GetComponent<Text>();
        lbTotalCoin = GameObject.Find("lbTotalCoin").GetComponent<Text>();
        btnStart = GameObject.Find("btnStart").GetComponentInChildren<Text>();
        btnBack = GameObject.Find("btnBack").GetComponentInChildren<Text>();
        lbCharactorName = GameObject.Find("lbCharactorName").GetComponent<Text>();
        lbCharactorDetail = GameObject.Find("lbCharactorDetail").GetComponent<Text>();

        initIndex();
        setCharactorText();

        if (lang == "TIP_CN")
        {
            lb_title.text = "请选择一个对手";
            btnStart.text = "开始游戏";
            btnBack.text = "返回首页";

        }
        else
        {
            lb_title.text = "Choose An Opponent";
            btnStart.text = "START";
            btnBack.text = "RETURN";
        }

        lbTotalScore.text = "Best Score:" + GameData.getInstance().bestScore;
        // Coins are read from PlayerPrefs as a string, shown as "0" when none are saved.
        lbTotalCoin.text = PlayerPrefs.GetString("coin", "0");

        GameManager.getInstance().playMusic("bgmusic", false);
    }

    public void OnSelectedIndexChanged(object sender, int value)
    {
    }

    void initIndex()
    {
        GameData.mapType = PlayerPrefs.GetInt("mapType",2);
        // mapType 2 gives cIndex 2, 1 gives 3 and 3 gives 1.
        cIndex = 4 - GameData.mapType;
        switchPage();
    }

    /// <summary>
    /// Steps toward cIndex 3 and stops there; switchPage still runs at the end, so the arrows are
    /// refreshed.
    /// </summary>
    public void OnLeftPage()
    {
        if (cIndex <= 2)
        {
            cIndex++;
        }
        switchPage();

    }

    /// <summary>
    /// Steps toward cIndex 1, the lowest value, and stops there.
    /// </summary>
    public void OnRightPage()
    {
        if (cIndex > 1)
        {
            cIndex--;
        }
        switchPage();
    }

    private void switchPage()
    {
        if (!switching)
        {
            setCharactorText();
            // Frame number 3 minus cIndex lands at x 0: cIndex 3 puts the frames at 0, 330 and
            // 660, and cIndex 1 puts them at -660, -330 and 0.
            levelframe0.transform.DOLocalMoveX((cIndex - 3) * 330, 0.3f);
            levelframe1.transform.DOLocalMoveX((cIndex - 3) * 330 + 330, 0.3f);
            // Only this last tween clears the lock; all three tweens share 0.3 s, so they finish
            // together.
            levelframe2.transform.DOLocalMoveX((cIndex - 3) * 330 + 660, 0.3f).OnComplete(() =>
            {
                switching = false;//锁定切换时间
            });

            // Hides the arrow that would pass an end: left at cIndex 3, right at cIndex 1.
            btnLeft.SetActive(cIndex < 3);
            btnRight.SetActive(cIndex > 1);
            // Set after the tweens start; they complete on a later frame, so the OnComplete above
            // cannot clear the flag first.
            switching = true;
        }
    }

    private void setCharactorText()
    {
        // Cases 3, 2 and 1 match the three frames; a language other than the two handled leaves
        // the previous text in place.
        switch (cIndex)
        {
            case 3:
            {
                if (lang == "TIP_CN")
                {
                    lbCharactorName.text = "黄漠虎";
                    lbCharactorDetail.text = "沙暴！嗷嗷！不吃素,嗷嗷！\n";
                }
                else if (lang == "en")
                {
                    lbCharactorName.text = "Sand Tiger";
                    lbCharactorDetail.text = "Sandstorm! Ow! \n No vegetarian, Ow!\n";
                }
            }
                break;

            case 2:
            {
                if (lang == "TIP_CN")
                {
                    lbCharactorName.text = "无尾猴";
                    lbCharactorDetail.text = "什么？农庄里木有香蕉。不开森！不开森！\n";
                }
                else if (lang == "en")
                {
                    lbCharactorName.text = "Tailless Monkey";
                    lbCharactorDetail.text = "What?No banana in farm?\nUnhappy! Unhappy!\n";
                }
            }
                break;
            case 1:
            {
                if (lang == "TIP_CN")
                {
                    lbCharactorName.text = "雪企鹅";
                    lbCharactorDetail.text = "南极的企鹅可是被人类抓光的。\n所以现在我来这里你们没意见吧。";
                }
                else if (lang == "en")
                {
                    lbCharactorName.text = "Snow Penguin";
                    lbCharactorDetail.text = "There used to be penguins in \nthe Antarctic.Humans caught \nall of them.";
                }
            }
                break;
        }
    }


    public void continueLevel()
    {
        PanelFade.SetActive(true);
        PanelFade.GetComponent<Image>().DOFade(1, 0.7f).OnComplete(() =>
        {
            int cl = GameData.getInstance().levelPassed;
            // Clamps to the last level: with 20 levels, levelPassed 25 gives cLevel 19, while 5
            // stays 5.
            if (cl < GameData.totalLevel)
            {
                GameData.getInstance().cLevel = cl;
            }
            else
            {
                GameData.getInstance().cLevel = GameData.totalLevel-1;
            }
           

            GameManager.getInstance().playSfx("click");
            fadeIn("level1");
			// Runs right after fadeIn starts its tween, so the map is saved before the scene loads
			// at the end of that fade.
			GameData.mapType = 4 - cIndex;
			PlayerPrefs.SetInt ("mapType",GameData.mapType);
        });
    }

    public void backMain()
    {
        GameManager.getInstance().playSfx("click");
    }

    public void loadGameScene()
    {
        // cLevel counts from zero and scene names start at level1, so cLevel 0 loads level1.
        Application.LoadLevel("level" + (GameData.getInstance().cLevel + 1));
    }

    public void loadMainScene()
    {
        fadeIn("MainMenu");
    }

    public void fadeIn(string levelname)
    {
        // Activated first so the panel is seen fading; the scene loads only once its alpha reaches
        // 1 after 0.7 s.
        PanelFade.SetActive(true);

        PanelFade.GetComponent<Image>().DOFade(1, 0.7f).OnComplete(() =>
        {
            loadnewlevel(levelname);
        });
    }

    private void loadnewlevel(string levelname)
    {
        Application.LoadLevel(levelname);
    }
}
