/*
 * Plays the host's part that Unity plays for the game, and no more: it builds the scenes and the
 * prefabs the code looks up (blank placeholders), runs the frames, turns typed commands into clicks
 * and prints what the screen would show. Commands, one a line on standard input:
 *   tap C R        a click on board cell column C, row R
 *   click NAME     a click on the collider NAME (ready0, ready1, ready2, allfit, bomb, shove)
 *   press NAME     a UI button (btnLeft, btnRight, btnStart, btnBack, btnBuy, btnClose, btnMenu)
 *   level NAME     a level icon under madLevelRoot, such as "Level (3)"
 *   wait SECONDS
 * Each command is followed by two seconds of frames, then the screen. --testmode turns TouchGame.testmode on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game by hand-built scenes: register fills Engine with scene builders and placeholder
/// assets, each builder refills buttons for its own scene, and command turns a typed line into a
/// click or a button call, runs frames and returns the screen text.
/// </summary>
public class Host
{
	/// <summary>
	/// Read once from the arguments in Main; buildBoard copies it into each new TouchGame, so a
	/// later change only reaches boards built afterwards.
	/// </summary>
	public static bool testmode;
	/// <summary>
	/// Maps a button object's name to the action its scene wires; buildMenu and buildBoard clear it
	/// first, so only the loaded scene's buttons are here.
	/// </summary>
	private static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();
	/// <summary>
	/// Keeps register to one run, so a second start call does not build a second set of placeholder
	/// assets.
	/// </summary>
	private static bool registered;

	public static void Main(string[] args)
	{
		testmode = Array.IndexOf(args, "--testmode") >= 0;
		Console.Write(start());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Blank lines run no frames and print nothing.
			if (line.Trim() != string.Empty)
				Console.Write(command(line.Trim()));
		}
		// Unity saves PlayerPrefs when the game quits.
		PlayerPrefs.Save();
	}

	public static string start()
	{
		register();
		// Two seconds at Engine.deltaTime of 0.02 is about 100 frames, enough for the menu's
		// scripts to wake and start before the first screen is printed.
		Engine.loadScene("MainMenu");
		Engine.run(2);
		return screen();
	}

	public static string command(string line)
	{
		string[] words = line.Split(' ');
		// Everything after the first word, so names with spaces such as "Level (3)" arrive whole;
		// tap reads its numbers from words instead, so "tap 2  3" with two spaces gives an empty
		// third word and the usage text.
		string arg = line.Substring(words[0].Length).Trim();
		string said = string.Empty;
		try
		{
			switch (words[0])
			{
				case "tap":
					said = tap(int.Parse(words[1]), int.Parse(words[2]));
					break;
				case "click":
					said = click(arg);
					break;
				case "press":
					said = press(arg);
					break;
				case "level":
					said = level(arg);
					break;
				case "wait":
					// Invariant culture reads "0.5" the same on any locale; wait runs only its own
					// seconds, with no extra two, and prints no message.
					Engine.run(float.Parse(arg, CultureInfo.InvariantCulture));
					return screen();
				default:
					return "commands: tap C R, click NAME, press NAME, level NAME, wait SECONDS\n";
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// A missing tap number (IndexOutOfRangeException) or a word that is not a number
			// (FormatException) gives the usage text without running any frames.
			return "commands: tap C R, click NAME, press NAME, level NAME, wait SECONDS\n";
		}
		// Frames run even after a message such as "no board here", so the game keeps moving on a
		// command that found nothing.
		Engine.run(2);
		return said + screen();
	}

	private static string tap(int col, int row)
	{
		GameObject grid = GameObject.Find("gridbg");
		// Only board scenes have gridbg; the menu has nothing to tap.
		if (grid == null)
			return "no board here\n";
		// Centre of cell (col, row): x = 0.64 col - 1.6 and y = 2.24 - 0.64 row above gridbg, so
		// tap 2 3 aims at x -0.32, 0.32 above gridbg; col and row are not range-checked, and tap 9
		// 0 aims at x 4.16, beyond the board.
		Vector3 world = new Vector3(0.64f * col - 1.6f, 2.24f - 0.64f * row + grid.transform.position.y, 0);
		Input.click(Camera.main.WorldToScreenPoint(world));
		return string.Empty;
	}

	private static string click(string name)
	{
		// objects(false) lists only active objects, newest first, so of two active namesakes the
		// newer one with a BoxCollider2D is clicked; the buy panel's item icons share names with
		// the item colliders but have no collider and are passed over.
		foreach (GameObject g in Engine.objects(false))
		{
			if (g.name == name && g.GetComponent<BoxCollider2D>() != null)
			{
				Input.click(Camera.main.WorldToScreenPoint(g.transform.position));
				return string.Empty;
			}
		}
		return "nothing to click called " + name + "\n";
	}

	// Calls what the scene wires to the button, if it is on screen.
	public static string press(string name)
	{
		Action onClick;
		// A name must be wired in buttons and also be returned by GameObject.Find at that moment;
		// either miss gives the message.
		if (GameObject.Find(name) == null || !buttons.TryGetValue(name, out onClick))
			return "no button " + name + " on screen\n";
		onClick();
		return string.Empty;
	}

	// A level icon's click: the name goes to LevelGame, and as the fade ends, fadeOver and loadGameScene.
	private static string level(string name)
	{
		GameObject root = GameObject.Find("madLevelRoot");
		// The icon must be a direct child of madLevelRoot, named as buildMenu makes them, "Level
		// (1)" up to the last level.
		if (root == null || root.transform.Find(name) == null)
			return "no level icon " + name + "\n";
		// The LevelGame sits on madLevelRoot's parent, the levelGame object built with it;
		// menuPanel is taken to exist whenever madLevelRoot does, since buildMenu makes both.
		LevelGame levelGame = root.transform.parent.GetComponent<LevelGame>();
		LevelMenu menu = GameObject.Find("menuPanel").GetComponent<LevelMenu>();
		levelGame.cLvName = name;
		menu.PanelFade.SetActive(true);
		// The 0.7-second fade ends within the two seconds of frames that command runs next, so its
		// callback fires before the screen is printed; cLvName is set beforehand so it is in place
		// when fadeOver runs.
		menu.PanelFade.GetComponent<Image>().DOFade(1, 0.7f).OnComplete(() =>
		{
			levelGame.fadeOver();
			menu.loadGameScene();
		});
		return string.Empty;
	}

	private static void register()
	{
		if (registered)
			return;
		registered = true;
		// Each level number from 1 to GameData.totalLevel gets the same board builder under
		// "level" plus the number.
		Engine.addScene("MainMenu", buildMenu);
		for (int i = 1; i <= GameData.totalLevel; i++)
			Engine.addScene("level" + i, buildBoard);
		// Registered under "sound/" plus the name, the path GameManager loads from; the clip's
		// name is what AudioSource prints when it plays.
		foreach (string sound in new string[] { "bgmusic", "click", "select", "getcoin", "explosion", "push", "level1", "level3", "level4", "gameover" })
		{
			AudioClip clip = new AudioClip();
			clip.name = sound;
			Engine.addAsset("sound/" + sound, clip);
		}
		int[] pieces = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 101, 102, 103, 200, 201, 202, 1001 };
		int[] grounds = { 1, 2, 3, 5, 6, 7, 10, 11, 13, 14, 16, 111, 112 };
		for (int map = 1; map <= 3; map++)
		{
			foreach (int type in pieces)
			{
				// Placeholder prefabs named "j", type, "_" and map set, such as "j101_2"; addAsset
				// takes each out of the scene roots, so only copies made by the game show on the
				// board.
				GameObject piece = new GameObject("j" + type + "_" + map);
				piece.AddComponent<SpriteRenderer>();
				piece.AddComponent<Piece>().type = type;
				// Only 1001 in the list reaches 1000, so it alone gets MonsterAction instead of
				// Jew.
				if (type >= 1000)
					piece.AddComponent<MonsterAction>();
				else
					piece.AddComponent<Jew>();
				if (type == 202)
					piece.AddComponent<Animator>();
				Engine.addAsset(piece.name, piece);
			}
			foreach (int type in grounds)
				Engine.addAsset("g" + type + "_" + map, new GameObject("g" + type + "_" + map));
			Engine.addAsset("g10bg_" + map, new GameObject("g10bg_" + map));
		}
	}

	/// <summary>
	/// The parent is set before the position, so x and y are local to it; with no parent the object
	/// is a scene root.
	/// </summary>
	private static GameObject make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	private static Text label(string name, GameObject parent)
	{
		return make(name, parent).AddComponent<Text>();
	}

	private static void collider(GameObject g)
	{
		// A 0.8 square, wider than a 0.64 cell, centred on the position where click aims.
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
	}

	private static void buildMenu()
	{
		// Clears the previous scene's buttons, so a board's btnBuy cannot be pressed from the
		// menu.
		buttons.Clear();
		make("MainScript").AddComponent<MainScript>();
		GameObject canvas = make("Canvas");
		foreach (string name in new string[] { "lb_title", "lbCharactorName", "lbCharactorDetail", "lbTotalScore", "lbTotalCoin" })
			label(name, canvas);
		label("startLabel", make("btnStart", canvas));
		label("backLabel", make("btnBack", canvas));
		GameObject panel = make("menuPanel", canvas);
		LevelMenu menu = panel.AddComponent<LevelMenu>();
		// Frames lie 330 apart on local x; screen prints their x so paging with btnLeft and
		// btnRight can be followed.
		menu.levelframe0 = make("levelframe0", panel, 0);
		menu.levelframe1 = make("levelframe1", panel, 330);
		menu.levelframe2 = make("levelframe2", panel, 660);
		menu.btnLeft = make("btnLeft", canvas);
		menu.btnRight = make("btnRight", canvas);
		menu.mask = make("mask", canvas);
		menu.PanelFade = make("PanelFade", canvas);
		// PanelFade starts hidden and fully transparent; level turns it on and fades its alpha to
		// 1.
		menu.PanelFade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		menu.PanelFade.SetActive(false);
		GameObject levels = make("levelGame");
		LevelGame levelGame = levels.AddComponent<LevelGame>();
		levelGame.madLevelRoot = make("madLevelRoot", levels);
		for (int i = 1; i <= GameData.totalLevel; i++)
			make("Level (" + i + ")", levelGame.madLevelRoot);
		buttons["btnLeft"] = menu.OnLeftPage;
		buttons["btnRight"] = menu.OnRightPage;
		buttons["btnStart"] = menu.continueLevel;
		buttons["btnBack"] = () =>
		{
			menu.backMain();
			menu.loadMainScene();
		};
	}

	// The board's cells are 0.64 wide: x from -1.92 to 1.92 and y from -1.28 to 2.56 around gridbg, as
	// TouchGame places them. The camera shows 4.8 x 8 units.
	private static void buildBoard()
	{
		buttons.Clear();
		GameObject cam = make("Main Camera");
		// Tagged so Camera.main returns it for tap and click; the menu has neither a gridbg nor
		// colliders, so tap and click stop there before needing a camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 4;
		foreach (string name in new string[] { "engerybarC", "grideage", "jcontainer", "combineanim", "combineanim2", "explodeanim", "detailContainer", "fx_light" })
			make(name);
		// selected and hand start at x -1000, off screen; screen reports the finger only once
		// hand's x comes within (-2, 2).
		make("selected", null, -1000);
		make("hand", null, -1000);
		// gameover starts at y 100; screen lists it once its y falls below 4, the top of the
		// 8-unit view of a camera left at the origin.
		make("gameover", null, 0, 100);
		make("moneyC", null, 1.8f, 3.6f);
		GameObject canvas = make("Canvas");
		label("scoreLabel", make("scoreTxt", canvas));
		label("scoreTitleLabel", make("scoreTxtTitle", canvas));
		label("coinLabel", make("money", canvas));
		for (int i = 0; i < 3; i++)
			label("lbcScore" + i, canvas);
		string[] slots = { "ready0", "ready1", "ready2", "preview" };
		// Slots sit at y 3.2 and x -1.6 + 1.05 i: ready0 at -1.6, ready1 -0.55, ready2 0.5,
		// preview 1.55; pieceAt finds pieces by these positions.
		for (int i = 0; i < 4; i++)
			collider(make(slots[i], null, -1.6f + i * 1.05f, 3.2f));
		GameObject items = make("itemSection", null, 0, -3);
		string[] itemNames = { "allfit", "bomb", "shove" };
		for (int i = 0; i < 3; i++)
		{
			// Items at local x -1.2, 0 and 1.2 under itemSection at y -3, so allfit sits at (-1.2,
			// -3).
			GameObject item = make(itemNames[i], items, -1.2f + i * 1.2f);
			collider(item);
			// redplus1 to redplus3 start under allfit, bomb and shove in that order; screen
			// reports each one's current parent.
			make("redplus" + (i + 1), item);
		}

		GameObject buyPanel = make("buyItemPanel", canvas);
		PanelBuyItem panelBuyItem = buyPanel.AddComponent<PanelBuyItem>();
		GameObject icons = make("buyItemContainer", buyPanel);
		foreach (string name in itemNames)
			make(name, icons).AddComponent<Image>();
		panelBuyItem.lbInfo = label("lbInfo", buyPanel);
		make("btnBuy", buyPanel);
		make("btnClose", buyPanel);

		GameObject scoreBoard = make("panelScoreBoard", canvas);
		PanelScoreBoard panelScoreBoard = scoreBoard.AddComponent<PanelScoreBoard>();
		panelScoreBoard.lbScore = label("lbScore", scoreBoard);
		panelScoreBoard.lbBestScore = label("lbBestScore", scoreBoard);
		make("btnMenu", scoreBoard);
		// Hidden until the game turns it on.
		scoreBoard.SetActive(false);

		GameObject help = make("spHelp", canvas);
		Text tutorContext = label("tutorContext", help);
		help.SetActive(false);

		GameObject grid = make("gridbg");
		BoxCollider2D board = grid.AddComponent<BoxCollider2D>();
		board.size = new Vector2(3.84f, 3.84f);
		board.offset = new Vector2(0, 0.64f);
		TouchGame touchGame = grid.AddComponent<TouchGame>();
		// Set before the first frame, the earliest point at which this TouchGame's Awake and Start
		// can run, since Engine wakes nothing while a scene is loading.
		touchGame.testmode = testmode;
		touchGame.buyItemPanel = buyPanel;
		touchGame.panelScoreBoard = scoreBoard;
		touchGame.spHelp = help;
		touchGame.tutorContext = tutorContext;
		buttons["btnBuy"] = panelBuyItem.buyItem;
		buttons["btnClose"] = panelBuyItem.closePanel;
		buttons["btnMenu"] = panelScoreBoard.backToMenu;
	}

	// The type of the piece standing at the slot, or "-".
	private static string pieceAt(string slot)
	{
		// The slot is taken to exist, as it does in board scenes, the only place screen calls
		// this.
		Vector3 at = GameObject.Find(slot).transform.position;
		foreach (GameObject g in Engine.objects(false))
		{
			// Vector3 == accepts positions within 1e-5, so float error in a moved piece does not
			// stop a match; in newest-first order the newest matching piece wins, and placeholder
			// prefabs are never listed since addAsset took them out of the scene.
			if (g.GetComponent<Piece>() != null && g.transform.position == at)
				return g.GetComponent<Piece>().type.ToString();
		}
		return "-";
	}

	private static string screen()
	{
		StringBuilder s = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		GameObject grid = GameObject.Find("gridbg");
		if (grid != null)
		{
			// mapData is indexed [col][row]; the loops print it row by row, so each printed line
			// is one board row, every value padded to 5 characters, and a 6 by 6 map is assumed.
			List<List<int>> map = grid.GetComponent<TouchGame>().mapData;
			for (int row = 0; row < 6; row++)
			{
				for (int col = 0; col < 6; col++)
					s.Append(map[col][row].ToString().PadLeft(5));
				s.Append('\n');
			}
			s.Append("hand " + pieceAt("ready0") + "  preview " + pieceAt("preview") + "  ready1 " + pieceAt("ready1") + "  ready2 " + pieceAt("ready2") + "\n");
			Vector3 finger = GameObject.Find("hand").transform.position;
			if (finger.x > -2 && finger.x < 2)
				s.Append("finger at " + Mathf.FloorToInt((finger.x + 1.92f) / 0.64f) + " " + Mathf.FloorToInt((2.56f + grid.transform.position.y - finger.y) / 0.64f) + "\n");
			s.Append("red plus on:");
			for (int i = 1; i <= 3; i++)
				s.Append(GameObject.Find("redplus" + i) != null ? " " + GameObject.Find("redplus" + i).transform.parent.name : string.Empty);
			s.Append("\n");
			if (GameObject.Find("gameover").transform.position.y < 4)
				s.Append("shown: gameover\n");
		}
		foreach (string name in new string[] { "buyItemPanel", "panelScoreBoard" })
		{
			if (GameObject.Find(name) != null)
				s.Append("panel: " + name + "\n");
		}
		GameObject menuPanel = GameObject.Find("menuPanel");
		if (menuPanel != null)
		{
			LevelMenu menu = menuPanel.GetComponent<LevelMenu>();
			// Only arrows that are active are listed.
			s.Append("arrows:" + (menu.btnLeft.activeSelf ? " btnLeft" : string.Empty) + (menu.btnRight.activeSelf ? " btnRight" : string.Empty) + "\n");
			s.Append("frames: " + menu.levelframe0.transform.localPosition.x + " " + menu.levelframe1.transform.localPosition.x + " " + menu.levelframe2.transform.localPosition.x + "\n");
		}
		List<GameObject> shown = Engine.objects(false);
		// objects gives newest first; reversing prints the labels closer to the order they were
		// built.
		shown.Reverse();
		foreach (GameObject g in shown)
		{
			if (g.GetComponent<Text>() != null)
				s.Append(g.name + ": " + g.GetComponent<Text>().text.Replace("\n", " / ") + "\n");
		}
		return s.ToString();
	}
}

/// <summary>
/// Stands for a prefab's art: the piece type it would show.
/// </summary>
public class Piece : MonoBehaviour
{
	/// <summary>
	/// The number set in register from its pieces list, which pieceAt prints.
	/// </summary>
	public int type;
}
