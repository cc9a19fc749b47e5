/*
 * Holds the player's progress as one shared object and mirrors each counter into PlayerPrefs.
 * getInstance creates the object on first use. resetData then loads the saved counters, tip state
 * and map choice into its fields. Each add method bumps a field and writes it straight back under
 * the same key. Long counters are stored as strings, since PlayerPrefs has no 64-bit type.
 * clearGame wipes the saved keys but leaves the fields as they are until resetData runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
    public int nLink;
    public int levelPassed;

    public int cLevel;
    public long cScore;//当前关卡得分
    public long cCoin;//当前关卡获得的金币
    public long bestScore;//最高得分
    public int isSoundOn;
    public int isSfxOn;

    public static string lastWindow = String.Empty;

    public static bool isTrial;
    public static bool isInGame;

    public static int back2main;

    public long gameScore;
    public long gameStep;
    public long itemUsed;

    /// <summary>
    /// Per-type counters for addJewNo, each saved under the key "nj" plus its type number; 200 to
    /// 202 stand apart from the 1 to 10 run.
    /// </summary>
    public long nj1;
    public long nj2;
    public long nj3;
    public long nj4;
    public long nj5;
    public long nj6;
    public long nj7;
    public long nj8;
    public long nj9;
    public long nj10;
    public long nj200;
    public long nj201;
    public long nj202;

    public MainScript main;
    public GameObject maing;
    public int nAllFit;
    public int nBomb;
    public int nShove;

    public GameObject[] njlist;

    public static bool isAds = true;
    public static bool isTutorial;
    public static GameData instance;

    public bool isWin;
    public bool isFail;

    public int isLock = 0;
    public int tipRemain = 1;
    public int controlType = 1;//0:滑动 1:点击
    public string cBuyItem = String.Empty;
    public bool cLvShowedTip=false;
    /// <summary>
    /// Highest type from 4 up to 12 passed to addJewNo; it is loaded with 4 as the default and only
    /// ever rises.
    /// </summary>
    public int bestJew = 4;
    public static int totalLevel = 20;
    /// <summary>
    /// Static so the menu and the game share one map choice; it is saved under "mapType" with 2 as
    /// the default.
    /// </summary>
    public static int mapType = 2;
      public bool canMove = true;
      public string tickStartTime = "0";
    /// <summary>
    /// 260 is only the starting capacity; the list begins empty.
    /// </summary>
    public List<int> lvStar = new List<int>(260);

    public GameData()
    {

    }

    void Start()
    {

	}

	void Update()
    {
        
    }

    /// <summary>
    /// Creates the single instance on the first call; every later call returns that same object.
    /// </summary>
    public static GameData getInstance()
    {
        if (instance == null)
        {
            instance = new GameData();
        }

        return instance;
    }

    public void resetData()
    {
        isLock = 0;
        isWin = false;
        isFail = false;

        // The tip start time is read from the key "tipStart", which differs from the field's name.
        tipRemain = PlayerPrefs.GetInt("tipRemain", 1);
        tickStartTime = PlayerPrefs.GetString("tipStart", "0");

        cBuyItem = String.Empty;
        cLvShowedTip = false;
        bestJew = PlayerPrefs.GetInt("bestjew", 4);
        mapType = PlayerPrefs.GetInt("mapType", 2);
        bestScore = long.Parse(PlayerPrefs.GetString("bestScore", "0"));

        // A missing key gives "0"; a stored value that is not a whole number makes long.Parse
        // throw.
        nj1 = long.Parse(PlayerPrefs.GetString("nj1", "0"));
        nj2 = long.Parse(PlayerPrefs.GetString("nj2", "0"));
        nj3 = long.Parse(PlayerPrefs.GetString("nj3", "0"));
        nj4 = long.Parse(PlayerPrefs.GetString("nj4", "0"));
        nj5 = long.Parse(PlayerPrefs.GetString("nj5", "0"));
        nj6 = long.Parse(PlayerPrefs.GetString("nj6", "0"));
        nj7 = long.Parse(PlayerPrefs.GetString("nj7", "0"));
        nj8 = long.Parse(PlayerPrefs.GetString("nj8", "0"));
        nj9 = long.Parse(PlayerPrefs.GetString("nj9", "0"));
        nj10 = long.Parse(PlayerPrefs.GetString("nj10", "0"));
        nj200 = long.Parse(PlayerPrefs.GetString("nj200", "0"));
        nj201 = long.Parse(PlayerPrefs.GetString("nj201", "0"));
        nj202 = long.Parse(PlayerPrefs.GetString("nj202", "0"));

        gameStep = long.Parse(PlayerPrefs.GetString("gameStep", "0"));
        itemUsed = long.Parse(PlayerPrefs.GetString("itemUsed", "0"));
    }

    /// <summary>
    /// Skips counting entirely while a tutorial runs, so tutorial moves never reach the saved
    /// totals.
    /// </summary>
    public void addJewNo(int type)
    {
        if (isTutorial)
            return;
        switch (type)
        {
            case 1:
                nj1++;
                // The key is built from type, so it matches the key resetData reads for that
                // counter.
                PlayerPrefs.SetString("nj" + type, nj1.ToString());
                break;
            case 2:
                nj2++;
                PlayerPrefs.SetString("nj" + type, nj2.ToString());
                break;
            case 3:
                nj3++;
                PlayerPrefs.SetString("nj" + type, nj3.ToString());
                break;
            case 4:
                nj4++;
                PlayerPrefs.SetString("nj" + type, nj4.ToString());
                break;
            case 5:
                nj5++;
                PlayerPrefs.SetString("nj" + type, nj5.ToString());
                break;
            case 6:
                nj6++;
                PlayerPrefs.SetString("nj" + type, nj6.ToString());
                break;
            case 7:
                nj7++;
                PlayerPrefs.SetString("nj" + type, nj7.ToString());
                break;
            case 8:
                nj8++;
                PlayerPrefs.SetString("nj" + type, nj8.ToString());
                break;
            case 9:
                nj9++;
                PlayerPrefs.SetString("nj" + type, nj9.ToString());
                break;
            case 10:
                nj10++;
                PlayerPrefs.SetString("nj" + type, nj10.ToString());
                break;
            case 200:
                nj200++;
                PlayerPrefs.SetString("nj" + type, nj200.ToString());
                break;
            case 201:
                nj201++;
                PlayerPrefs.SetString("nj" + type, nj201.ToString());
                break;
            case 202:
                nj202++;
                PlayerPrefs.SetString("nj" + type, nj202.ToString());
                break;
            // Unknown types change no counter but still reach the bestJew check below.
            default:
                break;
        }

        // Example: with bestJew 4, type 6 saves 6; type 3 or 200 leaves it unchanged; type 11
        // raises it even though no counter exists for 11.
        if (type >= bestJew && type <= 12)
        {
            bestJew = type;
            PlayerPrefs.SetInt("bestjew", bestJew);
        }
    }

    /// <summary>
    /// Adds num to a kill count saved per monster type and per map; for example, key
    /// monsterkilled_1001_2 holding "5" becomes "8" with num 3. Only type 1001 writes, while 1002
    /// and other types leave the count unchanged.
    /// </summary>
    public void addKill(int type, int num)
    {
        long nKilled = long.Parse(PlayerPrefs.GetString("monsterkilled_" + type + "_"+mapType, "0"));
        switch (type)
        {
            case 1001:
                PlayerPrefs.SetString("monsterkilled_" + type + "_"+mapType, (nKilled + num).ToString());
                break;

            case 1002:
                break;
        }
    }

    /// <summary>
    /// Steps and item uses are stored on every call; PlayerPrefs puts them on disk later or on
    /// Save.
    /// </summary>
    public void addStep()
    {
        gameStep++;
        PlayerPrefs.SetString("gameStep", gameStep.ToString());
    }

    public void addItemUse()
    {
        itemUsed++;
        PlayerPrefs.SetString("itemUsed", itemUsed.ToString());
    }

    /// <summary>
    /// Counters 1 to TouchGame.maxN are set to "0" while the other keys are deleted, so later reads
    /// fall back to their defaults.
    /// </summary>
    public void clearGame()
    {
        for (int i = 1; i <= TouchGame.maxN; i++)
        {
            PlayerPrefs.SetString("nj" + i, "0");
        }
        PlayerPrefs.DeleteKey("nj200");
        PlayerPrefs.DeleteKey("nj201");
        PlayerPrefs.DeleteKey("nj202");
        PlayerPrefs.DeleteKey("gameStep");
        PlayerPrefs.DeleteKey("itemUsed");
        PlayerPrefs.DeleteKey("score");

        PlayerPrefs.DeleteKey("jewMap");
        PlayerPrefs.DeleteKey("energy");
        Debug.Log("clearing...");


        PlayerPrefs.DeleteKey("cpreview");
        PlayerPrefs.DeleteKey("cjew");
        PlayerPrefs.DeleteKey("ready1");
        PlayerPrefs.DeleteKey("ready2");

        // Flushes the changes to disk now rather than when the app quits.
        PlayerPrefs.Save();
    }
}
