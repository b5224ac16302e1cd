/*
 * Runs one level of a grid sliding puzzle: a swipe sends the player sprite sliding cell by cell
 * until a wall, blocker, trap, stop cell or goal halts it, and swiping back the way it came
 * retraces and erases the path. SetupArg picks the mission and cell size, and OnShow clears the
 * shared player state in GameDataMgr and seeds the path with the birth point before OnReset
 * rebuilds the grid items. OnShowAfter then works out the touch rectangle. OnGUI turns a drag into
 * a direction. doScreenslide and the go2NextGrid coroutine then call each other once per cell
 * until a check stops the slide. isPlayingEnd is false while a slide runs and blocks new input
 * until it is set back.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GaldeLio;
using EvroNex;

/// <summary>
/// Level screen; restarting, using help or sliding back past the start all reuse OnShow followed by
/// OnShowAfter instead of reopening the form.
/// </summary>
public class GameForm : Form
{
	/// <summary>
	/// Kinds of reaction popup shown by updateInputExpAnim: HAN on stepping onto a trap, YUN on a
	/// warp or on hitting a blocker, MONEY on picking up gold.
	/// </summary>
	public enum eInputExpAnimType : int
	{
		eIEAT_INIT = 0,
		eIEAT_HAN,
		eIEAT_YUN,
		eIEAT_MONEY,
		eIEAT_MAX,
	}

	/// <summary>
	/// Expression bubbles drawn over the player by updatePlayerExpression; JING is shown when a key
	/// is picked up.
	/// </summary>
	public enum ePlayerExpressionType : int
	{
		ePET_NULL = 0,
		ePET_SUN,
		ePET_JING,
		ePET_XIN,
		ePET_YUN,
	}

	public UILabel m_lblMyMoney;
	public UILabel m_lblMissionTitle;
	public UILabel m_lblStepTitle;
	public UILabel m_lblStepTitleNum1;
	public UILabel m_lblStepTitleNum2;
	public GameObject m_gamePanel;
	public UIItemGrid m_missionGrid;
	public GameObject m_player;
	public GameObject m_playerShadow;
	public GameObject m_playerBeHitSmoke;
	public GameObject m_playerExpression;

	public UITexture mOpenMaskTop;
	public UITexture mOpenMaskBottom;
	public UITexture mOpenMaskLeft;
	public UITexture mOpenMaskRight;

	public UILabel m_lblHelpMoney;
	public UILabel m_lblHelpAds;
	public UILabel m_lblReset;
	public GameObject m_sprFree;
	public GameObject m_sprAds;

	public UITexture m_groundBG;

	public GameObject mInputExpPanel;
	public GameObject mInputExpPlayer;
	public GameObject mExpHan;
	public GameObject mExpYunLeft;
	public GameObject mExpYunRight;
	public GameObject mExpMoney;

	public const float minGridSize = 100;
	/// <summary>
	/// Column count used for the cell size when SetupArg cannot find the mission.
	/// </summary>
	private const uint maxGridColCount = 7;
	/// <summary>
	/// Coins that onClickHelpMoney deducts before showing the help path.
	/// </summary>
	private const uint helpCostMoney = 200;
	/// <summary>
	/// Null when GameDataMgr has no such mission; OnShow, OnReset and doOpenMissionSuc return early
	/// in that case.
	/// </summary>
	private GameDataMgr.missionInfo mMissionInfo;
	/// <summary>
	/// Swipes in the current attempt; counted once per forward swipe however many cells it slides,
	/// and compared with the star conditions.
	/// </summary>
	private uint mStepCount = 0;

	/// <summary>
	/// Screen-pixel corners of the grid set in OnShowAfter; screen y grows upward, so the top-left
	/// y is larger than the bottom-right y.
	/// </summary>
	private Vector2 gridTopLeft = new Vector2(0, 0);
	private Vector2 gridBottomRight = new Vector2(0, 0);

	/// <summary>
	/// Tells OnShowAfter whether to play the cloud-mask opening or hide the masks at once.
	/// </summary>
	private bool bIsNeedCloudOpen = true;
	/// <summary>
	/// Position within the list of sea slots (not a grid index) that holds a drift bottle; -1 means
	/// none, and any value above 0 stops another bottle being placed.
	/// </summary>
	private int haveDriftGridIndex = -1;
	/// <summary>
	/// Zero-based grid index where gold lies, or -1. OnShow does not clear it, so a restart shows
	/// gold on the same cell without rolling again; SetupArg and a pickup reset it.
	/// </summary>
	private int haveGoldGridIndex = -1;

	/// <summary>
	/// Countdown in seconds to the next ear-wiggle while standing; 0 means not armed, and Update
	/// then rolls a new value.
	/// </summary>
	private float catStandTime = 0;
	/// <summary>
	/// Countdown to the longer idle "playing" animation. Unlike catStandTime it is not reset when
	/// the player stops standing, so it keeps counting across stand periods.
	/// </summary>
	private float catLongStandTime = 0;
	/// <summary>
	/// Seconds the expression bubble stays up after its animation finishes; Update resets it to 1
	/// when it hides the bubble.
	/// </summary>
	private float catExpressionLastTime = 1;
	private float driftBottleAppearTime = 0;

	/// <summary>
	/// True while the reaction panel tween is entering; endInputExpAnimEnter uses it to tell the
	/// enter finish from the exit finish.
	/// </summary>
	private bool isEnter = false;
	/// <summary>
	/// Limit each reaction popup to once per attempt; OnShow clears all three.
	/// </summary>
	private bool isHanInputExpShow = false;
	private bool isYunInputExpShow = false;
	private bool isMoneyInputExpShow = false;

	/// <summary>
	/// Direction decided during the current drag; stays nullVector until the finger leaves the
	/// 5-pixel dead zone, and is cleared after the slide starts.
	/// </summary>
	private slideVector currentVector = slideVector.nullVector;
	private Vector2 st = Vector2.zero;
	private Vector2 end = Vector2.zero;
	/// <summary>
	/// Set on mouse-down only when the press lands inside the grid rectangle; drags from outside
	/// are ignored.
	/// </summary>
	private bool isUsableTouch = false;
	/// <summary>
	/// True when no move is running. OnGUI ignores all input while it is false, so every path that
	/// ends a slide must set it back.
	/// </summary>
	private bool isPlayingEnd = true;

	public GameForm()
	{
	}

	/// <summary>
	/// Turns on all four opening masks so the grid is covered until OnShowAfter either animates
	/// them away or hides them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		NGUITools.SetActive(mOpenMaskTop.gameObject, true);
		NGUITools.SetActive(mOpenMaskBottom.gameObject, true);
		NGUITools.SetActive(mOpenMaskLeft.gameObject, true);
		NGUITools.SetActive(mOpenMaskRight.gameObject, true);

		m_lblHelpAds.text = Localization.Get("strHelpAds");
		m_lblReset.text = Localization.Get("strReset");
		m_lblHelpMoney.text = Localization.Get("strHelpAds");
	}

	/// <summary>
	/// Reads the arguments as boxed uint chapter, uint mission and bool cloud flag; unboxing to any
	/// other type throws InvalidCastException.
	/// </summary>
	public override void SetupArg(FormParamter p)
	{
		base.SetupArg(p);

		uint chapterID = (uint)p.mArg0;
		uint missionID = (uint)p.mArg1;
		bIsNeedCloudOpen = (bool)p.mArg2;
		mMissionInfo = GameDataMgr.Instance.getMission(chapterID, missionID);
		if(mMissionInfo != null)
		{
			m_missionGrid.maxPerLine = (int)mMissionInfo.jsonMission.width;
		}
		else
		{
			m_missionGrid.maxPerLine = (int)maxGridColCount;
		}
		// The grid area is 700 units wide, so cells are 700 divided by the column count and
		// truncated: 7 columns give 100, 6 give 116.
		float gridSize = 700f / m_missionGrid.maxPerLine;
		m_missionGrid.cellWidth = m_missionGrid.cellHeight = (int)gridSize;

		// Clears any drift bottle left from an earlier level and resets both indices, so the new
		// level rolls its gold and bottle afresh.
		if(haveDriftGridIndex > 0 && haveDriftGridIndex < m_missionGrid.GetChildList().Count)
		{
			foreach(Transform childTransform in m_missionGrid.GetChildList())
			{
				childTransform.GetComponent<MainGameSlot>().delDriftBottleAnim();
			}
		}
		haveGoldGridIndex = -1;
		haveDriftGridIndex = -1;
		
	}

	/// <summary>
	/// Restarts the attempt: clears the path, demo and help data, hides the player at scale zero
	/// for the birth animation and puts the path's single node on the birth point.
	/// </summary>
	protected override void OnShow()
	{
		base.OnShow();

		if(mMissionInfo == null)
		{
			return;
		}

		m_lblMissionTitle.text = string.Format("LEVEL {0}", mMissionInfo.mOverview.StageID.ToString());

		GameDataMgr.Instance.m_PlayerInfo.Clear();
		GameDataMgr.Instance.m_DemoPlayerInfo.Clear();
		GameDataMgr.Instance.mPlayerHelpPath.Clear();
		isHanInputExpShow = false;
		isYunInputExpShow = false;
		isMoneyInputExpShow = false;

		// Scale zero is the starting point updateBorningAnim grows from; the growth loop runs
		// until the x scale reaches 1.
		m_player.transform.localScale = Vector3.zero;
		isPlayingEnd = true;
		// The path must never be empty while playing; getGridIndexInLastPos and doScreenslide read
		// its last node as the player's cell.
		GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Add(new cPathInfo(mMissionInfo.dBornPoint));
		mStepCount = 0;

		// Backgrounds load from Resources under "Texture/" plus the mission's texture name.
		Texture groundTex = Resources.Load<Texture>("Texture/" + mMissionInfo.mOverview.BackGroundTexture);
		m_groundBG.mainTexture = groundTex;

		// Swaps the player sprite's atlas for the chosen skin; the default atlas is kept when the
		// skin is not found.
		GameDataMgr.cStoreItemInfo storeSkinInfo = GameDataMgr.Instance.getStoreSkinByID(GameDataMgr.Instance.dPlayerSkin);
		if(storeSkinInfo != null)
		{
			UISprite spr = m_player.GetComponent<UISprite>();
			UIAtlas tagAtlas = Resources.Load(storeSkinInfo.strAtlasName, typeof(UIAtlas)) as UIAtlas;
			spr.atlas = tagAtlas;
		}

		InitInputExpAnim();

		m_player.transform.localRotation = Quaternion.Euler(0,0,0);
		m_playerShadow.transform.localRotation = Quaternion.Euler(0,0,0);
		m_playerShadow.transform.localPosition = new Vector3(9, -11, 0);
		setPlayerAnimation("catStand", true, 4);

		NGUITools.SetActive(m_playerBeHitSmoke, false);
		NGUITools.SetActive(m_playerExpression, false);

		GameSoundMgr.Instance.PlayBgMusic ("bgmFightingMusic");

		AppStart.Instance.m_UnityPlugin.DoStartMission(mMissionInfo.mOverview.StageID.ToString());

		// Places or re-shows gold, then OnReset rebuilds the grid items and moves the player to
		// the last path cell.
		updateGoldOnGround();
		OnReset();
	}

	/// <summary>
	/// Finishes the start of an attempt: masks, touch rectangle, birth animation, birth-cell smoke,
	/// tutorial and new-item popups and ad preloading.
	/// </summary>
	protected override void OnShowAfter()
	{
		if(bIsNeedCloudOpen)
		{
			doOpeningAnim();
		}
		else
		{
			NGUITools.SetActive(mOpenMaskTop.gameObject, false);
			NGUITools.SetActive(mOpenMaskBottom.gameObject, false);
			NGUITools.SetActive(mOpenMaskLeft.gameObject, false);
			NGUITools.SetActive(mOpenMaskRight.gameObject, false);
		}

		// The touch rectangle needs the first and last cells, so an empty grid leaves it
		// unchanged.
		if(m_missionGrid.GetChildList().Count <= 0)
		{
			return;
		}
		
		Transform gridFirst = m_missionGrid.GetChildList()[0];
		Vector3 firstPlace = gridFirst.localPosition;
		Transform gridLast = m_missionGrid.GetChildList()[m_missionGrid.GetChildList().Count - 1];
		Vector3 lastPlace = gridLast.localPosition;
		
		// Scale from the 750x1334 design size to the screen, taking the smaller axis so the layout
		// fits; on 1080x1920 the ratios are 1.44 and about 1.439, so 1.439 is used.
		float ratio = Screen.width / 750f < Screen.height / 1334f ? Screen.width / 750f : Screen.height / 1334f;
		// Cell positions are local to a centered UI root, so each is widened by half a cell,
		// shifted by the panel's y offset, scaled and moved by half the screen. This assumes child
		// 0 is the top-left cell and the last child the bottom-right.
		gridTopLeft.x = (firstPlace.x - m_missionGrid.cellWidth / 2f) * ratio + Screen.width / 2f;
		gridTopLeft.y = (firstPlace.y + m_missionGrid.cellHeight / 2f + m_gamePanel.transform.localPosition.y) * ratio + Screen.height / 2f;
		gridBottomRight.x = (lastPlace.x + m_missionGrid.cellWidth / 2f) * ratio + Screen.width / 2f;
		gridBottomRight.y = (lastPlace.y - m_missionGrid.cellHeight / 2f + m_gamePanel.transform.localPosition.y) * ratio + Screen.height / 2f;
		StartCoroutine(updateBorningAnim());

		// Birth cell index in row-major order, y times width plus x, with the smoke facing right.
		updatePlayerRunSmoke((uint)mMissionInfo.dBornPoint.y * mMissionInfo.jsonMission.width + (uint)mMissionInfo.dBornPoint.x, slideVector.right);

		// Tutorial popups appear only on chapter 1 stages 1 and 2 until that stage is completed.
		if (mMissionInfo.mOverview.ChapterID == 1)
		{
			if (mMissionInfo.mOverview.StageID == 1 && !GameDataMgr.Instance.isMissionComplete(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID))
			{
				FormParamter param = new FormParamter((uint)1);
				FormMgr.Instance.pushPopForm("GuideForm", param);
			}
			else if (mMissionInfo.mOverview.StageID == 2 && !GameDataMgr.Instance.isMissionComplete(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID))
			{
				FormParamter param = new FormParamter((uint)2);
				FormMgr.Instance.pushPopForm("GuideForm", param);
			}
		}

		//Load Ads
		if (!AdManager.instance.IsRewardBasedVideoLoad())
		{
			AdManager.instance.LoadRewardBasedVideoCache();
		}
		if (!AdManager.instance.IsInterstitialLoad())
		{
			AdManager.instance.LoadInterstitialCache();
		}

		if (!GameDataMgr.Instance.isMissionComplete(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID))
		{
			// Icon names of four characters or fewer count as no new object, so no popup is shown.
			if (mMissionInfo.mOverview.NewItemIcon.Length > 4)
			{
				FormParamter param = new FormParamter(mMissionInfo.mOverview.NewItemIcon, mMissionInfo.mOverview.NewItemDesc, mMissionInfo.mOverview.StageID);
				FormMgr.Instance.pushPopForm("PopNewObjForm", param);
			}
		}
	}

	/// <summary>
	/// Refreshes the money and step labels and rebuilds every grid item from the mission data,
	/// applying the key state; it is also called after picking up gold.
	/// </summary>
	protected override void OnReset()
	{
		m_lblMyMoney.text = GameDataMgr.Instance.mMyMoney.ToString();
		if(mMissionInfo == null)
		{
			return;
		}

		m_lblStepTitle.text = string.Format(Localization.Get("strStepCount"));
		m_lblStepTitleNum1.text = mStepCount.ToString();
		// The step count turns red once it passes the three-star limit; otherwise it uses the
		// brown RGB(57,47,33).
		if(mStepCount > mMissionInfo.mOverview.StarCondition3)
		{
			m_lblStepTitleNum1.color = Color.red;
		}
		else
		{
			m_lblStepTitleNum1.color = new Color(57.0f / 255, 47.0f / 255, 33.0f / 255);
		}
		m_lblStepTitleNum2.text = string.Format("/{0}", mMissionInfo.mOverview.StarCondition3);

		List<UIItemData> uidListGrid = new List<UIItemData>();
		uidListGrid.Clear();

		uint girdCount = 0;
		// dGridIndex comes from enumeration order while positions map to indices as y times width
		// plus x, so the nested dictionaries must enumerate rows top to bottom and cells left to
		// right.
		foreach (KeyValuePair<uint, Dictionary<uint, GameDataMgr.cGameGridInfo>> pair in mMissionInfo.dicGameGrid)  
		{
			Dictionary<uint, GameDataMgr.cGameGridInfo> grids = pair.Value;
			foreach (KeyValuePair<uint, GameDataMgr.cGameGridInfo> grid in grids)
			{
				GameDataMgr.cGameGridInfo cgg = grid.Value;
				mainGameItem mgi = new mainGameItem();

				mgi.dGridIndex = girdCount++;
				mgi.dPoint = cgg.vecPos;

				// The checks use else-if, so a one-column level marks x=0 only as a left edge, and
				// a one-row level marks y=0 only as an up edge.
				if ((uint)mgi.dPoint.x == 0)
				{
					mgi.isLeftEdge = true;
				}
				else if ((uint)mgi.dPoint.x % mMissionInfo.jsonMission.width == (mMissionInfo.jsonMission.width - 1))
				{
					mgi.isRightEdge = true;
				}

				if ((uint)mgi.dPoint.y == 0)
				{
					mgi.isUpEdge = true;
				}
				else if ((uint)mgi.dPoint.y % mMissionInfo.jsonMission.height == (mMissionInfo.jsonMission.height - 1))
				{
					mgi.isDownEdge = true;
				}

				mgi.mGroundType = cgg.mGT;
				mgi.mObjectType = cgg.mOT;
				// Once the key has been taken, keys are drawn as held and lock blocks as open, so
				// a rebuild mid-attempt keeps the unlocked look.
				if(GameDataMgr.Instance.m_PlayerInfo.mIsGetLock && cgg.mOT == eObjectType.eOT_KEY)
				{
					mgi.mObjectType = eObjectType.eOT_KEY_HAVE;
				}
				if (GameDataMgr.Instance.m_PlayerInfo.mIsGetLock && cgg.mOT == eObjectType.eOT_LOCK_BLOCK)
				{
					mgi.mObjectType = eObjectType.eOT_LOCK_BLOCK_OPEN;
				}
				mgi.mCellSize = m_missionGrid.cellHeight;

				uidListGrid.Add(mgi);
			}
		}

		m_missionGrid.DataProvider = uidListGrid;

		NGUITools.SetActive(m_sprFree, GameDataMgr.Instance.bHaveFreeHelp);
		NGUITools.SetActive(m_sprAds, !GameDataMgr.Instance.bHaveFreeHelp);
		updatePlayer();
	}

	/// <summary>
	/// Birth animation: adds 1/20 to the scale on each pass until x reaches 1. Passes take two
	/// frames while nowFrame is below 30, so the 15 passes that raise nowFrame by 2 are followed by
	/// single-frame passes, about 35 frames in all.
	/// </summary>
	IEnumerator updateBorningAnim()
	{
		setPlayerAnimation("noAnimation", true, 4);
		UISprite sprPlayer = m_player.GetComponent<UISprite>();
		sprPlayer.spriteName = "catStand01";

		uint waitFrame = 30;
		float bornFrame = 20;

		Vector3 bornScale = new Vector3(1.0f / bornFrame, 1.0f / bornFrame, 0.0f);
		uint nowFrame = 0;
		while(m_player.transform.localScale.x < 1.0f)
		{
			if(nowFrame < waitFrame)
			{
				nowFrame++;
				yield return new WaitForEndOfFrame();
			}
			nowFrame++;
			m_player.transform.localScale += bornScale;
			yield return new WaitForEndOfFrame();
		}
		setPlayerAnimation("catStand", true, 4);
	}

	/// <summary>
	/// Shrinks the player by 1/15 per frame for 15 frames, from full size to roughly zero, when it
	/// lands on a stop cell.
	/// </summary>
	IEnumerator updatePlayerScaleSmallAnim()
	{
		setPlayerAnimation("noAnimation", true, 4);
		UISprite sprPlayer = m_player.GetComponent<UISprite>();
		sprPlayer.spriteName = "catStand01";

		uint smallFrame = 15;

		Vector3 smallScale = new Vector3(1.0f / smallFrame, 1.0f / smallFrame, 0.0f);

		while(smallFrame != 0)
		{
			m_player.transform.localScale -= smallScale;
			smallFrame--;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Shows only the left and right masks, restores full alpha and centers all four before the
	/// coroutine slides them apart.
	/// </summary>
	private void doOpeningAnim()
    {
		NGUITools.SetActive(mOpenMaskTop.gameObject, false);
		NGUITools.SetActive(mOpenMaskBottom.gameObject, false);
		NGUITools.SetActive(mOpenMaskLeft.gameObject, true);
		NGUITools.SetActive(mOpenMaskRight.gameObject, true);
		
		mOpenMaskTop.alpha = 1;
		mOpenMaskBottom.alpha = 1;
		mOpenMaskLeft.alpha = 1;
		mOpenMaskRight.alpha = 1;

		mOpenMaskTop.transform.localPosition = Vector3.zero;
		mOpenMaskBottom.transform.localPosition = Vector3.zero;
		mOpenMaskLeft.transform.localPosition = Vector3.zero;
		mOpenMaskRight.transform.localPosition = Vector3.zero;

		StartCoroutine(updateOpeningAnim());
	}

	/// <summary>
	/// Slides the masks 13 units per frame until the top mask has moved its own height; the alpha
	/// step makes opacity reach 0 at the same time. A 1300-high mask takes 100 frames at 0.01 alpha
	/// each, and the side masks move faster by the screen's width-to-height ratio.
	/// </summary>
	IEnumerator updateOpeningAnim()
	{
		float moveStepUpDown = 13;
		float alphaStep = 1 / (mOpenMaskTop.height / moveStepUpDown);
		float moveStepLeftRight = moveStepUpDown * Screen.width / Screen.height;

		while (mOpenMaskTop.transform.localPosition.y < mOpenMaskTop.height)
		{
			mOpenMaskTop.alpha -= alphaStep;
			mOpenMaskBottom.alpha -= alphaStep;
			mOpenMaskLeft.alpha -= alphaStep;
			mOpenMaskRight.alpha -= alphaStep;

			mOpenMaskTop.transform.localPosition += (Vector3.up * moveStepUpDown);
			mOpenMaskBottom.transform.localPosition += (Vector3.down * moveStepUpDown);
			mOpenMaskLeft.transform.localPosition += (Vector3.left * moveStepLeftRight);
			mOpenMaskRight.transform.localPosition += (Vector3.right * moveStepLeftRight);
			yield return new WaitForEndOfFrame();
		}
		NGUITools.SetActive(mOpenMaskTop.gameObject, false);
		NGUITools.SetActive(mOpenMaskBottom.gameObject, false);
		NGUITools.SetActive(mOpenMaskLeft.gameObject, false);
		NGUITools.SetActive(mOpenMaskRight.gameObject, false);
	}

	/// <summary>
	/// Puts the player on the last path cell's slot; an index outside the slot list falls back to
	/// slot 0.
	/// </summary>
	private void updatePlayer()
	{
		if(GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count > 0)
		{
			uint gridIndex = getGridIndexInLastPos();
			List<Transform> listChild = m_missionGrid.GetChildList();
			if(gridIndex >= listChild.Count)
			{
				gridIndex = 0;
			}
			Transform lastItem = listChild[(int)gridIndex];
			m_player.transform.localPosition = lastItem.localPosition;
		}
	}

	/// <summary>
	/// Keeps the facing after a move by reading "Up" or "Down" from the current animation prefix;
	/// anything else becomes the side-facing stand.
	/// </summary>
	private void updatePlayerStandAnim()
	{
		UISpriteAnimation UISAnim = m_player.GetComponent<UISpriteAnimation>();
		if(UISAnim.namePrefix.Contains("Up"))
		{
			setPlayerAnimation("catUpStand", true, 4);
		}
		else if(UISAnim.namePrefix.Contains("Down"))
		{
			setPlayerAnimation("catDownStand", true, 4);
		}
		else
		{
			setPlayerAnimation("catStand", true, 4);
		}
		
	}

	/// <summary>
	/// There is no up-facing ear animation, so an up-facing player keeps standing.
	/// </summary>
	private void updatePlayerRockingEarAnim()
	{
		UISpriteAnimation UISAnim = m_player.GetComponent<UISpriteAnimation>();
		if(UISAnim.namePrefix.Contains("Up"))
		{
			return;
		}
		else if(UISAnim.namePrefix.Contains("Down"))
		{
			setPlayerAnimation("catDownRockingEar", false, 10);
		}
		else
		{
			setPlayerAnimation("catRockingEar", false, 10);
		}
	}

	private void updatePlayerPlayingAnim()
	{
		UISpriteAnimation UISAnim = m_player.GetComponent<UISpriteAnimation>();
		if(UISAnim.namePrefix.Contains("Up"))
		{
			setPlayerAnimation("catUpPlaying", false, 10);
		}
		else if(UISAnim.namePrefix.Contains("Down"))
		{
			setPlayerAnimation("catDownPlaying", false, 10);
		}
		else
		{
			setPlayerAnimation("catPlaying", false, 10);
		}
	}

	/// <summary>
	/// Scale is forced to 1 here, which also undoes the birth, shrink and warp scaling. Left is the
	/// side animation mirrored by a 180° Y rotation, and vertical moves turn the shadow by 90°.
	/// </summary>
	private void updatePlayerMoveAnim(slideVector inVec)
	{
		m_player.transform.localScale = Vector3.one;
		switch(inVec)
		{
		case slideVector.up:
			setPlayerAnimation("catUpMove", true, 20);
			m_player.transform.localRotation = Quaternion.Euler(0,0,0);
			m_playerShadow.transform.localRotation = Quaternion.Euler(0,0,90);
			m_playerShadow.transform.localPosition = new Vector3(0, -6, 0);
			break;
		case slideVector.down:
			setPlayerAnimation("catDownMove", true, 20);
			m_player.transform.localRotation = Quaternion.Euler(0,0,0);
			m_playerShadow.transform.localRotation = Quaternion.Euler(0,0,90);
			m_playerShadow.transform.localPosition = new Vector3(0, -6, 0);
			break;
		case slideVector.left:
			setPlayerAnimation("catMove", true, 20);
			m_player.transform.localRotation = Quaternion.Euler(0,180,0);
			m_playerShadow.transform.localRotation = Quaternion.Euler(0,0,0);
			m_playerShadow.transform.localPosition = new Vector3(9, -11, 0);
			break;
		case slideVector.right:
			setPlayerAnimation("catMove", true, 20);
			m_player.transform.localRotation = Quaternion.Euler(0,0,0);
			m_playerShadow.transform.localRotation = Quaternion.Euler(0,0,0);
			m_playerShadow.transform.localPosition = new Vector3(9, -11, 0);
			break;
		// nullVector only resets the rotation and returns before the expression bubble is hidden.
		default:
			m_player.transform.localRotation = Quaternion.Euler(0,0,0);
			return;
		}

		NGUITools.SetActive(m_playerExpression, false);
	}

	private void updatePlayerBeHitAnim()
	{
		UISpriteAnimation UISAnim = m_player.GetComponent<UISpriteAnimation>();
		if(UISAnim.namePrefix.Contains("Up"))
		{
			setPlayerAnimation("catUpBeHit", false, 40);
		}
		else if(UISAnim.namePrefix.Contains("Down"))
		{
			setPlayerAnimation("catDownBeHit", false, 40);
		}
		else
		{
			setPlayerAnimation("catBeHit", false, 40);
		}
	}

	/// <summary>
	/// Every player animation goes through here; Update treats a finished non-looping animation as
	/// the cue to go back to standing.
	/// </summary>
	private void setPlayerAnimation(string inAnimaNamePrefix, bool isLoop, int inframesPerSecond)
	{
		UISpriteAnimation UIAnim = m_player.GetComponent<UISpriteAnimation>();
		UIAnim.namePrefix = inAnimaNamePrefix;
		UIAnim.loop = isLoop;
		UIAnim.framesPerSecond = inframesPerSecond;
		UIAnim.Play();
	}

	private void pausePlayerAnimation(bool isPause)
	{
		UISpriteAnimation UIAnim = m_player.GetComponent<UISpriteAnimation>();
		if(isPause)
		{
			UIAnim.Pause();
		}
		else
		{
			UIAnim.Play();
		}
	}

	/// <summary>
	/// Places the smoke 40 units toward the side that was hit and turns it to face that way; Update
	/// hides it once its non-looping animation stops.
	/// </summary>
	private void updatePlayerBeHitSmoke(slideVector inVec)
	{
		switch(inVec)
		{
		case slideVector.up:
			m_playerBeHitSmoke.transform.localPosition = new Vector3(0, 40, 0);
			m_playerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, 90);
			break;
		case slideVector.down:
			m_playerBeHitSmoke.transform.localPosition = new Vector3(0, -40, 0);
			m_playerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, -90);
			break;
		case slideVector.left:
		case slideVector.right:
			m_playerBeHitSmoke.transform.localPosition = new Vector3(40, 0, 0);
			m_playerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, 0);
			break;
		}

		NGUITools.SetActive(m_playerBeHitSmoke, true);
		UISpriteAnimation UIAnim = m_playerBeHitSmoke.GetComponent<UISpriteAnimation>();
		UIAnim.Play();
	}

	private void updatePlayerExpression(GameForm.ePlayerExpressionType inType, slideVector inVec, bool isRightEdge)
	{
		float Min = 1;
        float Max = 100f;
        // Chance is uniform in [1,100), so values under 30 skip the bubble about 29% of the time.
        double chance = GameDataMgr.Instance.mRandomer.NextDouble() * (Max - Min) + Min;
		if(chance < 30)
		{
			return;
		}

		string strPrex = string.Empty;
		int nFPS = 0;
		UISprite sprite = m_playerExpression.GetComponent<UISprite>();

		switch(inVec)
		{
		case slideVector.up:
			sprite.transform.localPosition = new Vector3(50, 67, 0);
			break;
		case slideVector.down:
			sprite.transform.localPosition = new Vector3(45, 20, 0);
			break;
		case slideVector.left:
		case slideVector.right:
			// Beside a right edge the bubble is drawn above the player instead of to its right.
			if(isRightEdge)
			{
				sprite.transform.localPosition = new Vector3(0, 50, 0);
			}
			else
			{
				sprite.transform.localPosition = new Vector3(70, 50, 0);
			}
			break;
		default:
			sprite.transform.localPosition = new Vector3(70, 50, 0);
			break;
		}

		switch(inType)
		{
		case GameForm.ePlayerExpressionType.ePET_SUN:
			sprite.spriteName = "icon_bq_sun_01";
			strPrex = "icon_bq_sun_";
			nFPS = 10;
			break;
		case GameForm.ePlayerExpressionType.ePET_JING:
			sprite.spriteName = "icon_jing01";
			strPrex = "icon_jing";
			nFPS = 5;
			break;
		case GameForm.ePlayerExpressionType.ePET_XIN:
			sprite.spriteName = "icon_xin_01";
			strPrex = "icon_xin_";
			nFPS = 10;
			break;
		case GameForm.ePlayerExpressionType.ePET_YUN:
			sprite.spriteName = "icon_yun01";
			strPrex = "icon_yun";
			nFPS = 10;
			break;
		default:
			isPlayingEnd = true;
			return;
		}

		NGUITools.SetActive(m_playerExpression, true);
		UISpriteAnimation UIAnim = m_playerExpression.GetComponent<UISpriteAnimation>();
		UIAnim.namePrefix = strPrex;
		UIAnim.loop = false;
		UIAnim.framesPerSecond = nFPS;
		UIAnim.Play();
	}

	/// <summary>
	/// updateObjBlockBeHint, updateObjReachScale, updateObjTrap and updatePlayerRunSmoke all ignore
	/// grid indices at or past the slot count.
	/// </summary>
	private void updateObjBlockBeHint(slideVector inVec, uint inGridIndex)
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		if(inGridIndex < listChild.Count)
		{
			Transform childTransform = listChild[(int)inGridIndex];
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.BlockBeHint(inVec);
		}
	}

	private void updateObjReachScale(uint inGridIndex)
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		if(inGridIndex < listChild.Count)
		{
			Transform childTransform = listChild[(int)inGridIndex];
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.reachScale(0.03f);
		}
	}

	private void updateObjTrap(uint inGridIndex, bool isOn, slideVector inVec)
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		if(inGridIndex < listChild.Count)
		{
			Transform childTransform = listChild[(int)inGridIndex];
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.trapAnim(inVec, isOn);
			// Only switching a trap on shows the sweat popup; switching it off while backing out
			// shows nothing.
			if(isOn)
			{
				updateInputExpAnim(GameForm.eInputExpAnimType.eIEAT_HAN, false);
			}
		}
	}

	private void updatePlayerRunSmoke(uint inGridIndex, slideVector inVec)
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		if(inGridIndex < listChild.Count)
		{
			Transform childTransform = listChild[(int)inGridIndex];
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.updateStartRunSmoke(inVec);
		}
	}

	private void stopPlayerRunSmoke()
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		foreach(Transform childTransform in listChild)
		{
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.stopRunSmoke();
		}
	}

	private void updateAllLine()
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		foreach(Transform childTransform in listChild)
		{
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.updateLine();
		}
	}

	/// <summary>
	/// Rebuilds mPlayerHelpPath from mHelpPath, whose entries are one-based grid indices; 0 and
	/// values past the slot count are skipped. Each aligned pair of cells adds a straight run of
	/// nodes, and pairs in neither the same row nor the same column add nothing.
	/// </summary>
	private void updateHelpLine()
	{
		GameDataMgr.Instance.mPlayerHelpPath.Clear();
		List<mainGameItem> listItem = new List<mainGameItem>();

		List<Transform> listChild = m_missionGrid.GetChildList();
		foreach(uint girdIndex in mMissionInfo.mHelpPath)
		{
			if(girdIndex == 0 || girdIndex > listChild.Count)
			{
				continue;
			}
			Transform childTransform = listChild[(int)girdIndex - 1];
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			mainGameItem mgi = thisGirdSlot.mgi;
			listItem.Add(mgi);
		}

		if(listItem.Count >= 2)
		{
			bool isHelpStart = true;
			for (int i = 0; i < (listItem.Count - 1); i++) 
			{
				Vector2 startVec2 = listItem[i].dPoint;
				Vector2 endVec2 = listItem[i + 1].dPoint;
				// Two consecutive cells of the same transfer type are the two ends of a warp, so
				// only the destination cell is added as a single direction-less node.
				if(listItem[i].mObjectType == listItem[i + 1].mObjectType)
				{
					if(	listItem[i].mObjectType == eObjectType.eOT_TRANSFER1 || listItem[i].mObjectType == eObjectType.eOT_TRANSFER2 ||
						listItem[i].mObjectType == eObjectType.eOT_TRANSFER3 || listItem[i].mObjectType == eObjectType.eOT_TRANSFER4 ||
						listItem[i].mObjectType == eObjectType.eOT_TRANSFER5)
					{
						addHelpPathNodeInfo(slideVector.nullVector, listItem[i+1], (int)endVec2.x, (int)endVec2.x);
						continue;
					}
				}

				if(startVec2.y == endVec2.y)
				{
					if(startVec2.x > endVec2.x)
					{
						// Only the first run includes its start cell; later runs begin one cell on
						// because the previous run already ended there. For (0,0), (3,0), (3,2)
						// the nodes are x 0 to 3 on row 0, then y 1 to 2 in column 3.
						if(!isHelpStart)
							addHelpPathNodeInfo(slideVector.left, listItem[i], (int)startVec2.x - 1, (int)endVec2.x);
						else
							addHelpPathNodeInfo(slideVector.left, listItem[i], (int)startVec2.x, (int)endVec2.x);
						isHelpStart = false;
					}
					else if(startVec2.x < endVec2.x)
					{
						if(!isHelpStart)
							addHelpPathNodeInfo(slideVector.right, listItem[i], (int)startVec2.x + 1, (int)endVec2.x);
						else
							addHelpPathNodeInfo(slideVector.right, listItem[i], (int)startVec2.x, (int)endVec2.x);
						isHelpStart = false;
					}
				}
				else if(startVec2.x == endVec2.x)
				{
					if(startVec2.y > endVec2.y)
					{
						if(!isHelpStart)
							addHelpPathNodeInfo(slideVector.up, listItem[i], (int)startVec2.y - 1, (int)endVec2.y);
						else
							addHelpPathNodeInfo(slideVector.up, listItem[i], (int)startVec2.y, (int)endVec2.y);
						isHelpStart = false;
					}
					else if(startVec2.y < endVec2.y)
					{
						if(!isHelpStart)
							addHelpPathNodeInfo(slideVector.down, listItem[i], (int)startVec2.y + 1, (int)endVec2.y);
						else
							addHelpPathNodeInfo(slideVector.down, listItem[i], (int)startVec2.y, (int)endVec2.y);
						isHelpStart = false;
					}
				}
			}
		}

		// After the help path is rebuilt every slot redraws its line.
		GameDataMgr.Instance.updateHelpLineStatus();

		foreach(Transform childTransform in listChild)
		{
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.updateLine();
		}
	}

	/// <summary>
	/// Adds one help node per cell from start to end inclusive, counting down when start is above
	/// end; equal values add a single node.
	/// </summary>
	private void addHelpPathNodeInfo(slideVector inVec, mainGameItem nowItem, int start, int end)
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		for(int t = start; start > end ? t >= end : t <= end; t += start > end ? -1 : 1)
		{
			// Before each new node, the previous node gets an outgoing mark in this direction, but
			// only once the list already holds more than one node.
			if(GameDataMgr.Instance.mPlayerHelpPath.Count > 1)
			{
				cPathInfo lastPathInfo = GameDataMgr.Instance.mPlayerHelpPath[GameDataMgr.Instance.mPlayerHelpPath.Count - 1];
				lastPathInfo.addHelpGoPathNode(inVec);
				lastPathInfo.addHelpGoPathNode(slideVector.nullVector);
			}

			cPathInfo newPathInfo = null;
			if(inVec == slideVector.left || inVec == slideVector.right)
			{
				newPathInfo = new cPathInfo(new Vector2(t, nowItem.dPoint.y));
			}
			else if(inVec == slideVector.up || inVec == slideVector.down)
			{
				newPathInfo = new cPathInfo(new Vector2(nowItem.dPoint.x, t));
			}
			else
			{
				newPathInfo = new cPathInfo(new Vector2(nowItem.dPoint.x, nowItem.dPoint.y));
			}

			// Object types come from the slot at y times width plus x; positions past the slot
			// list get eOT_NULL.
			uint index = mMissionInfo.jsonMission.width * (uint)newPathInfo.mPos.y + (uint)newPathInfo.mPos.x;
			if(index < listChild.Count)
			{
				Transform childTransform = listChild[(int)index];
				MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
				newPathInfo.mObjectType = thisGirdSlot.mgi.mObjectType;
			}
			else
			{
				newPathInfo.mObjectType = eObjectType.eOT_NULL;
			}
			newPathInfo.mPassVec = inVec;

			// The very first help node gets an outgoing mark; every later node gets an incoming
			// mark.
			if(GameDataMgr.Instance.mPlayerHelpPath.Count == 0)
			{
				newPathInfo.addHelpGoPathNode(inVec);
			}
			else
			{
				newPathInfo.addHelpComePathNode(inVec);
			}
			GameDataMgr.Instance.mPlayerHelpPath.Add(newPathInfo);
		}
	}

	/// <summary>
	/// Stars: 3 at or under StarCondition3 steps, 2 at or under StarCondition2, otherwise 1. With
	/// limits 10 and 15, 12 steps give 2 stars and 16 give 1.
	/// </summary>
	private void doOpenMissionSuc()
	{
		if(mMissionInfo == null)
		{
			return;
		}

		uint star = 1;
		if(mStepCount <= mMissionInfo.mOverview.StarCondition3)
		{
			star = 3;
		}
		else if(mStepCount <= mMissionInfo.mOverview.StarCondition2)
		{
			star = 2;
		}
		
		// Read before CompleteMission so the success form can tell a first clear from a replay.
		bool bLastComplete = GameDataMgr.Instance.isMissionComplete(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID);
		GameDataMgr.Instance.CompleteMission(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID, star);
		FormParamter param = new FormParamter(mMissionInfo.mOverview.ChapterID, mMissionInfo.mOverview.StageID, bLastComplete, star);
		FormMgr.Instance.pushForm("MissionSucForm", param);
		AppStart.Instance.m_UnityPlugin.DoFinishMission(mMissionInfo.mOverview.StageID.ToString());
		AppStart.Instance.m_UnityPlugin.DoEventPass("MissionComplete", mMissionInfo.mOverview.StageID.ToString(), star.ToString());
	}

	/// <summary>
	/// Per frame: hides finished smoke, keeps a finished expression for one more second, returns to
	/// standing after any non-looping player animation, and runs the idle timers while a stand
	/// animation plays.
	/// </summary>
	protected override void Update()
	{
		UISpriteAnimation UISAnim = m_playerBeHitSmoke.GetComponent<UISpriteAnimation>();
		if(!UISAnim.loop && !UISAnim.isPlaying)
		{
			NGUITools.SetActive(m_playerBeHitSmoke, false);
		}

		UISpriteAnimation UIAnimExpression = m_playerExpression.GetComponent<UISpriteAnimation>();
		if (m_playerExpression.activeInHierarchy && !UIAnimExpression.loop && !UIAnimExpression.isPlaying)
		{
			catExpressionLastTime -= Time.deltaTime;
			if(catExpressionLastTime < 0)
			{
				NGUITools.SetActive(m_playerExpression, false);
				catExpressionLastTime = 1f;
			}
		}

		UISpriteAnimation UISAnimPlayer = m_player.GetComponent<UISpriteAnimation>();
		if(!UISAnimPlayer.loop && !UISAnimPlayer.isPlaying)
		{
			updatePlayerStandAnim();
		}

		if(UISAnimPlayer.isPlaying && (UISAnimPlayer.namePrefix.Equals("catStand") || 
									   UISAnimPlayer.namePrefix.Equals("catUpStand") ||
									   UISAnimPlayer.namePrefix.Equals("catDownStand")))
		{
			// Next(1,5) yields 1 to 4 whole seconds to the ear-wiggle. Once the wiggle starts the
			// prefix is no longer a stand one, so the else branch clears this timer.
			if(catStandTime == 0)
			{
				System.Random random = new System.Random();
				catStandTime = random.Next(1, 5);
			}

			catStandTime -= Time.deltaTime;
			if(catStandTime <= 0)
			{
				catStandTime = 0;
				updatePlayerRockingEarAnim();
			}

			if(catLongStandTime == 0)
			{
				System.Random random = new System.Random();
				// Next(10,20) yields 10 to 19 seconds to the longer idle animation.
				catLongStandTime = random.Next(10, 20);
			}

			catLongStandTime -= Time.deltaTime;
			if(catLongStandTime <= 0)
			{
				catLongStandTime = 0;
				updatePlayerPlayingAnim();
			}

			if(driftBottleAppearTime == 0)
            {
                System.Random random = new System.Random();
				// Next(300,500) divided by 100 gives 3.00 to 4.99 seconds between drift bottle
				// rolls.
				driftBottleAppearTime = random.Next(300, 500) / 100f;
            }

			driftBottleAppearTime -= Time.deltaTime;
			if(driftBottleAppearTime <= 0)
			{
				driftBottleAppearTime = 0;
				updateDriftBottleInSea();
			}
		}
		else
		{
			catStandTime = 0;
		}
	}

	/// <summary>
	/// Gathers every slot whose object or ground is sea and, with a 15 in 100 chance, starts a
	/// bottle on one of them.
	/// </summary>
	public void updateDriftBottleInSea()
	{
		if(haveDriftGridIndex > 0)
			return;
		
		List<Transform> listChild = m_missionGrid.GetChildList();
		List<MainGameSlot> driftList = new List<MainGameSlot>();
		driftList.Clear();
		foreach(Transform childTransform in listChild)
		{
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			if(thisGirdSlot == null || thisGirdSlot.mgi == null)
			{
				continue;
			}
			if(thisGirdSlot.mgi.mObjectType == eObjectType.eOT_BLOCK_SEA1 || 
			   thisGirdSlot.mgi.mObjectType == eObjectType.eOT_BLOCK_SEA2 || 
			   thisGirdSlot.mgi.mGroundType == eGroundType.eGT_SEA1 ||  
			   thisGirdSlot.mgi.mGroundType == eGroundType.eGT_SEA2)
			{
				driftList.Add(thisGirdSlot);
			}
		}

		int haveDriftRate = GameDataMgr.Instance.mRandomer.Next(0, 100);
		int needDriftRate = 15;
		
		if(haveDriftRate < needDriftRate && driftList.Count > 1)
		{
			// Next(1, count) never picks position 0, which is why more than one sea slot is
			// required.
			int useSlot = GameDataMgr.Instance.mRandomer.Next(1, driftList.Count);
			haveDriftGridIndex = useSlot;
			driftList[useSlot].doDriftBottleAnim();
		}
	}

	/// <summary>
	/// Clears gold from all slots, then re-shows gold that is already placed, or else rolls whether
	/// to place it on the mission's one-based DiamondGridIndex.
	/// </summary>
	public void updateGoldOnGround()
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		foreach(Transform childTransform in listChild)
		{
			MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
			thisGirdSlot.doGroundGoldDisappear3();
		}

		if (haveGoldGridIndex >= 0)
		{
			MainGameSlot thisGirdSlot = listChild[haveGoldGridIndex].GetComponent<MainGameSlot>();
			thisGirdSlot.doGoldOnGround(mMissionInfo.mOverview.DiamondCount);
			return;
		}
		int haveGoldRate = GameDataMgr.Instance.mRandomer.Next(0, 100);
		uint needGoldRate = 0;
		// DiamondProb above 100 means gold is certain on the first entry to the stage and
		// DiamondProb minus 100 percent afterwards; 130 gives 100% once, then 30%. Values up to
		// 100 are plain percentages.
		if(mMissionInfo.mOverview.DiamondProb > 100)
		{
			if(!GameDataMgr.Instance.isHaveEnterMission(mMissionInfo.mOverview.StageID))
			{
				needGoldRate = 100;
				GameDataMgr.Instance.addEnterMission(mMissionInfo.mOverview.StageID);
			}
			else
			{
				needGoldRate = mMissionInfo.mOverview.DiamondProb - 100;
			}
		}
		else
		{
			needGoldRate = mMissionInfo.mOverview.DiamondProb;
		}

		if(haveGoldRate < needGoldRate)
		{
			if( (mMissionInfo.mOverview.DiamondGridIndex - 1) >= listChild.Count)
			{
				return;
			}
			haveGoldGridIndex = (int)mMissionInfo.mOverview.DiamondGridIndex - 1;
			MainGameSlot thisGirdSlot = listChild[haveGoldGridIndex].GetComponent<MainGameSlot>();
			thisGirdSlot.doGoldOnGround(mMissionInfo.mOverview.DiamondCount);
		}
	}

	public void InitInputExpAnim()
	{
		NGUITools.SetActive(mInputExpPanel, false);
	}

	/// <summary>
	/// Runs at the end of each panel tween. After the enter it waits 2 seconds and plays the exit
	/// in reverse at two thirds of the duration; after the exit it hides the panel and multiplies
	/// the duration back by 1.5.
	/// </summary>
	public void endInputExpAnimEnter()
	{
		TweenPosition twInputExpPanel = mInputExpPanel.GetComponent<TweenPosition>();

		if(!isEnter)
		{
			NGUITools.SetActive(mInputExpPanel, false);
			twInputExpPanel.duration *= 1.5f;
			return;
		}

		twInputExpPanel.delay = 2f;
		twInputExpPanel.duration /= 1.5f;
		twInputExpPanel.PlayReverse();
		isEnter = false;

		UISpriteAnimation UIAnim = mInputExpPlayer.GetComponent<UISpriteAnimation>();
		UIAnim.Play();
	}

	public void updateInputExpAnim(GameForm.eInputExpAnimType inType, bool isBack = false)
	{
		float Min = 1;
        float Max = 100f;
        // NextDouble is below 1, so chance stays under 100: HAN and MONEY always pass this roll
        // and YUN passes only at 20 or below, about 19% of the time.
        double chance = GameDataMgr.Instance.mRandomer.NextDouble() * (Max - Min) + Min;
		if(inType == eInputExpAnimType.eIEAT_HAN && chance > 100f)
		{
			return;
		}
		else if(inType == eInputExpAnimType.eIEAT_YUN && chance > (100f / 5))
		{
			return;
		}
		else if(inType == eInputExpAnimType.eIEAT_MONEY && chance > 100f)
		{
			return;
		}

		// Each kind shows at most once per attempt.
		if(inType == eInputExpAnimType.eIEAT_HAN && isHanInputExpShow)
		{
			return;
		}
		else if(inType == eInputExpAnimType.eIEAT_YUN && isYunInputExpShow)
		{
			return;
		}
		else if(inType == eInputExpAnimType.eIEAT_MONEY && isMoneyInputExpShow)
		{
			return;
		}

		UISpriteAnimation UIAnim = mInputExpPlayer.GetComponent<UISpriteAnimation>();
		UIAnim.loop = false;

		// Restarts the panel tween from its start and sets isEnter so the next tween finish starts
		// the exit.
		NGUITools.SetActive(mInputExpPanel, true);
		TweenPosition twInputExpPanel = mInputExpPanel.GetComponent<TweenPosition>();
		twInputExpPanel.delay = 0;
		twInputExpPanel.ResetToBeginning();
		twInputExpPanel.tweenFactor = 0;
		twInputExpPanel.PlayForward();
		isEnter = true;

		switch(inType)
		{
		case GameForm.eInputExpAnimType.eIEAT_HAN:
			UISprite spriteHan = mInputExpPlayer.GetComponent<UISprite>();
			spriteHan.spriteName = "cat_liuhan_01";
			TweenPosition twPositionHan = mInputExpPlayer.GetComponent<TweenPosition>();
			twPositionHan.ResetToBeginning();
			UIAnim.namePrefix = "cat_liuhan_";
			UIAnim.framesPerSecond = 5;
			NGUITools.SetActive(mExpHan, true);
			TweenPosition twExpHan = mExpHan.GetComponent<TweenPosition>();
			twExpHan.ResetToBeginning();
			twExpHan.PlayForward();
			TweenAlpha twExpHanAlpha = mExpHan.GetComponent<TweenAlpha>();
			twExpHanAlpha.ResetToBeginning();
			twExpHanAlpha.PlayForward();
			NGUITools.SetActive(mExpYunLeft, false);
			NGUITools.SetActive(mExpYunRight, false);
			NGUITools.SetActive(mExpMoney, false);
			isHanInputExpShow = true;
			break;
		case GameForm.eInputExpAnimType.eIEAT_YUN:
			UISprite spriteYun = mInputExpPlayer.GetComponent<UISprite>();
			spriteYun.spriteName = "cat_yun_01";
			TweenPosition twPositionYun = mInputExpPlayer.GetComponent<TweenPosition>();
			twPositionYun.ResetToBeginning();
			twPositionYun.PlayForward();
			UIAnim.namePrefix = "cat_yun_";
			UIAnim.framesPerSecond = 2;
			NGUITools.SetActive(mExpHan, false);
			NGUITools.SetActive(mExpYunLeft, true);
			TweenRotation twRotationYunLeft = mExpYunLeft.GetComponent<TweenRotation>();
			twRotationYunLeft.ResetToBeginning();
			twRotationYunLeft.PlayForward();
			NGUITools.SetActive(mExpYunRight, true);
			TweenRotation twRotationYunRight = mExpYunRight.GetComponent<TweenRotation>();
			twRotationYunRight.ResetToBeginning();
			twRotationYunRight.PlayForward();
			NGUITools.SetActive(mExpMoney, false);
			isYunInputExpShow = true;
			break;
		case GameForm.eInputExpAnimType.eIEAT_MONEY:
			UISprite spriteMoney = mInputExpPlayer.GetComponent<UISprite>();
			spriteMoney.spriteName = "cat_money_01";
			TweenPosition twPositionMoney = mInputExpPlayer.GetComponent<TweenPosition>();
			twPositionMoney.ResetToBeginning();
			UIAnim.namePrefix = "no_cat_animation_";
			NGUITools.SetActive(mExpHan, false);
			NGUITools.SetActive(mExpYunLeft, false);
			NGUITools.SetActive(mExpYunRight, false);
			NGUITools.SetActive(mExpMoney, true);
			isMoneyInputExpShow = true;
			break;
		}
	}

	/// <summary>
	/// Collects the gold: adds DiamondCount to the money, saves, clears the gold index so it is not
	/// re-shown, and runs OnReset to refresh the money label.
	/// </summary>
	public void updateStartGroundGoldDisappear()
	{
		List<Transform> listChild = m_missionGrid.GetChildList();
		MainGameSlot thisGirdSlot = listChild[(int)mMissionInfo.mOverview.DiamondGridIndex - 1].GetComponent<MainGameSlot>();
		thisGirdSlot.doGroundGoldDisappear1();
		GameDataMgr.Instance.mMyMoney += mMissionInfo.mOverview.DiamondCount;
		GameDataMgr.Instance.SaveGameData();
		haveGoldGridIndex = -1;
		this.OnReset();
	}

	/// <summary>
	/// Row-major index: width 7 and position (3,2) give 2*7+3 = 17. Returns 0 with no mission;
	/// callers check the result against the slot count.
	/// </summary>
	public uint getGridIndexByPos(Vector2 inPos)
	{
		if(mMissionInfo == null)
		{
			return 0;
		}

		return ((uint)inPos.y * mMissionInfo.jsonMission.width) + (uint)inPos.x;
	}

	/// <summary>
	/// An empty path counts as cell 0.
	/// </summary>
	public uint getGridIndexInLastPos()
    {
        if(GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count == 0)
        {
            return 0;
        }
        else
        {
			cPathInfo mPathInfoLast = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1];
			return getGridIndexByPos(mPathInfoLast.mPos);
        }
    }

	public void onClickReturn()
    {
		// Play click sound
		GameSoundMgr.Instance.PlaySound ("SoundClick_GameForm_onClickReturn");

		FormMgr.Instance.pushForm("MissionSelector", null);

		AppStart.Instance.m_UnityPlugin.DoEventClick("GameForm_onClickReturn", mMissionInfo.mOverview.StageID.ToString());
	}

	public void onClickHelpAds()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_GameForm_onClickHelp");
        // The free help is used up and saved before the path is shown; otherwise a help video ad
        // is requested.
        if(GameDataMgr.Instance.bHaveFreeHelp)
        {
            GameDataMgr.Instance.bHaveFreeHelp = false;
			GameDataMgr.Instance.SaveGameData();
			DoHelpLine();
        }
        else
        {
			GameAdsMgr.Instance.PlayVideoAds(GameAdsMgr.eVideoAdsType.eVAT_HELP);
        }

		AppStart.Instance.m_UnityPlugin.DoEventClick("GameForm_onClickHelpAds", mMissionInfo.mOverview.StageID.ToString());
    }

    public void onClickHelpMoney()
    {
        // Below 200 coins only a message popup is shown and nothing is deducted.
        if(GameDataMgr.Instance.mMyMoney < helpCostMoney)
        {
			FormParamter param = new FormParamter(Localization.Get("strMsgMonyNoEnough2Help"));
			FormMgr.Instance.pushPopForm("PopMsgForm", param);
            return;
        }
        GameDataMgr.Instance.mMyMoney -= helpCostMoney;
		GameDataMgr.Instance.SaveGameData();
		DoHelpLine();

		AppStart.Instance.m_UnityPlugin.DoEventClick("GameForm_onClickHelpMoney", mMissionInfo.mOverview.StageID.ToString());
    }

	/// <summary>
	/// Restarts the attempt with the cloud opening and then draws the help path. bIsNeedCloudOpen
	/// is set after OnShow because only OnShowAfter reads it.
	/// </summary>
	public void DoHelpLine()
	{
		GameSoundMgr.Instance.PlaySound("SoundClick_GameForm_onClickHelp");
		OnShow();
		bIsNeedCloudOpen = true;
        OnShowAfter();
		updateHelpLine();
	}

    /// <summary>
    /// Restarts the attempt with the cloud opening, reports the stage as failed and shows an
    /// interstitial ad.
    /// </summary>
    public void onClickReset()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_GameForm_onClickReset");
		OnShow();
		bIsNeedCloudOpen = true;
        OnShowAfter();
		if (mMissionInfo == null)
		{
			return;
		}
        AppStart.Instance.m_UnityPlugin.DoMissionFail(mMissionInfo.mOverview.StageID.ToString());
        GameAdsMgr.Instance.PlayInterstitialAds();
	}

	protected override void onClose()
	{
		base.onClose();
		GameSoundMgr.Instance.PlayBgMusic ("bgmGroundMusic");
	}

	/// <summary>
	/// Turns mouse or touch events into swipes, ignoring them while a slide runs or while the
	/// loading, new-object or drift-bottle form is on top.
	/// </summary>
	protected override void OnGUI()
	{
		if(!isPlayingEnd)
		{
			return;
		}

		if(FormMgr.Instance.IsTopFormInStackByName("LoadingForm"))
		{
			return;
		}

		if(FormMgr.Instance.IsTopFormInStackByName("PopNewObjForm"))
		{
			return;
		}

		if(FormMgr.Instance.IsTopFormInStackByName("PopDriftBottleForm"))
        {
            return;
        }

		if(Event.current.type == EventType.MouseDown)
        {
            // Screen y grows upward, so an inside press is below the top-left y and above the
            // bottom-right y.
            if(Input.mousePosition.x > gridTopLeft.x && Input.mousePosition.x < gridBottomRight.x &&
               Input.mousePosition.y < gridTopLeft.y && Input.mousePosition.y > gridBottomRight.y)
            {
                st = Input.mousePosition;
                isUsableTouch = true;
            }
            else
            {
                isUsableTouch = false;
            }
		}
        if(Event.current.type == EventType.MouseDrag)
        {
			if(!isUsableTouch)
				return;

            end = Input.mousePosition;
            // v is start minus current, so a positive mx means the finger moved left and a
            // positive my means it moved down.
            Vector2 v = st - end;
			float mx = v.x;
			float my = v.y;
			if ((mx < 5f && mx > -5f) && (my < 5f && my > -5f))
			{
				return;
			}
			// The larger axis wins: mx > |my| is left, mx < -|my| is right, my > |mx| is down, my
			// < -|mx| is up. On an exact diagonal the earlier direction is kept.
			if (my < mx && my > -mx)
			{
				currentVector = slideVector.left;
			}
			else if (my > mx && my < -mx)
			{
				currentVector = slideVector.right;
			}
			else if (my > mx && my > -mx)
			{
				currentVector = slideVector.down;
			}
			else if (my < mx && my < -mx)
			{
				currentVector = slideVector.up;
			}

			// The facing updates during the drag; the slide itself starts only on release.
			updatePlayerMoveAnim(currentVector);
        }
        if(Event.current.type == EventType.MouseUp)
        {
            if(currentVector == slideVector.nullVector)
                return;
				
			// Locks input until the chain of cell moves sets isPlayingEnd back to true.
			isPlayingEnd = false;
            doScreenslide(currentVector, false, true);
            currentVector = slideVector.nullVector;

			FormMgr.Instance.PopForm("GuideForm");
        }
	}

	/// <summary>
	/// Tries to move one cell from the path's last cell. isFirst marks the step that starts a
	/// swipe; later steps come from go2NextGrid. isBack means the move retraces the path.
	/// </summary>
	private void doScreenslide(slideVector inVec, bool isBack, bool isFirst = false)
	{
		uint nowGridIndex = getGridIndexInLastPos();
		List<UIItemData> uidListGrid = m_missionGrid.DataProvider;
		if(nowGridIndex >= uidListGrid.Count)
		{
			isPlayingEnd = true;
			return;
		}

		Transform nowTransform = m_missionGrid.GetChildList()[(int)nowGridIndex];
		MainGameSlot nowGirdSlot = nowTransform.GetComponent<MainGameSlot>();
		// Moving hides the sleeping "ZZZ" panel on the cell being left.
		NGUITools.SetActive(nowGirdSlot.mZZZPanel, false);
		mainGameItem NowGridData = uidListGrid[(int)nowGridIndex] as mainGameItem;

		if(isFirst)
		{
			updatePlayerMoveAnim(inVec);

			//when first, use the end path's direction to set back
			isBack = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1].isPathBack(inVec);

			
			if(!isBack)
			{
				GameSoundMgr.Instance.PlaySound("SoundMoveForward");
			}
			else
			{
				GameSoundMgr.Instance.PlaySound("SoundMoveBack");
			}

			updatePlayerRunSmoke(NowGridData.dGridIndex, inVec);
		}
		else if(!isBack && GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count <= 1)
		{
			OnShow();
			bIsNeedCloudOpen = false;
        	OnShowAfter();
			return;
		}

		Vector2 nextVec = Vector2.zero;
		// A warp is taken going forward from the source end or going back onto the other end. goto
		// After skips the turn and edge checks because the destination is not a neighbor. A
		// missing partner returns x -1 and ends the move.
		if(NowGridData.checkIsTransfer())
		{
			if((GameDataMgr.Instance.m_PlayerInfo.isTransferSrc(NowGridData) && !isBack) || (!GameDataMgr.Instance.m_PlayerInfo.isTransferSrc(NowGridData) && isBack))
			{
				nextVec = getTransferDstPos(NowGridData);
				if(nextVec.x < 0)
				{
					isPlayingEnd = true;
					return;
				}
				GameSoundMgr.Instance.PlaySound("SoundWarp");
				updateInputExpAnim(GameForm.eInputExpAnimType.eIEAT_YUN, false);
				goto After;
			}
		}

		// Turn cells redirect continued slides: forward takes the cell's own direction and pulses
		// it, back takes the direction from the path. The first step of a swipe keeps the swiped
		// direction.
		if(!isFirst && NowGridData.getTrunVec() != slideVector.nullVector)
		{
			if(isBack)
			{
				slideVector returnVec = GameDataMgr.Instance.m_PlayerInfo.getVecInBack();
				if(returnVec != slideVector.nullVector)
				{
					inVec = returnVec;
				}
			}
			else
			{
				inVec = NowGridData.getTrunVec();
				updateObjReachScale(NowGridData.dGridIndex);
			}
			GameSoundMgr.Instance.PlaySound("SoundTurn");
		}

		if(!checkSelfBefore2Continue(inVec, NowGridData, isBack))
		{
			isPlayingEnd = true;
			return;
		}

		// Rows grow downward, with y 0 as the top edge, so up subtracts Vector2.up to lower y and
		// down raises it.
		switch(inVec)
		{
		case slideVector.up:
			nextVec = NowGridData.dPoint - Vector2.up;
			break;
		case slideVector.down:
			nextVec = NowGridData.dPoint - Vector2.down;
			break;
		case slideVector.left:
			nextVec = NowGridData.dPoint + Vector2.left;
			break;
		case slideVector.right:
			nextVec = NowGridData.dPoint + Vector2.right;
			break;
		default:
			isPlayingEnd = true;
			return;
		}

	After:
		uint nextGridIndex = getGridIndexByPos(nextVec);

		if(nextGridIndex >= uidListGrid.Count)
		{
			updatePlayerStandAnim();
			isPlayingEnd = true;
			return;
		}

		mainGameItem nextGridData = uidListGrid[(int)nextGridIndex] as mainGameItem;

		if(!checkCanMove2Next(inVec, NowGridData, nextGridData, isBack))
		{
			isPlayingEnd = true;
			return;
		}

		// Counting only the first forward step makes one swipe one step, however many cells it
		// slides.
		if(isFirst && !isBack)
		{
			mStepCount ++;
		}

		StartCoroutine(go2NextGrid(inVec, NowGridData, nextGridData, isBack));
	}

	/// <summary>
	/// Animates the move between cells and updates the path, then either continues the slide
	/// through doScreenslide or ends it. Both cell items are read before the path changes.
	/// </summary>
	IEnumerator go2NextGrid(slideVector inVec, mainGameItem NowGridData, mainGameItem nextGridData, bool isBack)
	{
		List<Transform> childList = m_missionGrid.GetChildList();

        uint nowGridIndex = getGridIndexInLastPos();
		if(nowGridIndex >= childList.Count)
		{
			updatePlayerStandAnim();
			yield break;
		}

		// A normal move takes 8 frames per cell.
		int step = 8;
		if((!isBack && NowGridData.checkIsTransfer() && GameDataMgr.Instance.m_PlayerInfo.isTransferSrc(NowGridData)) ||
			(isBack && nextGridData.checkIsTransfer() && GameDataMgr.Instance.m_PlayerInfo.isTransferSrc(nextGridData)))
		{
			pausePlayerAnimation(true);

			// Warp spin: 30° per frame, and looptime drops each time the angle passes about 330°,
			// so two turns of roughly 12 frames. The scale falls by 1/(12*2) = 1/24 per frame, so
			// the player nearly vanishes before it is reset to full size and the warp move takes a
			// single frame.
			float looptime = 2;
			float rotationAngel = 30;
			float scaleStep = 1.0f / (360 / rotationAngel) / looptime;
			Vector3 vecScale = new Vector3(scaleStep, scaleStep, 0.0f);
			while(looptime > 0)
			{
				m_player.transform.localEulerAngles = new Vector3(m_player.transform.localEulerAngles.x, m_player.transform.localEulerAngles.y, m_player.transform.localEulerAngles.z + rotationAngel);
				m_player.transform.localScale -= vecScale;

				if(m_player.transform.localEulerAngles.z + rotationAngel > 350)
				{
					looptime--;
				}
				yield return new WaitForEndOfFrame();
			}

			m_player.transform.localEulerAngles = new Vector3(0,0,0);
			m_player.transform.localScale = new Vector3(1, 1, 1);
			pausePlayerAnimation(false);

			step = 1;
			if(GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count <= 1)
			{
				OnShow();
				bIsNeedCloudOpen = false;
				OnShowAfter();
				yield break;
			}
		}


		// The slide pauses while the drift-bottle popup is on top, both here and on every frame of
		// the move.
		while (FormMgr.Instance.IsTopFormInStackByName("PopDriftBottleForm"))
        {
            yield return new WaitForEndOfFrame();
        }

        Transform nowTransform = childList[(int)nowGridIndex];

        cPathInfo nowPathNode = null;
        cPathInfo nextPathNode = null;

		// Going back removes the last node and uses the new tail as the target; going forward
		// appends a node for the next cell with its object type and direction.
		if(isBack)
		{
			nowPathNode = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1];
			GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.RemoveAt(GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1);
			nextPathNode = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1];
		}
		else
		{
			nowPathNode = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1];
			GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Add(new cPathInfo(nextGridData.dPoint, nextGridData.mObjectType, inVec));
			nextPathNode = GameDataMgr.Instance.m_PlayerInfo.mPlayerPath[GameDataMgr.Instance.m_PlayerInfo.mPlayerPath.Count - 1];
		}
		GameDataMgr.Instance.updateHelpLineStatus();

		// Read after the path changes, so this is the destination slot.
		uint nextGridIndex = getGridIndexInLastPos();
		if(nextGridIndex >= childList.Count)
		{
			updatePlayerStandAnim();
			yield break;
		}
		Transform nextTransform = childList[(int)nextGridIndex];

		updatePlayerMoveAnim(inVec);
		// Moves the player in equal steps between the two slot positions, setting the exact end
		// position on the last frame.
		Vector3 deltaStep = (nextTransform.localPosition - nowTransform.localPosition) / step;
		Vector3 nowPlayerPos = nowTransform.localPosition;
		int stepTotal = step;
        while(step > 0)
        {
			while (FormMgr.Instance.IsTopFormInStackByName("PopDriftBottleForm"))
			{
				yield return new WaitForEndOfFrame();
			}
            step--;
            nowPlayerPos += deltaStep;
            m_player.transform.localPosition = nowPlayerPos;
            // With 8 frames the line marks are set when 7, 5, 2 and 0 frames remain; with 1 frame
            // all four are set at once.
            if(step == (stepTotal - 1))
            {
                nowPathNode.addGoPathNode(slideVector.nullVector, isBack);
				MainGameSlot thisGirdSlot = nowTransform.GetComponent<MainGameSlot>();
				thisGirdSlot.updateLine();
            }
            if(step == (stepTotal * 2 / 3))
            {
                nowPathNode.addGoPathNode(inVec, isBack);
				MainGameSlot thisGirdSlot = nowTransform.GetComponent<MainGameSlot>();
				thisGirdSlot.updateLine();
            }
            if(step == (stepTotal / 3))
            {
                nextPathNode.addComePathNode(inVec, isBack);
				MainGameSlot thisGirdSlot = nextTransform.GetComponent<MainGameSlot>();
				thisGirdSlot.updateLine();
            }
            if(step == 0)
            {
                nextPathNode.addGoPathNode(slideVector.nullVector, isBack);
				MainGameSlot thisGirdSlot = nextTransform.GetComponent<MainGameSlot>();
				thisGirdSlot.updateLine();
            }
            yield return new WaitForEndOfFrame();
        }
        Dirty(true);

		// A move that checkSelfAfter2Continue lets through calls doScreenslide again in the same
		// direction, which is how a swipe keeps sliding.
		if(checkSelfAfter2Continue(inVec, nextGridData, isBack))
        {
            doScreenslide(inVec, isBack, false);
        }
		else
		{
			isPlayingEnd = true;
		}

		yield break;
	}

	/// <summary>
	/// Returns the first other cell, in grid order, with the same transfer type; a non-transfer
	/// cell or a missing partner gives (-1,-1).
	/// </summary>
	private Vector2 getTransferDstPos(mainGameItem srcGridData)
	{
		List<UIItemData> uidListGrid = m_missionGrid.DataProvider;
		if(	srcGridData.mObjectType != eObjectType.eOT_TRANSFER1 &&
			srcGridData.mObjectType != eObjectType.eOT_TRANSFER2 &&
			srcGridData.mObjectType != eObjectType.eOT_TRANSFER3 &&
			srcGridData.mObjectType != eObjectType.eOT_TRANSFER4 &&
			srcGridData.mObjectType != eObjectType.eOT_TRANSFER5)
		{
			return new Vector2(-1, -1);
		}

		foreach(UIItemData uid in uidListGrid)
		{
			mainGameItem mgi = uid as mainGameItem;
			if(srcGridData.mObjectType == mgi.mObjectType && mgi.dGridIndex != srcGridData.dGridIndex)
			{
				return mgi.dPoint;
			}
		}

		return new Vector2(-1, -1);
	}

	/// <summary>
	/// Checks the cell being left: going forward off a trap is refused, and a move past the grid
	/// edge in this direction plays the hit animation.
	/// </summary>
	private bool checkSelfBefore2Continue(slideVector inVec, mainGameItem NowGridData, bool isBack)
    {
		if(!isBack && NowGridData.checkIsTrap())
		{
			GameSoundMgr.Instance.PlaySound("SoundTrap");
			updatePlayerStandAnim();
			return false;
		}

        if(NowGridData.checkIsEdge(inVec))
        {
			updatePlayerBeHitAnim();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks the target cell. Going back must follow the path in reverse. Going forward into a
    /// cell already on the path is refused and that slot's line flashes. Blockers stop both, and
    /// sea blockers skip the pulse and the dizzy popup.
    /// </summary>
    private bool checkCanMove2Next(slideVector inVec, mainGameItem NowGridData, mainGameItem nextGridData, bool isBack)
    {
		if(isBack)
        {
			if(!GameDataMgr.Instance.m_PlayerInfo.isPathBack(inVec))
			{
				updatePlayerStandAnim();
				return false;
			}
        }
        else if(GameDataMgr.Instance.m_PlayerInfo.isInPath(nextGridData.dPoint))
        {
			GameSoundMgr.Instance.PlaySound("SoundTrack");
			List<Transform> childList = m_missionGrid.GetChildList();
			foreach(Transform childTransform in childList)
			{
				MainGameSlot thisGirdSlot = childTransform.GetComponent<MainGameSlot>();
				if(thisGirdSlot.mgi.dGridIndex == nextGridData.dGridIndex)
				{
					updatePlayerBeHitAnim();
					thisGirdSlot.updateLineAnim(inVec);
					break;
				}
			}
            return false;
        }

        if(nextGridData.checkIsBeBlock())
        {
			GameSoundMgr.Instance.PlaySound("SoundObstacle");
			updatePlayerBeHitAnim();
			updatePlayerBeHitSmoke(inVec);
			if(nextGridData.mObjectType != eObjectType.eOT_BLOCK_SEA1 && 
				nextGridData.mObjectType != eObjectType.eOT_BLOCK_SEA2)
			{
				updateObjBlockBeHint(inVec, nextGridData.dGridIndex);
				updateInputExpAnim(GameForm.eInputExpAnimType.eIEAT_YUN, false);
			}

            return false;
        }

		// Leaving a reset cell while going back re-enables the path that stepping on it disabled.
		if(isBack && NowGridData.checkIsReset())
		{
			GameDataMgr.Instance.m_PlayerInfo.setEnable(true);
			updateAllLine();
		}

		// Backing off a trap plays the trap-off animation; !isBack is false here, so no sweat
		// popup appears.
		if(isBack && NowGridData.checkIsTrap())
		{
			GameSoundMgr.Instance.PlaySound("SoundTrap");
			updateObjTrap(NowGridData.dGridIndex, !isBack, inVec);
		}

		// Backing off the cell where the key was last picked up drops the key, and Dirty(true) is
		// called so the key and lock states can be redrawn.
		if(isBack && NowGridData.checkIsKeyHave() && GameDataMgr.Instance.m_PlayerInfo.isLastKeyInPath(NowGridData.dPoint))
		{
			GameDataMgr.Instance.m_PlayerInfo.mIsGetLock = false;
			Dirty(true);
		}

        return true;
    }

    /// <summary>
    /// Handles the cell just reached. Gold, keys and reset cells take effect and the slide goes on;
    /// the goal, stop cells and forward traps end it.
    /// </summary>
    private bool checkSelfAfter2Continue(slideVector inVec, mainGameItem NowGridData, bool isBack)
    {
		if(NowGridData.dGridIndex == haveGoldGridIndex)
        {
			GameSoundMgr.Instance.PlaySound("SoundGetMoney");
			updateStartGroundGoldDisappear();
			updateInputExpAnim(GameForm.eInputExpAnimType.eIEAT_MONEY, false);
        }

        // Reaching the goal ends the slide and opens the success form through doOpenMissionSuc.
        if(NowGridData.checkIsGoal())
        {
			GameSoundMgr.Instance.PlaySound("SoundVictory");
			updatePlayerStandAnim();
			updateObjReachScale(NowGridData.dGridIndex);
			stopPlayerRunSmoke();
			doOpenMissionSuc();
            return false;
        }

        if(NowGridData.checkIsStop())
        {
			GameSoundMgr.Instance.PlaySound("SoundStay");
			updatePlayerStandAnim();
			updateObjReachScale(NowGridData.dGridIndex);
			StartCoroutine(updatePlayerScaleSmallAnim());
            return false;
        }

		// Forward onto a trap stops the slide and turns the trap on, which also shows the sweat
		// popup.
		if(!isBack && NowGridData.checkIsTrap())
		{
			GameSoundMgr.Instance.PlaySound("SoundTrap");
			updatePlayerStandAnim();
			updateObjTrap(NowGridData.dGridIndex, !isBack, inVec);
			return false;
		}
		else if(!isBack && NowGridData.checkIsKey())
		{
			GameSoundMgr.Instance.PlaySound("SoundUnlock");
			GameDataMgr.Instance.m_PlayerInfo.mIsGetLock = true;
			Dirty(true);
			updatePlayerExpression(GameForm.ePlayerExpressionType.ePET_JING, inVec, NowGridData.isRightEdge);
		}

		// A reset cell disables the current path lines and restarts the run smoke, and the slide
		// continues.
		if(!isBack && NowGridData.checkIsReset())
		{
			GameSoundMgr.Instance.PlaySound("SoundRefresh");
			updateObjReachScale(NowGridData.dGridIndex);
			GameDataMgr.Instance.m_PlayerInfo.setEnable(false);
			updateAllLine();
			updatePlayerRunSmoke(NowGridData.dGridIndex, inVec);
		}
        return true;
    }
}
