/*
 * Builds the stage-select screen and starts stages from the "StageData" CSV. Each stage is a
 * column keyed "STAGE<n>", with n starting at 1. Start labels and wires the stage buttons, reads
 * progress and stars from ObscuredPrefs, and positions the paged stage box. A button calls
 * StageModeStart with a 0-based index; its coroutine shows a timed preview, then calls
 * MakeStageBlock with the 1-based number, which places pooled blocks before the shooter and game
 * are enabled. PreviewSet decodes the same cells for the preview, and StageTutorialOn shows
 * one-time tutorials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Scratch holder for the CSV cell being decoded, shared by Start, MakeStageBlock and
	/// PreviewSet.
	/// </summary>
	string cell;
	
    public Transform[] blockMakePos;
	
	public int xBlockCount;
	public int itemCount;
	public int[] StarCount;
	public int[] itemNum;
	
	public int stageNum;

    public Text[] stageLevelLabel;

    public BlockMaker _blockMaker;
    public GameManager _gameManager;

    public Sprite[] previewSprite;
    List<Dictionary<string, object>> data;

    public Text[] stageNumLabel;
    public Outline[] stageNumLabelOutLine;
    public GameObject[] stageLock;
    public GameObject[] stageLabel;

    public Image[] stageStarImage;
    public RectTransform[] stageStarImageTransform;
    public Button[] stageStartButton;

    public Sprite starOnSprite;
    public Sprite starOffSprite;

    public Vector2[] starImageSize;

    /// <summary>
    /// Saved stars for 350 stages. Indexes are 0-based while the pref keys are 1-based.
    /// </summary>
    private int[] stageStarCount = new int[350];

    public GameObject firstTouchTutorial;

    public RectTransform stageMoveBox;
    public GameObject[] stageMoveBoxMoveButton;
    public Image[] stageMoveBoxToggle;
    public Sprite[] dot;
    public GameObject[] stageBox;

    private WaitForSeconds stageMoveBoxMoveDelay = new WaitForSeconds(0.01f);

    /// <summary>
    /// Current page of the stage box, taken from its x position divided by -1200.
    /// </summary>
    private int stageMoveBoxNum;

    public GAui stageWindow;
    public Button stageModeStartButton;

    public GameObject previewBack;
    public GAui previewWindow;

    WaitForSeconds stageModeStartDelay = new WaitForSeconds(0.5f);

    public Text previewStageLevelLabel;

    public GameObject pauseButton;

    public GameObject stageTutorialWindow;
    public GameObject[] stageTutorialContents;

    public Image[] previewBlock;

    void Start()
    {
	    for(int i=0; i<stageNumLabel.Length; i++)
	    {
		    // Buttons show 1-based numbers, but StageButtonNumSet binds the 0-based index i.
		    stageNumLabel[i].text = (i + 1).ToString();
            StageButtonNumSet(i);
        }

        // One dictionary per data row, keyed by stage column.
        data = CSVReader.Read("StageData");
		
        cell = data[11]["STAGE" + 1].ToString();

        for (int i = 0; i < stageStarImage.Length; i++)
        {
            stageStarImageTransform[i] = stageStarImage[i].GetComponent<RectTransform>();
        }

        StageButtonSet();

        // Integer division moves the box one 1200-unit page left for each full 25 above 124. For
        // example, 174 gives (50 / 25) * -1200 = -2400, which is page 2.
        stageMoveBox.transform.localPosition = new Vector3((((ObscuredPrefs.GetInt("CLEAR_STAGE", 124) - 124) / 25)* -1200), -110, 0);

        StageMoveBoxContentsCheck();
        StageMoveBoxButtonSet();
    }

    /// <summary>
    /// stageNum holds the 1-based number of the stage last built, while StageModeStart takes a
    /// 0-based index. Passing stageNum therefore starts the following stage: after Stage 3,
    /// StageModeStart(3) builds Stage 4.
    /// </summary>
    public void NextStageStart()
    {
        StageModeStart(stageNum);
    }
	
	/// <summary>
	/// num is the 1-based stage column. Rows used: 0 xBlockCount, 1 itemCount, 2 to 4 star
	/// thresholds, 5 shot count, 6 item digits, and 7 onward one cell per block position.
	/// </summary>
	public void MakeStageBlock(int num)
	{
        stageNum = num;
        _gameManager.Reset();
		
		xBlockCount = (int)data[0]["STAGE" + num.ToString()];
		itemCount = (int)data[1]["STAGE" + num.ToString()];
		
		StarCount[0] = (int)data[2]["STAGE" + num.ToString()];
		StarCount[1] = (int)data[3]["STAGE" + num.ToString()];
		StarCount[2] = (int)data[4]["STAGE" + num.ToString()];

		itemNum = new int[itemCount];
		cell = data[6]["STAGE" + num.ToString()].ToString();
		
        // Each item is one digit minus one, so "312" with itemCount 3 gives 2, 0, 1. A cell
        // shorter than itemCount makes Substring throw.
        for (int i = 0; i < itemNum.Length; i++)
        {
	        itemNum[i] = (int.Parse(cell.Substring(i, 1))) - 1;
        }

        _gameManager._shooterManager.shootCountTotal = (int)data[5]["STAGE" + num.ToString()];
		_gameManager._shooterManager.ShootCountSet();
		
        for (int i = 0; i < blockMakePos.Length; i++)
        {
            cell = data[i + 7]["STAGE" + num.ToString()].ToString();

	        // Cells starting with "1" hold a three-digit count, then a type number from index 4.
	        // For example, "10253" gives blockCount 25 and blockNum 2.
	        if (cell.Substring(0, 1) == "1")
	        {
		        for (int j = 0; j < GameManager.blockPool.Count; j++)
		        {
			        // Takes the first inactive pooled block; blockPool and blockControlPool are
			        // indexed in parallel. If none is free, this position stays empty.
			        if (!GameManager.blockPool[j].activeSelf)
			        {
				        GameManager.blockPool[j].transform.position = blockMakePos[i].position;
				        GameManager.blockPool[j].SetActive(true);

				        GameManager.blockControlPool[j].blockCount = int.Parse(cell.Substring(1, 3));
				        GameManager.blockControlPool[j].blockNum = (int.Parse(cell.Substring(4))) - 1;

				        // Count and type must be assigned before CountSet and ColorSet read them.
				        GameManager.blockControlPool[j].CountSet();
				        GameManager.blockControlPool[j].ColorSet();

				        break;
			        }
		        }
	        }
	        else if(cell == "20000")
	        {
		        // A cell of exactly "20000" takes a block from the separate empty-block pool.
		        for (int j = 0; j < GameManager.emptyBlockPool.Count; j++)
		        {
			        if (!GameManager.emptyBlockPool[j].activeSelf)
			        {
				        GameManager.emptyBlockPool[j].transform.position = blockMakePos[i].position;
				        GameManager.emptyBlockPool[j].SetActive(true);
				      
				        break;
			        }
		        }
	        }
            else
            {
	            for (int j = 0; j < GameManager.blockPool.Count; j++)
	            {
		            if (!GameManager.blockPool[j].activeSelf)
		            {
			            GameManager.blockPool[j].transform.position = blockMakePos[i].position;
			            GameManager.blockPool[j].SetActive(true);

			            // Any other cell subtracts 1000 from its first four digits. For example,
			            // "20053" gives blockCount 1005 and blockNum 2.
			            GameManager.blockControlPool[j].blockCount = int.Parse(cell.Substring(0, 4)) - 1000;
			            GameManager.blockControlPool[j].blockNum = (int.Parse(cell.Substring(4))) - 1;

			            GameManager.blockControlPool[j].CountSet();
			            GameManager.blockControlPool[j].ColorSet();

			            break;
		            }
	            }
            }
        }

        // Runs after the grid cells are placed; then lasers are switched on for items that are
        // active.
        _blockMaker.MakeXBlock();
		
        // itemControlPool.Count also bounds itemPool, so the two lists must match in length.
        for (int i = 0; i < GameManager.itemControlPool.Count; i++)
        {
            if (GameManager.itemPool[i].activeSelf)
            {
                GameManager.itemControlPool[i].LaserColliderOn();
            }
        }
    }
		
	/// <summary>
	/// Each call gives the lambda its own copy of num. Capturing the for-loop variable in Start
	/// directly would leave every button with the loop's final value.
	/// </summary>
	void StageButtonNumSet(int num)
	{
        stageStartButton[num].onClick.AddListener(() => StageModeStart(num));
    }
	
	public void StageButtonSet()
	{
		// CLEAR_STAGE - 123 stages are unlocked, so the default 124 unlocks only the first and 130
		// unlocks seven. stageLock and stageLabel need at least that many entries.
		for(int i=0; i< ObscuredPrefs.GetInt("CLEAR_STAGE", 124) - 123; i++)
		{
	        stageLock[i].SetActive(false);
	        stageLabel[i].SetActive(true);
		}
		
        // Each stage owns three star images at i*3 to i*3+2; starImageSize[0] is the lit size and
        // [1] the unlit size. Saved counts outside 0 to 3 leave the images unchanged.
        for (int i = 0; i < stageStarCount.Length; i++)
        {
            stageStarCount[i] = ObscuredPrefs.GetInt("STAGE_STAR_" + (i + 1).ToString(), 0);
            if (stageStarCount[i] == 3)
            {
                stageStarImage[i * 3].sprite = starOnSprite;
                stageStarImage[(i * 3) + 1].sprite = starOnSprite;
                stageStarImage[(i * 3) + 2].sprite = starOnSprite;

                stageStarImageTransform[i * 3].sizeDelta = starImageSize[0];
                stageStarImageTransform[(i * 3) + 1].sizeDelta = starImageSize[0];
                stageStarImageTransform[(i * 3) + 2].sizeDelta = starImageSize[0];
            }
            else if (stageStarCount[i] == 2)
            {
                stageStarImage[i * 3].sprite = starOnSprite;
                stageStarImage[(i * 3) + 1].sprite = starOnSprite;
                stageStarImage[(i * 3) + 2].sprite = starOffSprite;

                stageStarImageTransform[i * 3].sizeDelta = starImageSize[0];
                stageStarImageTransform[(i * 3) + 1].sizeDelta = starImageSize[0];
                stageStarImageTransform[(i * 3) + 2].sizeDelta = starImageSize[1];
            }
            else if (stageStarCount[i] == 1)
            {
                stageStarImage[i * 3].sprite = starOnSprite;
                stageStarImage[(i * 3) + 1].sprite = starOffSprite;
                stageStarImage[(i * 3) + 2].sprite = starOffSprite;

                stageStarImageTransform[i * 3].sizeDelta = starImageSize[0];
                stageStarImageTransform[(i * 3) + 1].sizeDelta = starImageSize[1];
                stageStarImageTransform[(i * 3) + 2].sizeDelta = starImageSize[1];
            }
            else if (stageStarCount[i] == 0)
            {
                stageStarImage[i * 3].sprite = starOffSprite;
                stageStarImage[(i * 3) + 1].sprite = starOffSprite;
                stageStarImage[(i * 3) + 2].sprite = starOffSprite;

                stageStarImageTransform[i * 3].sizeDelta = starImageSize[1];
                stageStarImageTransform[(i * 3) + 1].sizeDelta = starImageSize[1];
                stageStarImageTransform[(i * 3) + 2].sizeDelta = starImageSize[1];
            }
        }
	}

    public void StageMoveBoxMove(bool right)
    {
        StartCoroutine(StageMoveBoxMoveCoroutine(right));
    }

    /// <summary>
    /// Only the current page and its neighbours stay active. The page index truncates x / -1200, so
    /// mid-slide at x = -1800 it is 1.
    /// </summary>
    public void StageMoveBoxContentsCheck()
    {
        for (int i = 0; i < stageBox.Length; i++)
        {
            stageBox[i].SetActive(false);
        }

        stageMoveBoxNum = (int)(stageMoveBox.localPosition.x / -1200f);

        // Page 0 has no left neighbour and page 13 (x = -15600) has no right one, so pages run
        // from 0 to 13.
        if (stageMoveBoxNum == 0)
        {
            stageBox[0].SetActive(true);
            stageBox[1].SetActive(true);
        }
        else if (stageMoveBoxNum == 13)
        {
            stageBox[12].SetActive(true);
            stageBox[13].SetActive(true);
        }
        else
        {
            stageBox[stageMoveBoxNum].SetActive(true);
            stageBox[stageMoveBoxNum + 1].SetActive(true);
            stageBox[stageMoveBoxNum - 1].SetActive(true);
        }
    }

    /// <summary>
    /// Slides one page in 15 steps of 80 units, which is 1200, with 0.01 s between steps; steps
    /// stop at the bounds 0 and -15600. Contents are checked before the slide, so neighbours show
    /// while it moves, and again after it for the new page.
    /// </summary>
    IEnumerator StageMoveBoxMoveCoroutine(bool right)
    {
        StageMoveBoxContentsCheck();

        if (right)
        {
            for (int i = 0; i < 15; i++)
            {
                if (stageMoveBox.localPosition.x > -15600f)
                {
                    stageMoveBox.localPosition += Vector3.left * 80f;
                    yield return stageMoveBoxMoveDelay;
                }
            }
        }
        else
        {
            for (int i = 0; i < 15; i++)
            {
                if (stageMoveBox.localPosition.x < 0)
                {
                    stageMoveBox.localPosition += Vector3.right * 80f;
                    yield return stageMoveBoxMoveDelay;
                }
            }
        }

        StageMoveBoxContentsCheck();
        StageMoveBoxButtonSet();
    }

    /// <summary>
    /// The exact comparisons work because the box is only set to multiples of 1200 and moved in
    /// steps of 80. Button 0 is hidden on the first page and button 1 on the last.
    /// </summary>
    void StageMoveBoxButtonSet()
    {
        if (stageMoveBox.localPosition.x == 0)
        {
            stageMoveBoxMoveButton[0].SetActive(false);
            stageMoveBoxMoveButton[1].SetActive(true);
        }
        else if (stageMoveBox.localPosition.x == -15600)
        {
            stageMoveBoxMoveButton[0].SetActive(true);
            stageMoveBoxMoveButton[1].SetActive(false);
        }
        else
        {
            stageMoveBoxMoveButton[0].SetActive(true);
            stageMoveBoxMoveButton[1].SetActive(true);
        }

        for (int i = 0; i < stageMoveBoxToggle.Length; i++)
        {
            stageMoveBoxToggle[i].sprite = dot[1];
        }

        // One dot per page; the truncated x is divided by -1200 in integers to pick the lit dot.
        stageMoveBoxToggle[(int)stageMoveBox.localPosition.x / -1200].sprite = dot[0];
    }

    /// <summary>
    /// num is 0-based. Slides out the stage window, runs stageModeStartButton's click listeners,
    /// starts the timed start, and reports num + 1 to _flurryManager and _appsFlyerManager.
    /// </summary>
    public void StageModeStart(int num)
    {
        stageWindow.MoveOut();
        stageModeStartButton.onClick.Invoke();

        StartCoroutine(StageModeStartCoroutine(num));

        _gameManager._flurryManager.StartStageCheck(num + 1);
        _gameManager._appsFlyerManager.StartStageCheck(num + 1);
    }
	
	/// <summary>
	/// Timeline: thresholds and gauge are set at once, the preview appears after 0.5 s and is held
	/// for four more 0.5 s waits, then it moves out. After another 0.5 s the stage is built and
	/// play is enabled, about 3 s in all.
	/// </summary>
	IEnumerator StageModeStartCoroutine(int num)
	{
        stageLevelLabel[1].text = _gameManager._stringManager.stage + " " + (num + 1).ToString();

        StarCount[0] = (int)data[2]["STAGE" + (num + 1).ToString()];
        StarCount[1] = (int)data[3]["STAGE" + (num + 1).ToString()];
        StarCount[2] = (int)data[4]["STAGE" + (num + 1).ToString()];

        for (int i = 0; i < 3; i++)
        {
            // Vector3.right * StarCount[i] is a float vector, so the division is not integer
            // division. Thresholds 10, 20, 40 give 240, 480 and 960, and the third star always
            // sits at 960. A StarCount[2] of 0 would divide by zero in float.
            _gameManager.starGaugeStar[i].localPosition = Vector3.right * StarCount[i] / StarCount[2] * 960f;
        }

        previewBack.SetActive(true);
        // openWindow is -1 while the preview plays and becomes 1 once play starts.
        _gameManager._uiManager.openWindow = -1;

        pauseButton.SetActive(false);

        yield return stageModeStartDelay;

        stageLevelLabel[0].text = _gameManager._stringManager.stage + " " + (num + 1).ToString();
        stageLevelLabel[2].text = _gameManager._stringManager.stage + " " + (num + 1).ToString();

        previewStageLevelLabel.text = _gameManager._stringManager.stage + " " + (num + 1).ToString();

        PreviewSet(num + 1);

        previewWindow.gameObject.SetActive(true);
        previewWindow.MoveIn();

        _gameManager.WindowSoundPlay();

        yield return stageModeStartDelay;
        yield return stageModeStartDelay;
        yield return stageModeStartDelay;
        yield return stageModeStartDelay;

        previewWindow.MoveOut();
        _gameManager.CloseSoundPlay();

        yield return stageModeStartDelay;

        previewBack.SetActive(false);

        MakeStageBlock(num + 1);

        _gameManager._shooterManager.ShootAbleSet(true);

        _gameManager.StartGame(true);

        _gameManager._uiManager.openWindow = 1;

        pauseButton.SetActive(true);

        // num 0 is stage 1, which shows the first-touch hint; Shoot hides it on the first shot.
        if (num == 0)
        {
            firstTouchTutorial.SetActive(true);
        }

        _gameManager.itemUseButtonBox.SetActive(true);

        StageTutorialOn(num + 1);
    }

    /// <summary>
    /// Runs only when the stage is above the saved STAGE_TUTORIAL value, and saves num even for
    /// stages without a tutorial. Because the value only rises, starting stage 5 before stage 4
    /// stores 5 and the stage 4 contents are then not shown. Stages 2, 4 and 9 open window 13 with
    /// their own contents after hiding all others.
    /// </summary>
    public void StageTutorialOn(int num)
    {
        if (num > ObscuredPrefs.GetInt("STAGE_TUTORIAL", 0))
        {
            ObscuredPrefs.SetInt("STAGE_TUTORIAL", num);

            if (num == 2)
            {
                _gameManager._uiManager.OpenWindowSet(13);
                
                for(int i=0; i< stageTutorialContents.Length; i++)
                {
                    stageTutorialContents[i].SetActive(false);
                }

                stageTutorialWindow.SetActive(true);
                stageTutorialContents[2].SetActive(true);
            }
            else if (num == 4)
            {
                _gameManager._uiManager.OpenWindowSet(13);

                for (int i = 0; i < stageTutorialContents.Length; i++)
                {
                    stageTutorialContents[i].SetActive(false);
                }

                stageTutorialWindow.SetActive(true);
                stageTutorialContents[0].SetActive(true);
                stageTutorialContents[1].SetActive(true);
                stageTutorialContents[3].SetActive(true);
            }
            else if (num == 9)
            {
                _gameManager._uiManager.OpenWindowSet(13);

                for (int i = 0; i < stageTutorialContents.Length; i++)
                {
                    stageTutorialContents[i].SetActive(false);
                }

                stageTutorialWindow.SetActive(true);
                stageTutorialContents[4].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Decodes the same cells as MakeStageBlock, but uses only the type number from index 4 as a
    /// sprite index.
    /// </summary>
    void PreviewSet(int num)
    {
        for (int i = 0; i < previewBlock.Length; i++)
        {
            cell = data[i + 7]["STAGE" + num.ToString()].ToString();

            if (cell.Substring(0, 1) == "1")
            {
                previewBlock[i].color = Color.white;
                previewBlock[i].sprite = previewSprite[(int.Parse(cell.Substring(4))) - 1];
            }
            else if (cell == "20000")
            {
                // "20000" cells are made transparent with Color.clear rather than deactivated.
                previewBlock[i].color = Color.clear;
            }
            else
            {
                previewBlock[i].color = Color.white ;
                previewBlock[i].sprite = previewSprite[(int.Parse(cell.Substring(4))) - 1];
            }
        }
    }
}
