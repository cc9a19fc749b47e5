/*
 * Runs a 6x6 merge board. A tap on an empty cell previews the current piece there, and a second
 * tap on the same cell places it. Orthogonally connected groups of three or more equal codes merge
 * into the next code and can chain upward. mapData holds every cell's code and drives merging,
 * edge drawing and saving, while scene pieces are found again by their "jew_x_y" names, so the two
 * must change together. The current piece, two reserve slots and a preview piece are fed by
 * getRnd, enclosed monsters become code 200, and item codes 101 to 103 are used or bought from the
 * item bar. Each handled grid tap rebuilds the board edges and writes board and queue to
 * PlayerPrefs, except during the tutorial.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class TouchGame : MonoBehaviour {
	/// <summary>
	/// Tap counter for the test coroutine: even values choose a new random screen position, odd
	/// values repeat the previous one.
	/// </summary>
	int n;
	/// <summary>
	/// While true, Start's test coroutine keeps feeding taps, and waitlastjewadded resets the data
	/// and reloads the scene after game over.
	/// </summary>
	public bool testmode = true;
	private Vector3 lastTestPos = Vector3.zero;
	/// <summary>
	/// Highest regular piece code. checkCombine chains regular merges up to it, and combineJews
	/// compares the result against it to pick a sound.
	/// </summary>
	public static int maxN = 10;
	private int glinktime;
	/// <summary>
	/// Piece object floating on the board while a placement, or a held 102/103 item, waits for the
	/// confirming tap; null when nothing is pending.
	/// </summary>
	GameObject cJew;
	/// <summary>
	/// "x_y" key of the cell where cJew is previewed; a second tap producing the same key commits
	/// the placement.
	/// </summary>
	string cBlock = string.Empty;
	string lang = string.Empty;
	float gridwidth,gridheight;
	int isCrazy;
	/// <summary>
	/// Tutorial step from 1 to 9. In On_TouchStart each step accepts only one cell, and
	/// setTutorText uses it to pick the text.
	/// </summary>
	int tutorStep = 1;
	GameObject container,itemSection,allmatch,bg,groundbg,grideage,selected,combineAnim,combineAnim2,explodeAnim;
	GameObject readyJew0,readyJew1,readyJew2,previewJew,ready0,ready1,ready2,preview;
	GameObject readySection;
	GameObject lbcScoreg0,lbcScoreg1,lbcScoreg2;
	Text lbcScore0,lbcScore1,lbcScore2 ;
	GameObject redplus1,redplus2,redplus3;
	GameObject buyItemContainer,moneyC,finger;
	public Text tutorContext;
	/// <summary>
	/// Vertical world offset of the board, copied from the gridbg object's y before any cell
	/// position is computed.
	/// </summary>
	float  cameraOffstY;
	public GameObject buyItemPanel;
	GameObject energybarC,detailC,scoreTxtTitle,scoreTxt;
	Text lb_scoreTxt,lb_coin ;
	public GameObject panelScoreBoard;
	public GameObject spHelp;
	GameObject splashfx;
	private PanelBuyItem panelBuyItemS;


	/// <summary>
	/// Codes of the current piece in slot ready0, the preview piece, and the two reserve slots; 0
	/// marks an empty reserve.
	/// </summary>
	int cJewNo,cPreviewNo,ready1No,ready2No;
	/// <summary>
	/// Cells already expanded by check4 during the current search, keyed "x_y"; a value of 1 means
	/// done.
	/// </summary>
	Dictionary<string,int> checkedDict;
	/// <summary>
	/// Cell codes indexed [horizontal][vertical]: 0 empty, 1 to maxN regular pieces, 101 to 103
	/// items, 200 to 202 the pieces left by killed monsters, 1000 and above monsters.
	/// </summary>
	public List<List<int>> mapData = new List<List<int>>();
	/// <summary>
	/// Pieces collected by checkCombine for the next merge; combineJews empties it.
	/// </summary>
	List<GameObject> combineObjects;
	/// <summary>
	/// Code that the merge last found by checkCombine will produce.
	/// </summary>
	int cCombineResult;
	/// <summary>
	/// Score summed over every level of one checkCombine chain.
	/// </summary>
	int combineScore;
	/// <summary>
	/// Per-code count of collected pieces; 2000 slots cover every code below 2000, monster codes
	/// such as 1001 included.
	/// </summary>
	int[] cCombinedJews;
	/// <summary>
	/// FIFO queue of [x, y] cells that matched the searched code and still need check4 to expand
	/// them.
	/// </summary>
	List<int[]> wait4check;

	// Use this for initialization
	void Start () {	
		// initData has to run first, because initView builds scene objects from mapData and from
		// the saved queue codes.
		initData();
		initView();

		StartCoroutine("test");

	}

	/// <summary>
	/// Sends a fake tap every 0.01 s while testmode is set. Odd taps repeat the last position, so
	/// each random cell is tapped twice: the first tap previews and the second commits. pickObject
	/// is this GameObject, so On_TouchStart handles these taps only if this object is named gridbg.
	/// </summary>
	IEnumerator test(){
		while (testmode) {
			yield return new WaitForSeconds (0.01f);
			Gesture newGesture = new Gesture ();
			newGesture.pickObject = gameObject;		
			int tposx = UnityEngine.Random.Range (0, 500);
			int tposy = UnityEngine.Random.Range (100, 800);
			if (n % 2 == 0) {
				newGesture.position = new Vector2 (tposx, tposy);
			} else {
				newGesture.position = lastTestPos;
			}
			On_TouchStart (newGesture);
			lastTestPos = newGesture.position;
			n++;
		}
	}

	#region 更新！
	/// <summary>
	/// A left click is converted to a world point and resolved to the 2D collider under it. The
	/// collider's name picks the handler, and clicks on nothing or on other names are ignored.
	/// </summary>
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Vector2 _touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint (_touchPos);
			if (col) {
				switch (col.name) {
				case "gridbg":
					Gesture newGesture = new Gesture ();
					newGesture.pickObject = col.gameObject;
					newGesture.position = Input.mousePosition;
					On_TouchStart (newGesture);
					break;
				case "ready0":
					touchReady (0);
					break;
				case "ready1":
					touchReady (1);
					break;
				case "ready2":
					touchReady (2);
					break;
				case "bomb":
					touchItems ("bomb");
					break;
				case "shove":
					touchItems ("shove");
					break;
				case "allfit":
					touchItems ("allfit");
					break;
				}
			}
		}
	}
	#endregion

	void FixedUpdate ()
	{

	}

	#region 点击
	/// <summary>
	/// Grid tap handler. An empty cell takes the preview-then-commit path. An occupied cell either
	/// opens a 202 chest, is targeted by a held bomb (102) or shove (103), or cancels a pending
	/// preview. Won or failed games and any nonzero lock ignore taps.
	/// </summary>
	public void On_TouchStart ( Gesture gesture ){
		if(GameData.getInstance().isWin || GameData.getInstance().isFail)return;
		if (gesture.pickObject != null && gesture.pickObject.name == "gridbg") {
			
			// Opening the buy panel sets the lock to 1, so grid taps are blocked while it is open.
			if(GameData.getInstance().isLock != 0) return;

			// Offset from a cell's corner to its centre. With 0.64 cells both values are 0.32,
			// half a cell.
			float cox = (gridwidth-0.64f)/2+0.32f;
			float coy = (gridheight-0.64f)/2+0.32f;

			Vector3 tclickPos = Camera.main.ScreenToWorldPoint(gesture.position);
			cameraOffstY = bg.transform.position.y;

			// With 0.64 cells, tcol = floor(x/0.64)+3. For example, x = -1.6 gives floor(-2.5)+3 =
			// 0. trow counts downward from the top row: y = 2.24 plus the board offset gives
			// (2.24-1.92)/0.64 = 0.5, floor 0, so row 0.
			int tcol = Mathf.FloorToInt((tclickPos.x-gridwidth*3)/gridwidth)+6;
			int trow = -1*Mathf.FloorToInt((tclickPos.y-gridheight*3-cameraOffstY)/gridheight);
			// Taps outside the 6x6 board are dropped before any state changes.
			if(tcol<0 || tcol> 5 || trow<0 || trow>5) {
				
				return;
			}

			// During the tutorial only the cell expected by the current step is accepted; any
			// other tap returns without changing anything. Steps come in preview and confirm pairs
			// on the same cell, and steps 2, 4 and 8 move the pointing finger on to the next
			// target.
			if(GameData.isTutorial){
				switch(tutorStep){
				case 1:
					if(tcol == 1 && trow == 5){
						tutorStep++;
					}else{
						return;
					}
					break;
				case 2:
					if(tcol == 1 && trow == 5){
						tutorStep++;
						finger.transform.position = setPos(finger,2,5,true);
					}else{
						return;
					}
					break;

				case 3:
					if(tcol == 2 && trow == 5){
						tutorStep++;
					}else{
						return;
					}
					break;
				case 4:
					if(tcol == 2 && trow == 5){
						tutorStep++;
						finger.transform.position = setPos(finger,5,0,true);
					}else{
						return;
					}
					break;
				case 5:
					if(tcol == 5 && trow == 0){
						tutorStep++;
					}else{
						return;
					}
					break;
				case 6:
					if(tcol == 5 && trow == 0){
						tutorStep++;
					}else{
						return;
					}
					break;
				case 7:
					if(tcol == 5 && trow == 0){
						tutorStep++;
					}else{
						return;
					}
					break;
				case 8:
					if(tcol == 5 && trow == 0){
						tutorStep++;
						// Column 115 is far past the last column 5, which puts the finger outside
						// the board.
						finger.transform.position = setPos(finger,115,0,true);
					}else{
						return;
					}
					break;
				case 9:
					// Step 9 accepts any cell, ends the tutorial and reloads the scene, so the
					// next start loads the saved or an empty board instead of the tutorial layout.
					tutorStep++;
					GameData.isTutorial = false;
					Application.LoadLevel(Application.loadedLevelName);
					return;
				default:
					return;
				}
				setTutorText();
			}


			// The cell already holds a piece, so this tap cannot place one.
			if(mapData[tcol][trow] != 0){
				// Tapping a 202 piece plays its open animation, removes it with its ground tile,
				// and adds 100 coins that are saved at once. Because the cell is now 0, the
				// branches below run against an empty cell code.
				if(mapData[tcol][trow] == 202){
					GameObject tcb = GameObject.Find("jew_" +tcol+"_" + trow);
					tcb.GetComponent<Animator>().SetTrigger("open");
					Destroy(tcb,0.2f);
					mapData[tcol][trow] = 0;
					removeCGrid(tcol,trow);
					refreshEage();
					showScore("+100",moneyC.transform.position,2);
					GameData.getInstance().cCoin += 100;
					PlayerPrefs.SetString("coin",GameData.getInstance().cCoin.ToString());
					lb_coin.text = GameData.getInstance().cCoin.ToString();
					GameManager.getInstance().playSfx("getcoin");
				}


				// A held bomb or shove is aimed at an occupied cell. The first tap shows the item
				// over that cell, and a second tap on the same cell uses it.
				if(cJewNo == 102 || cJewNo == 103){
					
					Vector3 tposx = new Vector3((tcol-6)*gridwidth+gridwidth*3,-gridheight*trow+gridheight*3+cameraOffstY,0);
					if(cJew == null){
						GameObject tobjx = Resources.Load("j" + cJewNo + "_"+ GameData.mapType) as GameObject;
						cJew = Instantiate(tobjx,tposx,Quaternion.identity) as GameObject;
						cJew.transform.parent = container.transform;
						cJew.GetComponent<Jew>().setZoom(true);
						selected.transform.position = tposx;
						selected.transform.Translate(cox,coy,0);
					}else{
						GameObject texploteJew = GameObject.Find("jew_"+tcol+"_"+trow);

						// The item is used only when the marker already sits on the tapped piece,
						// which happens when the same cell is tapped twice in a row; a different
						// cell just moves the marker.
						if(texploteJew.transform.position == selected.transform.position){
							GameObject texpanim = Instantiate(explodeAnim, texploteJew.transform.position, Quaternion.identity) as GameObject;
							texpanim.name = "texplode";
							Destroy(texpanim,1f);
							Destroy(cJew);
							GameData.getInstance().addStep();
							GameData.getInstance().addItemUse();
							removeCGrid(tcol,trow);
							bool _add200 = false;

							// The bomb destroys the target immediately and takes the next piece
							// from the queue. DestroyImmediate keeps the tag search below from
							// still counting the target.
							if(cJewNo == 102){
								Destroy(readyJew0);
								ClearCreateNew();
								DestroyImmediate(texploteJew);
								GameManager.getInstance().playSfx("explosion");
								_add200 = true;
							}else if(cJewNo == 103){
								Destroy(readyJew0);
								readyJew0 = texploteJew;
								readyJew0.transform.DOMove(ready0.transform.position,0.2f).SetLoops(1);
								readyJew0.tag = "Untagged";
								cJewNo = mapData[tcol][trow];
								GameManager.getInstance().playSfx("push");
							}

							GameObject[] _jews = GameObject.FindGameObjectsWithTag("jew");
							GameObject[] _monsters = GameObject.FindGameObjectsWithTag("monster");

							// If nothing tagged is left on the board, six new starting pieces are
							// scattered.
							if(_jews.Length + _monsters.Length == 0){
								createJews();
							}

							// A bomb on a monster counts a kill and leaves a 200 piece in its
							// cell. The 200 piece is checked at once with a minimum group of
							// three, and a merge is committed in place.
							if(_add200 && mapData[tcol][trow]>=1000){
								GameData.getInstance().addKill(mapData[tcol][trow],1);
								GameObject tj = Resources.Load("j" + 200 + "_"+ GameData.mapType) as GameObject;
								tj = Instantiate(tj,Vector3.zero,Quaternion.identity) as GameObject;
								tj.transform.position = setPos(tj,tcol,trow,true);
								createAnGrid(tcol,trow);
								mapData[tcol][trow] = 200;
								tj.tag ="jew";
								tj.name = "jew_"+tcol+"_"+trow;
								checkCombine(tcol,trow,200);
								GameData.getInstance().addJewNo(200);
								if(combineObjects.Count>=3){
									#region 合成
									combineJews(tj);
									GameObject trsx = Resources.Load("j" + cCombineResult + "_"+ GameData.mapType) as GameObject;
									trsx = Instantiate(trsx, tj.transform.position, Quaternion.identity) as GameObject;
									trsx.transform.parent = container.transform;
									trsx.tag = "jew";
									trsx.name = "jew_"+tcol+"_"+trow;
									mapData[tcol][trow] = cCombineResult;
									createAnGrid(tcol,trow);
									GameData.getInstance().addJewNo(cCombineResult);
									Vector3 _pos = new Vector3(trsx.transform.position.x /Camera.main.orthographicSize-0.1f,trsx.transform.position.y /Camera.main.orthographicSize,0);
									showScore(combineScore.ToString(),_pos,0);
									combineObjects.Clear();
									refreshEage();
								}
								checkMonster();
								#endregion
							}else{
								// Every other item use leaves the target cell empty.
								mapData[tcol][trow] = 0;
							}

							// The item is spent, so the held piece, the pending cell and the
							// marker are all cleared.
							cBlock = string.Empty;
							cJew = null;
							selected.transform.position = new Vector3(-1000,0,0);

						}else{
							selected.transform.position = tposx;
							selected.transform.Translate(cox,coy,0);
						}
					}
					if(cJew != null){
						cJew.transform.position = tposx;
						cJew.transform.Translate(cox,coy,0);
					}

				}else{
					// Tapping an occupied cell while holding an ordinary piece cancels any pending
					// preview.
					if(cJew != null){
						Jew jew = cJew.GetComponent<Jew>();
						if(jew){
							jew.setZoom(false);
						}
						DestroyObject(cJew);
						selected.transform.position = new Vector3(-1000,0,0);
						cJew = null;
						cBlock = string.Empty;
					}
					stopZooms();
				}

			}else{
				// World position of the cell's corner; the Translate calls below add the half-cell
				// offset.
				Vector3 tposx = new Vector3((tcol-6)*gridwidth+gridwidth*3,-gridheight*trow+gridheight*3+cameraOffstY,0);
				// An existing cJew is reused, so tapping a different empty cell moves the same
				// preview instead of creating a second one.
				if(cJew == null){
					GameObject tobjx = Resources.Load("j" + cJewNo + "_"+ GameData.mapType) as GameObject;
					cJew = Instantiate(tobjx,tposx,Quaternion.identity) as GameObject;
					cJew.transform.parent = container.transform;
				}
				cJew.name = "jew_"+tcol+"_"+trow;
				cJew.transform.position = tposx;
				cJew.transform.Translate(cox,coy,0);
				cJew.tag = "jew";
				// Monster codes are tagged "monster" so the tag searches in checkMonster and the
				// full-board test can find them.
				if(cJewNo >= 1000){
					cJew.tag = "monster";
				}

				stopZooms();

				// Second tap on the previewed cell: the placement is committed.
				if(cBlock == tcol+"_" +trow){	//需要整合

					// Bomb and shove cannot be dropped on an empty cell; confirming just cancels
					// the held item.
					if(cJewNo == 102|| cJewNo == 103){
						if(cJew != null){
							cJew.GetComponent<Jew>().setZoom(false);
							DestroyObject(cJew);
							selected.transform.position = new Vector3(-1000,0,0);
							cJew = null;
							cBlock = string.Empty;
						}
						stopZooms();
						return;
					}

					container.BroadcastMessage ("touched", SendMessageOptions.DontRequireReceiver);

					selected.transform.position = new Vector3(-1000,0,0);
					// Monsters get their board coordinates and a back reference in MonsterAction;
					// other pieces stop their zoom.
					if(cJewNo < 1000){
						cJew.GetComponent<Jew>().setZoom(false);
					}else{
						MonsterAction tma = cJew.GetComponentInChildren<MonsterAction>();
						tma.touchGame = this;
						tma.xx = tcol;
						tma.yy = trow;
					}

					GameManager.getInstance().playSfx("select");

					// Merges the group that checkCombine collected on the previewing tap and
					// returns its size, or 0 if it was under three.
					int  _combines = combineJews();

					if(cJewNo <1000){
						createAnGrid(tcol,trow);
					}
					// On a merge the result piece appears in the placed cell, the score pops up,
					// and the cell takes the result code. combineJews has already removed the
					// collected pieces, the preview included.
					if(_combines>0){
						#region  有合成
						GameObject trsx = Resources.Load("j" + cCombineResult + "_"+ GameData.mapType) as GameObject;
						trsx = Instantiate(trsx, cJew.transform.position, Quaternion.identity) as GameObject;
						trsx.transform.parent = container.transform;
						Jew tjew = trsx.GetComponent<Jew>();
						tjew.delayShow();
						Vector3 _pos = new Vector3(trsx.transform.position.x, trsx.transform.position.y,0);
						showScore(combineScore.ToString(),_pos+new Vector3(0,0.1f,0),0);
						mapData[tcol][trow] = cCombineResult;
						GameData.getInstance().addJewNo(cCombineResult);
						trsx.name = "jew_"+tcol+"_"+trow;
						cCombineResult = 0;
						trsx.tag = "jew";
						#endregion
					}else{
						// An all-fit item that merged nothing is swapped for a plain code 1 piece,
						// so no item code stays on the board.
						if(cJewNo == 101){	//激活型道具单独处理
							GameObject tobjx = Resources.Load("j" + 1 + "_"+ GameData.mapType) as GameObject;
							GameObject _j1 = Instantiate(tobjx,cJew.transform.position,Quaternion.identity) as GameObject;
							cJewNo = 1;
							_j1.name = "jew_"+tcol+"_"+trow;
							_j1.tag = "jew";
							Destroy(cJew);
						}
						GameData.getInstance().addJewNo(cJewNo);
						GameData.getInstance().addStep();
						cJew = null;
						mapData[tcol][trow] = cJewNo;
					}

					// The placed piece has left the queue, so the next piece is pulled from the
					// preview. checkMonster then turns enclosed monsters into 200 pieces.
					Destroy(readyJew0);
					readyJew0 = null;

					ClearCreateNew();
					checkMonster();

					GameObject[] _jews = GameObject.FindGameObjectsWithTag("jew");
					GameObject[] _monsters = GameObject.FindGameObjectsWithTag("monster");

					// Merged pieces were untagged in combineJews, so this counts only live pieces.
					// A full 36-cell board after a tap that merged nothing ends the game.
					if(_jews.Length + _monsters.Length == 6*6 && _combines == 0){
						gameOver();
					}

				}else{
					// First tap on this cell: the marker moves here, the cell key is remembered,
					// and for non-monster pieces the merge preview is computed.
					selected.transform.position = tposx;
					selected.transform.Translate(cox,coy,0);
					cBlock = tcol+"_"+trow;
					if(cJewNo < 1000){
						cJew.GetComponent<Jew>().setZoom(true);
					}

					if(cJewNo < 1000|| cJewNo == 101){
						checkCombine(tcol,trow);
					}
				}
			}

			// Runs after every grid tap that got past the bounds and tutorial checks, so edges and
			// the saved board follow each change.
			refreshEage();
			saveAllJew();
		}
	}
	#endregion

	#region  点击预备技能
	/// <summary>
	/// Tapping slot 0 stashes the current piece into the first empty reserve, or does nothing when
	/// both are full. Tapping an empty reserve stashes the current piece there, and tapping a
	/// filled reserve swaps it with the current piece. Each stash or swap cancels any pending
	/// preview, and each stash also pulls the next piece from the queue.
	/// </summary>
	public void touchReady(int type){
		if(GameData.isTutorial)return;
		if(type == 0){
			if(readyJew1 == null || readyJew2 == null){

				if(readyJew1 == null){
					// The reserve gets a copy of the current piece that slides over and shrinks to
					// 0.8. The original is destroyed in ClearCreateNew.
					readyJew1 = Instantiate(readyJew0,ready0.transform.position,Quaternion.identity) as GameObject;
					readyJew1.transform.DOMove(ready1.transform.position,0.2f);
					readyJew1.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
					ready1No = cJewNo;
				}
				else if(readyJew2 == null){
					readyJew2 = Instantiate(readyJew0,ready0.transform.position,Quaternion.identity) as GameObject;
					readyJew2.transform.DOMove(ready2.transform.position,0.2f);
					readyJew2.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
					ready2No = cJewNo;
				}


				syncCJew();
				ClearCreateNew();
			}
		}else if(type == 1){
			if(readyJew1 == null){
				readyJew1 = Instantiate(readyJew0,ready0.transform.position,Quaternion.identity) as GameObject;
				readyJew1.transform.DOMove(ready1.transform.position,0.2f);
				readyJew1.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
				ready1No = cJewNo;
				syncCJew();
				ClearCreateNew();
			}else{
				// Swap: both objects tween across and change scale, then the object references and
				// codes trade places. The queue does not advance.
				readyJew1.transform.DOMove(ready0.transform.position,0.2f);
				readyJew1.transform.DOScale(new Vector3(1f,1f,1f),0.2f);
				readyJew0.transform.DOMove(ready1.transform.position,0.2f);
				readyJew0.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
				GameObject tobj = readyJew1;
				readyJew1 = readyJew0;
				readyJew0 = tobj;
				int tno = ready1No;
				ready1No = cJewNo;
				cJewNo = tno;
				syncCJew();
			}
		}else if(type == 2){
			if(readyJew2 == null){
				readyJew2 = Instantiate(readyJew0,ready0.transform.position,Quaternion.identity) as GameObject;
				readyJew2.transform.DOMove(ready2.transform.position,0.2f);
				readyJew2.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
				ready2No = cJewNo;
				syncCJew();
				ClearCreateNew();
			}else{
				readyJew2.transform.DOMove(ready0.transform.position,0.2f);
				readyJew2.transform.DOScale(new Vector3(1,1,1),0.2f);
				readyJew0.transform.DOMove(ready2.transform.position,0.2f);
				readyJew0.transform.DOScale(new Vector3(0.8f,0.8f,1f),0.2f);
				GameObject tobj = readyJew2;
				readyJew2 = readyJew0;
				readyJew0 = tobj;
				int tno = ready2No;
				ready2No = cJewNo;
				cJewNo = tno;
				syncCJew();
			}
		}
		// The queue codes are saved after every tap on a slot, even when nothing changed.
		saveReadyJew();
	}
	#endregion

	#region 购买道具状态处理
	//购买道具状态处理
	public void touchItems(string itemName){
		// Item use is disabled in the tutorial, after the game ends, and while the lock is 3 or
		// more.
		if (GameData.isTutorial) {
			return;
		}
		if(GameData.getInstance().isWin || GameData.getInstance().isFail)return;
		if(GameData.getInstance().isLock >= 3)return;
		GameManager.getInstance().playSfx("select");
		switch (itemName) {
		case "allfit":
			// With none owned, the buy panel opens for this item and the lock is set to 1, which
			// also blocks grid taps until the panel clears it.
			if (GameData.getInstance().nAllFit == 0) {
				buyItemPanel.SetActive (true);
				GameData.getInstance ().isLock = 1;
				GameData.getInstance ().cBuyItem = "allfit";
				refreshItemIcon ("allfit");
			} else {
				// With any owned, the item becomes the current piece, the stored count is set to 0
				// and saved, and the red plus badge, which marks an item with none owned, is shown
				// again.
				generateSpecial(101);
				GameData.getInstance().nAllFit = 0;
				PlayerPrefs.SetInt("nAllFit",0);
				redplus1.SetActive(true);
			}
			break;
		case "bomb":
			if (GameData.getInstance ().nBomb == 0) {
				buyItemPanel.SetActive (true);
				GameData.getInstance ().isLock = 1;
				GameData.getInstance ().cBuyItem = "bomb";
				refreshItemIcon ("bomb");
			} else {
				generateSpecial(102);
				GameData.getInstance().nBomb = 0;
				PlayerPrefs.SetInt("nBomb",0);
				redplus2.SetActive(true);
			}
			break;
		case "shove":
			if(GameData.getInstance().nShove == 0){
				buyItemPanel.SetActive(true);
				GameData.getInstance().isLock = 1;
				GameData.getInstance().cBuyItem = "shove";
				refreshItemIcon("shove");
			}else{
				generateSpecial(103);
				GameData.getInstance().nShove = 0;
				PlayerPrefs.SetInt("nShove",0);
				redplus3.SetActive(true);
			}
			break;
		}

		panelBuyItemS.refreshInfo(itemName);

		saveReadyJew();
	}

	//道具购买已经购买过
	public void itemBought(string itemName){
		// Called after a purchase: hides the item's red plus badge and saves and shows the coin
		// total, which was already changed elsewhere.
		switch(itemName){
		case "allfit":
			redplus1.SetActive(false);
			break;
		case "bomb":
			redplus2.SetActive(false);
			break;
		case "shove":
			redplus3.SetActive(false);
			break;
		}

		PlayerPrefs.SetString("coin",GameData.getInstance().cCoin.ToString());
		lb_coin.text = GameData.getInstance().cCoin.ToString();
	}

	/// <summary>
	/// Shows only the icon whose child name matches the item and hides the rest.
	/// </summary>
	private void refreshItemIcon(string itemName){
		foreach(Transform tx in buyItemContainer.transform){
			if(tx.name != itemName){
				tx.GetComponent<Image>().enabled = false;
			}else{
				tx.GetComponent<Image>().enabled = true;
			}
		}
	}
	#endregion


	public void refreshCoin(){
		lb_coin.text = GameData.getInstance().cCoin.ToString();
	}


	#region 清空预备池
	/// <summary>
	/// Removes the current piece and the preview, then generateNew promotes the preview code to
	/// current. cJew is only dropped as a reference, because after a commit it is the piece now
	/// lying on the board.
	/// </summary>
	void ClearCreateNew(){
		if(readyJew0 != null){
			Destroy(readyJew0);
			readyJew0 = null;
		}
		if (previewJew != null) {
			Destroy (previewJew);
			previewJew = null;
			cJew = null;
		}
		generateNew();
	}
	#endregion

	#region  把预备池里面的数据赋值给准备放下去的块
	/// <summary>
	/// Cancels a pending placement: the floating piece is removed, the marker moves off screen, and
	/// zooms stop. Callers run it before the current code changes, so a preview with the old code
	/// does not stay on the board.
	/// </summary>
	void syncCJew(){
		if(cJew != null){
			Jew tjew = cJew.GetComponent<Jew>();
			if(tjew != null){
				tjew.setZoom(false);
			}
			DestroyObject(cJew);
			selected.transform.position = new Vector3(-1000,0,0);
			cJew = null;
			cBlock = string.Empty;
		}
		stopZooms();
	}
	#endregion

	#region 初始化读取数据
	/// <summary>
	/// Builds the empty 6x6 board, decides whether the tutorial runs, and loads the saved board,
	/// score, coins and item counts.
	/// </summary>
	void initData(){
		GameManager.getInstance().initLocalize();

		lang = "en";

		string gmap = PlayerPrefs.GetString("jewMap",string.Empty);

		for(int i = 0; i<6; i++){
			List<int> tline = new List<int>();
			for(int j =0; j<6; j++){
				tline.Add(0);
			}
			mapData.Add(tline);
		}



		// The first launch sets the flag and starts the tutorial.
		if(PlayerPrefs.GetInt("firstPlay",0) == 0){
			//初始化游戏
			PlayerPrefs.SetInt("firstPlay",1);
			GameData.isTutorial = true;
		}

		// The tutorial always uses this fixed layout, whatever board was saved.
		if(GameData.isTutorial){
			gmap = "0_0_0_0_1_1_0_0_0_0_0_0_0_0_0_0_2_0_0_0_0_0_0_0_2_3_1_2_3_0_0_0_3_0_0_0";
		}

		// The saved map has codes joined by "_" in the order i/6 first index, i%6 second index,
		// the same order saveAllJew writes. Only 36 entries are read, so the empty entry after
		// saveAllJew's trailing "_" is skipped.
		if(gmap != string.Empty){
			string[] marr = gmap.Split("_"[0]);
			for(int i =0; i<36; i++){
				int row = Mathf.FloorToInt(i/6);
				int col1 = i%6;
				mapData[row][col1] = int.Parse(marr[i]);
			}
		}

		//初始化游戏做这些
		GameData.getInstance().cScore = long.Parse(PlayerPrefs.GetString("score","0"));
		// Score and coins are stored as strings and parsed to long. Without a saved value the
		// player starts with 1000 coins.
		GameData.getInstance().cCoin = long.Parse(PlayerPrefs.GetString("coin","1000"));
		GameData.getInstance().nAllFit = PlayerPrefs.GetInt("nAllFit",0);
		GameData.getInstance().nBomb = PlayerPrefs.GetInt("nBomb",0);
		GameData.getInstance().nShove = PlayerPrefs.GetInt("nShove",0);
		isCrazy = 0;

	}
	#endregion

	#region 初始化界面
	/// <summary>
	/// Finds scene objects, rebuilds the queue and the board pieces from saved data, and sets up
	/// ground tiles, edges and the tutorial finger. It needs initData to have filled mapData first.
	/// </summary>
	void initView(){

		energybarC = GameObject.Find("engerybarC");
		moneyC = GameObject.Find("moneyC");
		bg = GameObject.Find("gridbg");
		groundbg = Resources.Load("g10bg_" + GameData.mapType) as GameObject;
		groundbg = Instantiate(groundbg, new Vector3(0,-0.5f,0), Quaternion.identity) as GameObject;
		groundbg.transform.localScale = new Vector3(12,13,1);
		grideage = GameObject.Find("grideage");
		itemSection = GameObject.Find ("itemSection");
		allmatch = itemSection.transform.Find ("allfit").gameObject;
		selected = GameObject.Find("selected");
		scoreTxtTitle = GameObject.Find("scoreTxtTitle");
		scoreTxt = GameObject.Find("scoreTxt");
		scoreTxtTitle.GetComponentInChildren<Text>().text = "Game Score: ";
		lb_scoreTxt = scoreTxt.GetComponentInChildren<Text>();
		lb_scoreTxt.text = GameData.getInstance().cScore.ToString();
		lb_coin = GameObject.Find("money").GetComponentInChildren<Text>();
		lb_coin.text = GameData.getInstance().cCoin.ToString();


		if(Camera.main.orthographicSize == 4){
			gridwidth = 0.64f;
		}else{
			gridwidth = 0.64f;
		}
		gridheight = 0.64f;

		container = GameObject.Find("jcontainer");
		combineAnim = GameObject.Find("combineanim");
		combineAnim2 = GameObject.Find("combineanim2");
		explodeAnim =GameObject.Find("explodeanim");
		ready0 = GameObject.Find("ready0");
		ready1 = GameObject.Find("ready1");
		ready2 = GameObject.Find("ready2");
		preview = GameObject.Find("preview");
		lbcScoreg0 = GameObject.Find("lbcScore0");
		lbcScore0 = lbcScoreg0.GetComponent<Text>();
		lbcScoreg1 = GameObject.Find("lbcScore1");
		lbcScore1 = lbcScoreg1.GetComponent<Text>();
		lbcScoreg2 = GameObject.Find("lbcScore2");
		lbcScore2 = lbcScoreg2.GetComponent<Text>();

		moneyC = GameObject.Find("moneyC");

		redplus1 = GameObject.Find("redplus1");
		redplus2 = GameObject.Find("redplus2");
		redplus3 = GameObject.Find("redplus3");

		// Red plus badges stay visible only for items with none owned.
		if(GameData.getInstance().nAllFit != 0){
			redplus1.SetActive(false);
		}
		if(GameData.getInstance().nBomb != 0){
			redplus2.SetActive(false);
		}
		if(GameData.getInstance().nShove != 0){
			redplus3.SetActive(false);
		}

		buyItemPanel.SetActive(false);
		buyItemContainer = buyItemPanel.transform.FindChild ("buyItemContainer").gameObject;
		panelBuyItemS = buyItemPanel.GetComponent<PanelBuyItem>();

		detailC = GameObject.Find("detailContainer");
		splashfx = GameObject.Find("fx_light");

		// A missing key reads as 0. A current code of 0 means there is no saved queue, so
		// ClearCreateNew rolls a fresh one.
		cJewNo = PlayerPrefs.GetInt("cjew");
		cPreviewNo = PlayerPrefs.GetInt("cpreview");
		int treadyJew1 = PlayerPrefs.GetInt("ready1");
		int treadyJew2 = PlayerPrefs.GetInt("ready2");

		if(GameData.isTutorial){
			cPreviewNo = 2;
			cJewNo = 1;
			treadyJew1 = 0;
			treadyJew2 = 0;
		}

		if(treadyJew1 != 0){
			readyJew1 = Resources.Load("j"+treadyJew1+"_" + GameData.mapType) as GameObject;
			readyJew1 = Instantiate(readyJew1,ready1.transform.position,Quaternion.identity) as GameObject;
			ready1No = treadyJew1;
			readyJew1.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		}
		if(treadyJew2 != 0){
			readyJew2 = Resources.Load("j"+treadyJew2+ "_" + GameData.mapType) as GameObject;
			readyJew2 = Instantiate(readyJew2,ready2.transform.position,Quaternion.identity) as GameObject;
			ready2No = treadyJew2;
			readyJew2.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		}
		if(cJewNo == 0){
			ClearCreateNew();
		}else{
			readyJew0 = Resources.Load("j"+cJewNo + "_" + GameData.mapType) as GameObject;
			readyJew0 = Instantiate(readyJew0,ready0.transform.position,Quaternion.identity) as GameObject;
			previewJew = Resources.Load("j"+cPreviewNo + "_" + GameData.mapType) as GameObject;
			previewJew = Instantiate(previewJew,preview.transform.position,Quaternion.identity) as GameObject;
			previewJew.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		}



		//预置一部分缸内容，便于下次启动的时候，游戏不必从零开始
		for(int i=0; i<36;i++){
			// Here trow is the first, horizontal index, so it feeds x. Cell [1][5] therefore sits
			// at x = (1-3)*0.64+0.32 = -0.96.
			int trow = Mathf.FloorToInt(i/6);
			int tcol = i%6;
			int jewType = mapData[trow][tcol];
			if(jewType != 0){
				cameraOffstY = bg.transform.position.y;
				float cox = (gridwidth-0.64f)/2+0.32f;
				float coy = (gridheight-0.64f)/2+0.32f;
				Vector3 tposx = new Vector3((trow-6)*gridwidth+gridwidth*3,-gridheight*tcol+gridheight*3+cameraOffstY,0);
				GameObject tobjy = Resources.Load("j" + jewType + "_"+ GameData.mapType) as GameObject;
				tobjy = Instantiate(tobjy,tposx + new Vector3(cox,coy,0),Quaternion.identity) as GameObject;
				tobjy.name = "jew_" + trow + "_" + tcol;
				tobjy.tag = "jew";
				tobjy.transform.parent = container.transform;
				// Rebuilt monsters get their coordinates again, so their MonsterAction knows its
				// cell.
				if(jewType >= 1000){
					tobjy.tag = "monster";
					MonsterAction tma = tobjy.GetComponentInChildren<MonsterAction>();
					tma.touchGame = this;
					tma.xx = trow;
					tma.yy = tcol;
				}
				mapData[trow][tcol] = jewType;
			}
		}

		// If no pieces were restored, six random starting pieces are placed.
		GameObject[] _jews = GameObject.FindGameObjectsWithTag("jew");
		GameObject[] _monsters = GameObject.FindGameObjectsWithTag("monster");

		if(_jews.Length + _monsters.Length == 0){
			createJews();
		}

		//生成小缸
		initGrid();
		//生成罩子
		refreshEage();

		finger = GameObject.Find ("hand");

		// The tutorial begins with the finger on cell [1][5], the one accepted at step 1.
		if (GameData.isTutorial) {
			finger.transform.position = setPos (finger, 1, 5, true);
			spHelp.SetActive(true);
		}
		setTutorText();

	}

	/// <summary>
	/// Places a ground tile under every regular, item or 200-range piece; monsters and empty cells
	/// get none.
	/// </summary>
	void initGrid(){
		for(int i=0; i<36;i++){
			int trow = Mathf.FloorToInt(i/6);
			int tcol = i%6;
			int jewType = mapData[trow][tcol];
			if(jewType > 0 && jewType < 1000){
				createAnGrid(trow,tcol);
			}
		}
	}

	/// <summary>
	/// Ground tile g10 at the centre of cell [trow][tcol], where the first index is horizontal. Its
	/// name "grid_x_y" is how removeCGrid finds it again.
	/// </summary>
	private void createAnGrid(int trow,int tcol){
		float cox = (gridwidth-0.64f)/2+0.32f;
		float coy = (gridheight-0.64f)/2+0.32f;
		Vector3 tposx = new Vector3((trow-6)*gridwidth+gridwidth*3,-gridheight*tcol+gridheight*3+cameraOffstY,0);
		GameObject tobjy = Resources.Load("g" + 10 + "_"+ GameData.mapType) as GameObject;
		tobjy = Instantiate(tobjy,tposx+new Vector3(cox,coy,0),Quaternion.identity) as GameObject;
		tobjy.name = "grid_" + trow + "_" + tcol;
		tobjy.tag = "grid";
	}

	/// <summary>
	/// Looks up the ground tile by its "grid_x_y" name and destroys it.
	/// </summary>
	private void removeCGrid(int cx,int cy){
		GameObject tgnd = GameObject.Find("grid_" + cx + "_" + cy);
		Destroy(tgnd);
	}

	/// <summary>
	/// Places one edge sprite of the given prefab and rotation in cell [cx][cy], parented under
	/// grideage so refreshEage can clear them all together.
	/// </summary>
	private void createAnEage(int type,int cx,int cy,int rotation){
		Vector3 tposx = new Vector3((cx-6)*gridwidth+gridwidth*3,-gridheight*cy+gridheight*3+cameraOffstY,0);
		GameObject tobjy = Resources.Load("g" + type+ "_"+ GameData.mapType) as GameObject;
		float cox = (gridwidth-0.64f)/2+0.32f;
		float coy = (gridheight-0.64f)/2+0.32f;
		tobjy = Instantiate(tobjy,tposx+new Vector3(cox,coy,0),Quaternion.identity) as GameObject;
		tobjy.transform.localEulerAngles = new Vector3(0,0,rotation);
		tobjy.transform.parent = grideage.transform;
	}

	/// <summary>
	/// Redraws every edge from mapData: the old edge sprites are destroyed, then each empty or
	/// monster cell gets sprites for its sides that touch ground.
	/// </summary>
	private void refreshEage(){
		foreach(Transform tc in grideage.transform){
			Destroy(tc.gameObject);
		}
		for(int i=0; i<36; i++){
			int trow = Mathf.FloorToInt(i/6);
			int tcol = i%6;
			int type = mapData[trow][tcol];
			if(type == 0 || type >1000){
				// Each flag is 1 when the neighbour on that side holds a ground piece (1 to 999)
				// or when the cell lies on that board border. The first two flags test the second
				// index at -1 and +1, and the last two test the first index at -1 and +1.
				int[] flags = new int[4];
				//left
				if(tcol >0 && mapData[trow][tcol-1]!=0 && mapData[trow][tcol-1]<1000){
					flags[0] = 1;
				}else if(tcol == 0)flags[0] = 1;
				//right
				if(tcol < 5 && mapData[trow][tcol+1]!=0 && mapData[trow][tcol+1]<1000){
					flags[1] = 1;
				}else if(tcol == 5)flags[1] = 1;
				//up
				if(trow >0 && mapData[trow-1][tcol]!=0 && mapData[trow-1][tcol]<1000){
					flags[2] = 1;
				}else if(trow == 0)flags[2] = 1;
				//down
				if(trow < 5 && mapData[trow+1][tcol]!=0 && mapData[trow+1][tcol]<1000){
					flags[3] = 1;
				}else if(trow == 5)flags[3] = 1;


				// The four flags form a key that picks prefab and rotation. For a cell with second
				// index 0 and no ground around it, only flags[0] is 1, so "1000" selects prefab 13
				// at -90 degrees.
				switch(flags[0].ToString()+flags[1].ToString()+flags[2].ToString()+flags[3].ToString()){
				case "0000":
					break;
				case "1000":
					createAnEage(13,trow,tcol,-90);
					break;
				case "0100":
					createAnEage(16,trow,tcol,-90);
					break;
				case "0010":
					createAnEage(13,trow,tcol,0);
					break;
				case "0001":
					createAnEage(13,trow,tcol,180);
					break;

				case "1100":
					createAnEage(14,trow,tcol,0);
					break;
				case "1010":
					createAnEage(7,trow,tcol,0);
					break;
				case "1001":
					createAnEage(2,trow,tcol,0);
					break;
				case "0110":
					createAnEage(5,trow,tcol,0);
					break;
				case "0101":
					createAnEage(2,trow,tcol,-90);
					break;
				case "0011":
					createAnEage(11,trow,tcol,0);
					break;

				case "0111":
					createAnEage(6,trow,tcol,90);
					break;
				case "1101":
					createAnEage(1,trow,tcol,0);
					break;
				case "1110":
					createAnEage(6,trow,tcol,0);
					break;
				case "1011":
					createAnEage(6,trow,tcol,-90);
					break;
				case "1111":
					createAnEage(3,trow,tcol,0);
					break;
				}

				//left top
				if(flags[0] == 0 && flags[0]<1000 && flags[2] == 0 && flags[2]<1000 && trow>0 && tcol>0 && mapData[trow-1][tcol-1]!=0 && mapData[trow-1][tcol-1]<1000){
					// A corner piece goes in when both sides next to a diagonal are open but the
					// diagonal cell itself holds ground; prefab 111 serves the two upper diagonals
					// and 112 the two lower ones, rotated.
					createAnEage(111,trow,tcol,0);
				}
				//left buttom
				if(flags[0] == 0 && flags[0]<1000 && flags[3] == 0 && flags[3]<1000 && trow<5 && tcol>0 && mapData[trow+1][tcol-1]!=0 && mapData[trow+1][tcol-1]<1000){
					createAnEage(112,trow,tcol,0);
				}
				//right top
				if(flags[1] == 0 && flags[1]<1000 && flags[2] == 0 && flags[2]<1000 && trow>0 && tcol<5 && mapData[trow-1][tcol+1]!=0 && mapData[trow-1][tcol+1]<1000){
					createAnEage(111,trow,tcol,90);
				}
				//right buttom
				if(flags[1] == 0 && flags[1]<1000 && flags[3] == 0 && flags[3]<1000 && trow<5 && tcol<5 && mapData[trow+1][tcol+1]!=0 && mapData[trow+1][tcol+1]<1000){
					createAnEage(112,trow,tcol,-90);
				}
			}
		}

	}
	#endregion

	#region 保存数据
	/// <summary>
	/// Saves the four queue codes. Nothing is saved during the tutorial, so its fixed layout never
	/// overwrites the real game.
	/// </summary>
	void saveReadyJew(){
		if(GameData.isTutorial)return;
		
		PlayerPrefs.SetInt("cpreview",cPreviewNo);
		PlayerPrefs.SetInt("cjew",cJewNo);
		PlayerPrefs.SetInt("ready1",ready1No);
		PlayerPrefs.SetInt("ready2",ready2No);
	}

	/// <summary>
	/// Saves the queue, score, coins and the board as 36 codes, each followed by "_", in the order
	/// initData reads them.
	/// </summary>
	public void saveAllJew(){
		if(GameData.isTutorial)return;
		saveReadyJew();
		saveOthers();
		string _gmap = string.Empty;
		for(int i=0; i<36; i++){
			int trow = Mathf.FloorToInt(i/6);
			int tcol = i%6;
			_gmap += mapData[trow][tcol] +"_";
		}
		PlayerPrefs.SetString("jewMap",_gmap);
	}

	void saveOthers(){
		if(GameData.isTutorial)return;
		PlayerPrefs.SetString("score",GameData.getInstance().cScore.ToString());
		PlayerPrefs.SetString("coin",GameData.getInstance().cCoin.ToString());
	}

	#endregion

	#region 随机生成数据塞进去
	/// <summary>
	/// Places six starting pieces on random cells: the first six entries of the list that
	/// Util.ListRandomInt returns from 0 to 35.
	/// </summary>
	void createJews(){
		List<int> jewNos = new List<int>();
		for(int i=0;i<6*6; i++){
			jewNos.Add(i);
		}
		jewNos = Util.ListRandomInt(jewNos);

		#region 删掉魔幻部分
		for(int i=0; i<6; i++ ){
			int tx = jewNos[i];
			int col = tx%6;
			int row = Mathf.FloorToInt(tx/6);
			cameraOffstY = bg.transform.position.y;
			float cox = (gridwidth-0.64f)/2+0.32f;
			float coy = (gridheight-0.64f)/2+0.32f;

			Vector3 tposx = new Vector3((col-6)*gridwidth+gridwidth*3,-gridheight*row+gridheight*3+cameraOffstY,0);
			// Random.Range with int bounds excludes the maximum, so codes 1 to 3.
			int ranH = UnityEngine.Random.Range(1,4);
			GameObject tobjj = Resources.Load("j" + ranH + "_"+ GameData.mapType) as GameObject;
			tobjj = Instantiate(tobjj, tposx + new Vector3(cox,coy,0), Quaternion.identity) as GameObject;
			tobjj.name = "jew_"+col+"_"+row ;
			tobjj.tag = "jew";
			if(ranH >= 1000){
				tobjj.tag = "monster";
			}

			// Here col (tx%6) is the first, horizontal index, matching the x position and the
			// "jew_col_row" name.
			mapData[col][row] = ranH;

		}
		#endregion

		saveAllJew();
	}


	#endregion

	/// <summary>
	/// Runs only when slot ready0 is empty. The preview code becomes the current piece, which grows
	/// from the preview spot into slot ready0 over 0.2 s. A new preview is then rolled and stays
	/// hidden until showPreview turns it on 0.2 s later.
	/// </summary>
	public void generateNew(){
		if(readyJew0 == null){
			// A preview code of 0, as on a fresh start, is replaced by a roll; getRnd never
			// returns less than 1.
			while(cPreviewNo <= 0){
				cPreviewNo = getRnd();
			}
			GameObject tobj = Resources.Load("j"+cPreviewNo + "_" + GameData.mapType) as GameObject;
			tobj = Instantiate(tobj,preview.transform.position,Quaternion.identity) as GameObject;
			readyJew0 = tobj;
			cJewNo = cPreviewNo;

			readyJew0.transform.localScale = new Vector3(0.5f,0.5f,1);
			readyJew0.transform.DOMove(ready0.transform.position,0.2f);
			readyJew0.transform.DOScale(Vector3.one,0.2f);

			int tpno = getRnd();
			tobj = Resources.Load("j"+tpno + "_" + GameData.mapType) as GameObject;
			previewJew = Instantiate(tobj,preview.transform.position,Quaternion.identity) as GameObject;
			previewJew.transform.localScale = new Vector3(0.5f,0.5f,1);

			cPreviewNo = tpno;
			previewJew.SetActive(false);
			StartCoroutine("showPreview",previewJew);

			cJew = null;
		}
	}


	/// <summary>
	/// Range(1,100) gives 1 to 99: 1 to 29 and 64 to 99 yield code 1, 30 to 49 code 2, 60 to 62 a
	/// code from 3 to 5, 63 item 101 or 102, and 50 to 59 a monster.
	/// </summary>
	int getRnd(){
		int ran = UnityEngine.Random.Range(1,100);
		if(ran < 30){
			ran = 1;
		}else if( ran < 50){
			ran = 2;
		}else if(ran < 60){
			// Each monster already on the board has a 1 in 3 chance to turn the monster roll into
			// code 1. With two monsters a new one survives with (2/3)^2 = 4/9.
			GameObject[] monsters = GameObject.FindGameObjectsWithTag("monster");
			ran = 1001;
			for(int i=0; i<monsters.Length;i++){
				int _r = UnityEngine.Random.Range(0,3);
				if(_r ==0){
					ran=1;
					break;
				}
			}
		}else if(ran < 63){
			ran = UnityEngine.Random.Range(3,6);
		}else if(ran <64){
			ran = UnityEngine.Random.Range(101,103);
		}else{
			ran = 1;
		}
		// Tutorial rolls are forced to monster 1001.
		if(GameData.isTutorial && tutorStep<10){
			ran = 1001;
		}

		return ran;
	}

	/// <summary>
	/// Sets the tutorial text for the current step. lang is set to "en" in initData, so the English
	/// branch is the one used.
	/// </summary>
	void setTutorText(){
		switch(tutorStep){
		case 1:
			if(lang == "TIP_CN"){
				tutorContext.text = "欢迎观看入门教程。\n 右上方框中指示您的当前物品。\n当前您选择的是小禾苗。\n现在请点击指示位置。\n(屏幕其他区域暂时已锁定)\n";
			}else if(lang == "en"){
				tutorContext.text = "Welcome to the quick tutorial. \n The frames on the top of screen \nshows your current item.\nCurrent choose is seedlings.\nNow touch the position \nwhere the finger is.\n(Other places were locked now)\n";}

			break;
		case 2:
			if(lang == "TIP_CN"){
				tutorContext.text = "再次点击该位置。\n你能发现当前植物被种植在了地面上后,\n三个临近的相同植物合成了一棵新的植物。\n";}
			else if(lang == "en"){
				tutorContext.text = "Touch the place again to confirm.\n After doing this.\nYou would see 3 same plants \nnearby combined together \nand upgrade to a new one.";}

			break;
		case 3:
			if(lang == "TIP_CN"){
				tutorContext.text = "当前作物变成了小叶藤，\n请按照指示放在这里。\n";}
			else if(lang == "en"){
				tutorContext.text = "Now touch here.\n The current choose is \na level 2 plant. \nPut it where the finger is.";}

			break;
		case 4:
			if(lang == "TIP_CN"){
			tutorContext.text = "再次点击放下。\n看看能合成出什么新鲜玩意儿。\n";
			}else if(lang == "en"){
				tutorContext.text = "Touch again to settle down. \nSee what new thing would \nbe created.";}

			break;
		case 5:
			if(lang == "TIP_CN"){
			tutorContext.text = "现在您的当前对象是一个小动物。\n按照指示点击这里。\n";
			}else if(lang == "en"){
				tutorContext.text = "Now you are holding an animal.\n Touch the screen as follows.";}

			break;
		case 6:
			if(lang == "TIP_CN"){
			tutorContext.text = "现在再次点击确认放下。\n";
			}else if(lang == "en"){
				tutorContext.text = "Now touch again.\n";}

			break;
		case 7:
			if(lang == "TIP_CN"){
			tutorContext.text = "您发现刚放下的动物自己走动了,\n现在这里又能放东西了。\n";
			}else if(lang == "en"){
				tutorContext.text = "You found the animal has\n walked a step. \n Now this place is empty again.";}


			break;
		case 8:
			if(lang == "TIP_CN"){
			tutorContext.text = "现在再次点击确定放下\n再在这里放下一个小动物会怎样呢？\n";
			}else if(lang == "en"){
				tutorContext.text = "Touch again to confirm. \n If we drop another animal here. \nWhat would happen then?";}

			break;
		case 9:
			if(lang == "TIP_CN"){
			tutorContext.text = "捣乱的动物已经无路,变成了小坟墓。\n小坟墓能合成大坟墓,然后又能合出宝箱哦。\n游戏就是不断的合成各种东西。简单不?\n(点击屏幕中央继续...)";
			}else if(lang == "en"){
				tutorContext.text = "Animals turned into tombs.\n They die because they\n have no way to move. \nSmall tombs can be combined\n into a big one. \nThen would be tresure boxes.\n The game is composing\n variety of things \ncontinuous. Quite easy,huh? \n (Touch screen to continue...)";}

			break;

		}
	}

	/// <summary>
	/// type 0 shows "+score" and adds the number to the game score, so tscore must parse as an int.
	/// type 1 shows "+score" only, and type 2 shows the text as given, as for coins. A copy of the
	/// template label is placed at pos, shrunk by 70, drifts up 0.1 over 1.2 s and is destroyed
	/// after 1.3 s.
	/// </summary>
	void showScore(string tscore,Vector3 pos,int type = 0){

		if(type <2){
			int tn = int.Parse(tscore);
			if(tn>3){
				tn = cCombineResult *tn;
			}
		}
		GameObject tobjt = null;
		if(type == 0){
			lbcScore0.text = "+" + tscore;
			tobjt = lbcScoreg0;
			GameData.getInstance().cScore +=int.Parse(tscore);
		}else if(type == 1){
			lbcScore1.text = "+" + tscore;
			tobjt = lbcScoreg1;
		}else if(type == 2){
			lbcScore2.text = tscore;
			tobjt = lbcScoreg2;
		}

		Transform tpt = tobjt.transform.parent;
		tobjt = Instantiate(tobjt,pos,Quaternion.identity) as GameObject;
		tobjt.transform.parent = tpt;
		tobjt.transform.localScale = new Vector3(tobjt.transform.localScale.x/70,tobjt.transform.localScale.y/70,tobjt.transform.localScale.z);
		tobjt.transform.DOMove(new Vector3(tobjt.transform.position.x,tobjt.transform.position.y+0.1f,0),1.2f);

		lb_scoreTxt.text = GameData.getInstance().cScore.ToString();
		Destroy(tobjt,1.3f);
	}

	/// <summary>
	/// Shows the new preview only after the previous current piece has finished its 0.2 s move into
	/// slot ready0.
	/// </summary>
	IEnumerator showPreview(GameObject tjew){
		yield return new WaitForSeconds(0.2f);
		if(tjew != null){
			tjew.SetActive(true);
		}
	}

	//使用特殊道具
	void generateSpecial(int itemNo){
		//生成读取区
		GameObject tobj = Resources.Load("j"+itemNo + "_" + GameData.mapType) as GameObject;
		// The item replaces the current piece: the old current object is destroyed and its code is
		// overwritten, while the preview stays unchanged. syncCJew then drops any pending
		// placement made with the old piece.
		tobj = Instantiate(tobj,ready0.transform.position,Quaternion.identity) as GameObject;
		Destroy(readyJew0);
		readyJew0 = tobj;
		cJewNo = itemNo;

		//////生成报废区
		GameObject  texpanim = Instantiate(explodeAnim, ready0.transform.position, Quaternion.identity) as GameObject;
		texpanim.name = "texplode";
		Destroy(texpanim,1f);
		syncCJew();
	}
	#region  检测怪物的自身状况并处理


	/// <summary>
	/// For every monster, checkCombine with its own code and the auto flag collects its group only
	/// if none of its members has an empty neighbour. Every collected monster becomes a 200 piece
	/// in place, and the first new 200 piece is then checked for a merge of three or more.
	/// </summary>
	private void checkMonster(){
		GameObject[] _monsters = GameObject.FindGameObjectsWithTag("monster");
		foreach(GameObject tmonster in _monsters){
			// A monster turned into a 200 piece earlier in this pass was destroyed, and Unity's
			// null comparison skips it.
			if(tmonster != null && tmonster.tag == "monster"){
				// Coordinates come from the "jew_x_y" name, so monster objects must keep that
				// naming.
				string[] tnames = tmonster.name.Split("_"[0]);
				int txx = int.Parse(tnames[1]);
				int tyy = int.Parse(tnames[2]);
				checkCombine(txx,tyy,mapData[txx][tyy],true);
				GameObject tj200 = null;
				int killedType = 0;
				foreach(GameObject tj in combineObjects){
					if(tj != null && tj.tag != "Untagged"){
						tnames = tj.name.Split("_"[0]);
						txx = int.Parse(tnames[1]);
						tyy = int.Parse(tnames[2]);
						// Non-monster members are skipped; only monster cells become 200 pieces.
						if(mapData[txx][tyy]<1000) continue;
						killedType = mapData[txx][tyy];
						GameObject tobjx = Resources.Load("j" + 200 + "_"+ GameData.mapType) as GameObject;
						tobjx = Instantiate(tobjx,tj.transform.position,Quaternion.identity) as GameObject;
						tobjx.transform.position = setPos(tobjx,txx,tyy,true);
						tobjx.transform.parent = container.transform;
						tobjx.name = tj.name;
						tobjx.tag ="jew";
						if(tj200 == null){
							tj200 = tobjx;
						}
						mapData[txx][tyy] = 200;
						createAnGrid(txx,tyy);
						// DestroyImmediate removes the monster right away, so later tag searches
						// and name lookups in this pass find only the new 200 piece.
						DestroyImmediate(tj);
						GameData.getInstance().addJewNo(200);
					}
				}//遍历删掉了其他的Monster
				// The kill is credited once per group, with the group size as count.
				if(killedType >= 1000){
					GameData.getInstance().addKill(killedType,combineObjects.Count);
				}
				combineObjects.Clear();
				cCombineResult = 0;

				if(tj200 != null){
					tnames = tj200.name.Split("_"[0]);
					txx = int.Parse(tnames[1]);
					tyy = int.Parse(tnames[2]);
					checkCombine(txx,tyy,mapData[txx][tyy],true);
					if(combineObjects.Count >= 3){
						#region  有合成
						GameObject trsx = Resources.Load("j" + cCombineResult + "_"+ GameData.mapType) as GameObject;
						trsx = Instantiate(trsx, tj200.transform.position, Quaternion.identity) as GameObject;
						trsx.transform.position = setPos(trsx,txx,tyy,true);
						trsx.transform.parent = container.transform;
						trsx.tag = "jew";
						mapData[txx][tyy] = cCombineResult;
						GameData.getInstance().addJewNo(cCombineResult);
						// combineJews sets the cell under tj200 to the result and empties the
						// others; the result object is renamed to the cell name afterwards.
						combineJews(tj200);
						trsx.name = tj200.name;
						Jew tjew = trsx.GetComponent<Jew>();
						if(tjew){
							tjew.delayShow();
						}
						createAnGrid(txx,tyy);
						combineObjects.Clear();
						cCombineResult = 0;
						Vector3 _pos = new Vector3(tj200.transform.position.x /Camera.main.orthographicSize-0.1f,tj200.transform.position.y / Camera.main.orthographicSize,0);
						showScore(combineScore.ToString(),_pos,0);
						#endregion
					}
				}
			}
		}
		// Any earlier preview is forgotten, since the board has changed under it.
		cJew = null;
		cBlock = string.Empty;
		refreshEage();
		stopZooms();
	}
	#endregion

	#region 检测是不是可以合成
	/// <summary>
	/// Finds the group of equal codes connected to cell (xx, yy) and chains upward. After a level
	/// merges, the search repeats for the next code around the same cell. With jewType -1 the held
	/// code is searched and a group needs 3 pieces; with jewType given, as for monsters and 200
	/// pieces, even a lone piece is collected, but only a group of 3 or more scores or chains.
	/// </summary>
	void checkCombine(int xx, int yy,int jewType = -1,bool isAutoCheck = false)	//判断激动需要搞几个的时候用的特殊开关
	{
		combineScore = 0;
		int _st = 0;
		if (jewType == -1) {
			_st = cJewNo;
		} else {
			_st = jewType;
		}

		checkedDict = new Dictionary<string,int> ();
		cCombinedJews = new int[2000];
		wait4check = new List<int[]> ();

		stopZooms();

		combineObjects = new List<GameObject> ();

		List<GameObject> _combineObjects;

		GameObject tcon = GameObject.Find ("jew_" + xx + "_" + yy);

		bool isAllFit = false;
		// All-fit starts from code 1 and, below, tries higher levels until one forms a group.
		if(_st == 101){
			_st = 1;
			isAllFit = true;
		}

		// Regular codes chain up to maxN. Codes above maxN but under 1000 chain up to 202. Monster
		// codes get their own code plus 5 as the limit.
		int _maxSt;
		if(_st <= maxN){
			_maxSt = maxN;
		}else{
			_maxSt = _st + 5;
			if(_maxSt < 1000){
				_maxSt = 202;
			}
		}

		bool stopAdd = false;

		while (_st < _maxSt) {
			#region 基本循环
			_combineObjects = new List<GameObject>();

			// The first check4 expands the centre cell. It runs even when the cell is still empty,
			// so a candidate placement finds the neighbours it would join.
			check4 (xx, yy, _st);

			bool justOne = false;
			// Breadth-first expansion: each queued cell is expanded with its own code, which
			// equals _st, and its object is collected by name.
			while(wait4check != null && wait4check.Count>0){
				justOne = true;
				int cx = wait4check[0][0];
				int cy = wait4check[0][1];
				int typex = mapData[cx][cy];
				check4(cx,cy,typex);
				wait4check.RemoveAt(0);
				GameObject tobj1 = GameObject.Find("jew_"+cx+"_"+cy);
				_combineObjects.Add(tobj1);
			}

			// The centre object is added only if at least one neighbour matched or a type was
			// given, so 2 neighbours plus the centre reach the minimum of 3.
			if(justOne || jewType != -1){
				_combineObjects.Add(tcon);
			}

			int minCount = 3;
			if(jewType != -1){
				minCount = 1;
			}
			if(_combineObjects.Count >= minCount){
				//添加
				foreach(GameObject tco in _combineObjects){
					if(tco != null){
						string[]	_tnames = tco.name.Split("_"[0]);
						int tx = int.Parse(_tnames[1]);
						int ty = int.Parse(_tnames[2]);
						// If any member is a monster with an empty neighbour, the whole search
						// ends with nothing collected, so a group of monsters dies only when all
						// of its members are enclosed.
						bool tisDead = checkDead( tx, ty,mapData[tx][ty]);
						if(tisDead){
							if(stopAdd && _combineObjects.Count < 3){

							}else{
								combineObjects.Add(tco);
							}
							cCombinedJews[_st] ++;
						}else{
							combineObjects = new List<GameObject> ();
							return;
						}
					}
				}//添加到同类列表
				// A group below three can still have been collected for checkMonster, but it
				// neither scores nor chains.
				if(_combineObjects.Count < 3)return;	//单个怪并没有摧毁别的单位，这种情况不满足条件

				// Codes 200 and up score as levels 1 to 3. Three code 1 pieces give 1*100*3 = 300,
				// and a following group of three code 2 pieces adds 600.
				int _level = _st;
				if(_level >= 200){
					_level = _level-200+1;
				}
				combineScore += _level*100*_combineObjects.Count;
				// A merged monster group continues as code 200, so _st becomes 201 below and the
				// chain can only go on to 202.
				if(_st == 1001){
					_st = 200;
					_maxSt = 202;
				}
				_st ++;
				// Marking the centre unchecked lets the next level's search expand it again.
				checkedDict[xx + "_" + yy] = 0;
				cCombineResult = _st;

				stopAdd = true;
			}else if(isAllFit){
				//单独激活型的道具
				if(combineObjects.Count < 3){
					// All-fit moves to the next level while no group has formed yet. After code 9
					// it jumps from 10 to 200, so codes 1 to 9 and 200 to 201 are tried.
					_st++;
					checkedDict[xx + "_" + yy] = 0;
					if(_st == maxN && combineObjects.Count < 3){
						_maxSt = 202;
						_st = 200;
					}
				}else{
					break;	//退出while
				}
			}else{
				break;	//退出while
			}
			#endregion
		}
		// Collected pieces zoom to show the merge; with no group only the centre piece zooms.
		// Automatic checks never zoom.
		if (combineObjects != null && combineObjects.Count >= 3) {
			foreach(GameObject tco in combineObjects){
				if(tco != null){
				Jew tjew = tco.GetComponent<Jew>();
				if(tjew != null && !isAutoCheck){
					tjew.setZoom(true);
					}
				}
			}
		} else {
			Jew tjew = tcon.GetComponent<Jew>();
			if(tjew != null && !isAutoCheck){
				tjew.setZoom(true);
			}
		}
	}


	/// <summary>
	/// Switches off the zoom on every collected piece that still exists.
	/// </summary>
	void stopZooms(){
		if (combineObjects != null) {
			foreach (GameObject tco in combineObjects) {
				if(tco != null){
					Jew tjew = tco.GetComponent<Jew> ();
					if (tjew != null) {
						tjew.setZoom (false);
					}
				}
			}
		}
	}
	#endregion

	#region 游戏结束
	/// <summary>
	/// Shows the game-over badge with an elastic scale-up, after which the score board opens.
	/// isFail set here makes On_TouchStart and touchItems ignore further input.
	/// </summary>
	void gameOver(){
		GameObject tgov = GameObject.Find("gameover");
		tgov.transform.position = Vector3.zero;
		tgov.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		tgov.transform.DOScale(new Vector3(0.75f,0.75f,0.75f),2.0f).SetEase(Ease.OutElastic).OnComplete(gameovered);

		GameData.getInstance().isFail = true;
		StartCoroutine("waitlastjewadded");

		GameManager.getInstance().playSfx("gameover");
	}

	/// <summary>
	/// Waits 0.1 s, then opens and refreshes the score board and clears the game. In test mode it
	/// also resets the data and reloads the scene, so the test run starts over.
	/// </summary>
	IEnumerator waitlastjewadded(){

		yield return new WaitForSeconds(0.1f);

		panelScoreBoard.SetActive(true);
		panelScoreBoard.GetComponent<PanelScoreBoard>().refreshView();
		GameData.getInstance().clearGame();

		if(testmode){
			GameData.getInstance().resetData();
			Application.LoadLevel(Application.loadedLevelName);

		}
	}

	void gameovered(){

		panelScoreBoard.SetActive(true);
	}

	#endregion

	#region 合成数钮
	/// <summary>
	/// Moves every collected piece into the target, which is desJew_ or else cJew, and destroys it.
	/// The piece at the target's position rises and fades and leaves the result code in its cell;
	/// every other member's cell becomes 0 and loses its ground tile. Returns the group size, or 0
	/// below three.
	/// </summary>
	int combineJews(GameObject desJew_ = null){
		int re = 0;
		if (combineObjects != null && combineObjects.Count >= 3) {

			// The sound depends on the result code: up to 2, up to 4, up to maxN, and anything
			// higher.
			if(cCombineResult <= 2){
				GameManager.getInstance().playSfx("level1");
			}else if(cCombineResult <= 4){
				GameManager.getInstance().playSfx("level3");
			}else if(cCombineResult <= maxN){
				GameManager.getInstance().playSfx("level4");
			}else{
				GameManager.getInstance().playSfx("level3");
			}

			GameObject tobj = cJew;
			if(desJew_ != null){
				tobj = desJew_;
			}
			foreach(GameObject tco in combineObjects){
				if(tco){

					string[]	_tnames = tco.name.Split("_"[0]);
					int tx = int.Parse(_tnames[1]);
					int ty = int.Parse(_tnames[2]);

					// stopMove is broadcast to each piece and its children before the tweens
					// start.
					tco.BroadcastMessage ("stopMove", SendMessageOptions.DontRequireReceiver);

					if(tobj.transform.position == tco.transform.position){
						tco.transform.DOMove(tobj.transform.position+new Vector3(0,0.5f,0),1f);
						SpriteRenderer trender = tco.GetComponent<SpriteRenderer>();
						if(trender){
							trender.color = new Color(1,1,1,0.5f);
							trender.sortingOrder = 1000;
						}
						Destroy(tco,0.5f);
						mapData[tx][ty] = cCombineResult;
					}else{
						tco.transform.DOMove(tobj.transform.position,0.2f).SetEase(Ease.InBack).SetLoops(1);
						Destroy(tco,0.2f);
					}

					// Every cell except the target's named cell is emptied. The target piece
					// itself, found by position, has just taken the result code.
					if(tco.name != tobj.name){
						mapData[tx][ty] = 0;
					}

					// Untagging at once keeps these pieces out of tag searches during the delay
					// before they are destroyed.
					tco.tag = "Untagged";

					removeCGrid(tx,ty);
				}
			}
			re = combineObjects.Count;
		}
		// The list is reset even when nothing merged, so callers cannot reuse an old group.
		combineObjects = new List<GameObject>();
		return re;
	}
	#endregion

	#region   递归，大概不大可能
	/// <summary>
	/// Expands one cell: each in-board orthogonal neighbour that is not yet expanded and holds the
	/// given code is queued in wait4check, and the cell is then marked done. A neighbour can be
	/// queued more than once before it is expanded.
	/// </summary>
	void check4(int xx, int yy, int type)
	{
		int hasDone = 0;
		checkedDict.TryGetValue (xx + "_" + yy, out hasDone);

		if (hasDone != 0) {
			return;
		}

		if (yy - 1 >= 0) {
			string thkStr = xx + "_" + (yy-1).ToString();
			hasDone = 0;
			checkedDict.TryGetValue(thkStr,out hasDone);
			if(hasDone == 0){
				int typeNo = mapData[xx][yy-1];
				if(typeNo == type){
					int[] ctt = {xx,yy-1};
					wait4check.Add(ctt);
				}
					
			}
		}

		if (yy + 1 <= 5) {
			string thkStr = xx + "_" + (yy+1).ToString();
			hasDone = 0;
			checkedDict.TryGetValue(thkStr,out hasDone);
			if(hasDone == 0){
				int typeNo = mapData[xx][yy+1];
				if(typeNo == type){
					int[] ctt = {xx,yy+1};
					wait4check.Add(ctt);
				}
			}
		}

		if (xx - 1 >= 0) {
			string thkStr = (xx-1).ToString() + "_" + yy;
			hasDone = 0;
			checkedDict.TryGetValue(thkStr,out hasDone);
			if(hasDone == 0){
				int typeNo = mapData[xx-1][yy];
				if(typeNo == type){
					int[] ctt = {xx-1,yy};
					wait4check.Add(ctt);
				}
			}
		}

		if (xx+1 <=5) {
			string thkStr = (xx+1).ToString() + "_" + yy;
			hasDone = 0;
			checkedDict.TryGetValue(thkStr,out hasDone);
			if(hasDone == 0){
				int typeNo = mapData[xx+1][yy];
				if(typeNo == type){
					int[] ctt = {xx+1,yy};
					wait4check.Add(ctt);
				}
			}
		}

		checkedDict[xx + "_" + yy] = 1;
	}
	#endregion




	#region 上层Monster被包围自动杀死机制
	/// <summary>
	/// Returns true for anything that is not a monster. A monster counts as dead only when none of
	/// its in-board orthogonal neighbours is empty; for example, [0][0] with [0][1] empty is alive.
	/// </summary>
	bool checkDead(int xx, int yy,int type){
		bool _dea = true;
		if (type >= 1000) {
			if(xx>0 && mapData[xx-1][yy] == 0 ||(xx<5 && mapData[xx+1][yy] ==0 || (yy >0 && mapData[xx][yy-1] ==0 || (yy<5 && mapData[xx][yy+1] ==0) ))){
				_dea = false;
			}
		}

		return _dea;
	}
	#endregion


	/// <summary>
	/// Returns the world centre of cell (xx, yy), with xx horizontal. For (1,5): x =
	/// (1-3)*0.64+0.32 = -0.96 and y = -3.2+1.92+0.32 plus the board offset. Unless normal is set,
	/// it also renames g to that cell and clears the pending cell key.
	/// </summary>
	public Vector3 setPos(GameObject g,int xx,int yy,bool normal = false){
		float cox = (gridwidth-0.64f)/2+0.32f;
		float coy = (gridheight-0.64f)/2+0.32f;
		cameraOffstY = bg.transform.position.y;
		Vector3 tposx = new Vector3((xx-6)*gridwidth+gridwidth*3,-gridheight*yy+gridheight*3+cameraOffstY,0) + new Vector3(cox,coy,0);
		if(!normal){
			g.name = "jew_" + xx + "_" + yy;
			cBlock = string.Empty;
		}
		return tposx;
	}

}
