/*
 * Loads the game's static configuration and keeps the player's saved progress in one eagerly
 * created singleton. Init first reads the mission overview and store JSON from Resources and
 * indexes the overviews by chapter and stage. It then loads each stage's map into a missionInfo,
 * whose parseJson turns the Ground and Object layers into a grid keyed by row and column.
 * LoadGameData next restores star records, owned skins, visited stages and settings from a
 * SimpleJSON save file, and the progress queries read both the chapter table and those records.
 * CompleteMission and addEnterMission write the save back at once, and a weighted table supplies
 * random values.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameDataMgr
{
    /// <summary>
    /// Created when the class is first used, so the constructor reads the screen size and seeds
    /// mRandomer at that moment; Instance always returns this one object.
    /// </summary>
    private static GameDataMgr mInstance = new GameDataMgr();
    
    /// <summary>
    /// Screen height and width, captured once in the constructor.
    /// </summary>
    private int rawHight;
    private int rawWidth;

  	#region 配置管理类
    // 商店数据配置管理类
    [System.Serializable]
    public class cJsonStoreData
    {
        /// <summary>
        /// Filled by JsonUtility from dataSetting/storeData, so the field names must match the JSON
        /// keys; getStoreSkinByID searches only mListStoreSkins.
        /// </summary>
        public List<cStoreItemInfo> mListStoreSkins;
        public List<cStoreItemInfo> mListStoreTrails;
		public List<cStoreItemInfo> mListStoreCoins;
		public List<cStoreItemInfo> mListStoreGifts;
    }

	[System.Serializable]
	public class cStoreItemInfo
	{
		/// <summary>
		/// dItemID is the key that getStoreSkinByID compares against.
		/// </summary>
		public uint dItemID;
        public uint dItemType;
        public string strAtlasName;
        public string strIconName;
        public uint dMoneyType;
        public uint dMoneyCount;

        /// <summary>
        /// Resets all six fields to zero or an empty string.
        /// </summary>
        public void Init()
        {
			dItemID = 0;
			dItemType = 0;
			strAtlasName = string.Empty;
			strIconName = string.Empty;
			dMoneyType = 0;
			dMoneyCount = 0;
        }
    }

    // 关卡数据配置管理类
    [System.Serializable]
    public class cJsonMissionOverview
    {
        /// <summary>
        /// Filled by JsonUtility from dataSetting/missionOverview; parseMissionOverview indexes it
        /// by ChapterID and StageID and keeps the first entry for each pair.
        /// </summary>
        public List<cMissionOverview> missionOverviewlist;
    }

    [System.Serializable]
    public class cMissionOverview
    {
        /// <summary>
        /// ChapterID and StageID locate this stage; PreChapterID and PreStageID name the stage that
        /// getUnlockMission treats as unlocking it.
        /// </summary>
        public uint ChapterID;
        public uint StageID;
        public uint PreChapterID;
        public uint PreStageID;
        public string NewItemIcon;
        public string NewItemDesc;
        /// <summary>
        /// Coin is the value getMissionCompleteMoney returns.
        /// </summary>
        public uint Coin;
        /// <summary>
        /// Hint holds stage numbers joined by '-', parsed into missionInfo.mHelpPath.
        /// </summary>
        public string Hint;
        public string BackGroundTexture;
        public uint StarCondition3;
        public uint StarCondition2;
        public uint DiamondGridIndex;		// 钻石格子序号
        public uint DiamondProb;			// 钻石掉落权重
        public uint DiamondCount;			// 钻石数量

        /// <summary>
        /// Runs Init so these string fields start empty rather than null; NewItemIcon, the star
        /// conditions and the diamond fields keep their type defaults.
        /// </summary>
        public cMissionOverview()
        {
            Init();
        }

        public void Init()
        {
            ChapterID = 0;
            StageID = 0;
            PreChapterID = 0;
            PreStageID = 0;
            NewItemDesc = string.Empty;
            Coin = 0;
            Hint = string.Empty;
            BackGroundTexture = string.Empty;
        }
    }
    #endregion

    #region 关卡内容
    [System.Serializable]
    public class cJsonMission
    {
        /// <summary>
        /// Grid size in cells; parseJson reads each layer's data as width*height values in row
        /// order.
        /// </summary>
        public uint width;
        public uint height;
        public List<Layers> layers;
    }

    [System.Serializable]
    public class Layers
    {
        /// <summary>
        /// Only layers named "Ground" or "Object" are read; data holds one integer per cell, cast
        /// to eGroundType or eObjectType.
        /// </summary>
        public string name;
        public List<int> data;
    }

    // 章节信息
    public class chapterIfo
    {
        public uint dChapterID;
        /// <summary>
        /// Filled by LoadMissionData; getNextMission and isLastMission treat its Count as the
        /// chapter's last stage number.
        /// </summary>
        public List<missionInfo> listMission = new List<missionInfo>();

        public chapterIfo()
        {
            dChapterID = 0;
            listMission.Clear();
        }
    }

    // 关卡信息
    public class missionInfo
    {
        /// <summary>
        /// Must be set before parseJson, which reads its Hint.
        /// </summary>
        public cMissionOverview mOverview;
        /// <summary>
        /// Cell of the eOT_BORN object found by parseJson, or zero if the map has none.
        /// </summary>
        public Vector2 dBornPoint;
        public cJsonMission jsonMission;
        /// <summary>
        /// Stage numbers parsed from mOverview.Hint.
        /// </summary>
        public List<uint> mHelpPath = new List<uint>();
        /// <summary>
        /// Cells keyed first by row y, then by column x.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, cGameGridInfo>> dicGameGrid = new Dictionary<uint, Dictionary<uint, cGameGridInfo>>();

        public missionInfo()
        {
            mOverview = null;
            dBornPoint = Vector2.zero;
            jsonMission = null;
            mHelpPath.Clear();
            dicGameGrid.Clear();
        }

        // 解析关卡地图数据
        public void parseJson()
        {
            // Without a map nothing is rebuilt, and mHelpPath is left as it was.
            if (jsonMission == null)
            {
                return;
            }

            dicGameGrid.Clear();
            // Every layer visits every cell, so the first layer creates the cells and later layers
            // only fill in their own type.
            foreach (Layers layer in jsonMission.layers)
            {
                string layerName = layer.name;
                for (uint y = 0; y < jsonMission.height; y++)
                {
                    if (!dicGameGrid.ContainsKey(y))
                    {
                        dicGameGrid[y] = new Dictionary<uint, cGameGridInfo>();
                    }
                    Dictionary<uint, cGameGridInfo> row = dicGameGrid[y];
                    for (uint x = 0; x < jsonMission.width; x++)
                    {
                        if (!row.ContainsKey(x))
                        {
                            row[x] = new cGameGridInfo();
                            row[x].vecPos = new Vector2(x, y);
                        }
                        cGameGridInfo grid = row[x];
                        // Row-major index: in a 5-wide map the cell x=2, y=3 reads data[3*5+2] =
                        // data[17].
                        int index = (int)(y * jsonMission.width + x);
                        if (layerName.CompareTo("Ground") == 0)
                        {
                            grid.mGT = (eGroundType)layer.data[index];
                        }
                        else if (layerName.CompareTo("Object") == 0)
                        {
                            grid.mOT = (eObjectType)layer.data[index];
                            // 出生点
                            if (grid.mOT == eObjectType.eOT_BORN)
                            {
                                // The born marker only records the start cell and is then cleared,
                                // so the grid shows no object there; with several markers the last
                                // one in row order wins.
                                dBornPoint = new Vector2(x, y);
                                grid.mOT = eObjectType.eOT_NULL;
                            }
                        }
                    }
                }
            }

            // 助力路径
            mHelpPath.Clear();
            // Hint "3-1-4" gives mHelpPath [3, 1, 4]; empty parts from leading, trailing or
            // doubled '-' are skipped, while any other non-number makes int.Parse throw.
            string[] arrHint = mOverview.Hint.Split('-');
            foreach (string value in arrHint)
            {
                if (value.Length > 0)
                {
                    mHelpPath.Add((uint)int.Parse(value));
                }
            }
        }
    }

    // 格子信息
    public class cGameGridInfo
    {
        /// <summary>
        /// Both types start at their NULL values, so a cell missing from a layer keeps them; vecPos
        /// is the cell's (x, y).
        /// </summary>
        public eGroundType mGT;
        public eObjectType mOT;
        public Vector2 vecPos;

        public cGameGridInfo()
        {
            mGT = eGroundType.eGT_NULL;
            mOT = eObjectType.eOT_NULL;
            vecPos = Vector2.zero;
        }
    }
    #endregion

    #region 运行时数据
    /// <summary>
    /// Chapter ID to its stages, built by LoadMissionData; getNextMission and isLastMission index
    /// it directly, so an unknown chapter ID throws KeyNotFoundException there.
    /// </summary>
    public Dictionary<uint, chapterIfo>		dicChapter = new Dictionary<uint, chapterIfo>();

    public cJsonMissionOverview 			jsonMissionOverview;
    public cJsonStoreData		 			jsonStoreData;

    public cPlayerInfo 						m_PlayerInfo = new cPlayerInfo();
    /// <summary>
    /// Help route compared index by index against m_PlayerInfo.mPlayerPath in updateHelpLineStatus.
    /// </summary>
    public List<cPathInfo> 					mPlayerHelpPath = new List<cPathInfo>();
	/// <summary>
	/// Together with mAchieveMissionID, the furthest stage opened; CompleteMission only moves it
	/// forward, and a missing save starts it at chapter 1, stage 1.
	/// </summary>
	public uint 							mAchieveChapterID;							// 当前进度关卡
	public uint 							mAchieveMissionID;
    public cPlayerInfo						m_DemoPlayerInfo = new cPlayerInfo();
    /// <summary>
    /// Chapter ID to stage ID to the best star level reached; a stage has an entry only once it has
    /// been completed.
    /// </summary>
    public Dictionary<uint, Dictionary<uint, uint>>	dicPassChapter = new Dictionary<uint, Dictionary<uint, uint>>();
    public SystemLanguage 					m_CurrentLanguage = SystemLanguage.Unknown;
    /// <summary>
    /// Rows are indexed by eRandomValueByWeightType and pair column by column with
    /// listRandomWeight: a weight there gives the chance of the value in the same place here.
    /// </summary>
    private int[,] listRandomValue = new int[,]{{50,100,150,200,0}, {100,200,300,400,0}};
    private int[,] listRandomWeight = new int[,]{{500,300,100,100,0}, {500,300,100,100,0}};
	public uint 							mMyMoney;				// 我的钱
    public bool 							bHaveFreeHelp;			// 是否免费领取
    public System.Random					mRandomer;
    public bool								mIsGameBGMOpen = true;
    public bool								mIsGameSoundOpen = true;
	/// <summary>
	/// dicHaveSkin and dicHaveEnterMission are used as sets; every value stored in them is 1.
	/// </summary>
	public Dictionary<uint, uint>			dicHaveSkin = new Dictionary<uint, uint>();		// 已购皮肤
    public uint								dPlayerSkin = 1;		// 当前皮肤
    public Dictionary<uint, uint>			dicHaveEnterMission = new Dictionary<uint, uint>();		// 已经进入过的地图
    /// <summary>
    /// Chapter ID to stage ID to overview, rebuilt by parseMissionOverview.
    /// </summary>
    public Dictionary<uint, Dictionary<uint, cMissionOverview>> dicMissionOverview = new Dictionary<uint, Dictionary<uint, cMissionOverview>>();
    
    public GameDataMgr()
	{
		rawHight = Screen.height;
		rawWidth = Screen.width;
        mRandomer = new System.Random();
	}

	public static GameDataMgr Instance
	{
		get{
			return mInstance;
		}
	}

	// 初始化
	public void Init()
	{
		// Mission data loads first; LoadGameData then sets m_CurrentLanguage, which the branch
		// below maps to a Localization name, with every language other than Chinese falling back
		// to English.
		LoadMissionData();
        LoadGameData();
        if (m_CurrentLanguage == SystemLanguage.Chinese)
        {
            Localization.language = "Chinese";
        }
        else if (m_CurrentLanguage == SystemLanguage.English)
        {
            Localization.language = "English";
        }
        else
        {
            Localization.language = "English";
        }

	}

	// 获取下一个关卡
	public KeyValuePair<uint,uint> getNextMission(uint inChapterID, uint inMissionID)
	{
		// Stage IDs run from 1 to the chapter's stage count: below the count the stage number
		// grows by one, otherwise stage 1 of the next chapter follows. With 10 stages in chapter
		// 1, (1, 4) gives (1, 5) and (1, 10) gives (2, 1). The returned chapter may not exist, so
		// callers check dicChapter.
		chapterIfo rChapterInfo = dicChapter[inChapterID];
		uint rChapterID = inChapterID;
		uint rMissionID = inMissionID;
		if (inMissionID < rChapterInfo.listMission.Count)
		{
			rMissionID ++;
		}
		else
		{
			rChapterID ++;
			rMissionID = 1;
		}

		return new KeyValuePair<uint, uint>(rChapterID, rMissionID);
	}

	// 完成关卡
	public void CompleteMission(uint inChapterID, uint inMissionID, uint inStarLvl, bool isLoadData = false)
	{
        // 加入完成关卡序列
        if (!dicPassChapter.ContainsKey(inChapterID))
        {
            dicPassChapter[inChapterID] = new Dictionary<uint, uint>();
        }
        Dictionary<uint, uint> chapterPass = dicPassChapter[inChapterID];

        // A replay keeps the higher star level: 2 stars then 3 stores 3, while 3 then 1 keeps 3.
        if (!chapterPass.ContainsKey(inMissionID))
        {
            chapterPass[inMissionID] = inStarLvl;
        }
        else
        {
            if (chapterPass[inMissionID] < inStarLvl)
            {
                chapterPass[inMissionID] = inStarLvl;
            }
        }
       

        // LoadGameData passes true so dicPassChapter is rebuilt from the save without moving
        // progress or writing the file it is still reading.
        if (isLoadData)
        {
            return;
        }

		// 获取下一关
		KeyValuePair<uint,uint> rNextMission = getNextMission(inChapterID, inMissionID);

        // 是否有下一关; a replay of an earlier stage keeps the progress reached
		if (dicChapter.ContainsKey(rNextMission.Key) && (rNextMission.Key > mAchieveChapterID
			|| (rNextMission.Key == mAchieveChapterID && rNextMission.Value > mAchieveMissionID)))
		{
			// 记录当前开放关卡
			mAchieveChapterID = rNextMission.Key;
			mAchieveMissionID = rNextMission.Value;
		}

        // 保存信息到文件
        SaveGameData();
    }

    // 关卡是否完成过
    public bool isMissionComplete(uint inChapterID, uint inMissionID)
    {
        // A stage counts as complete once it has any star entry, even a star level of 0.
        if (!dicPassChapter.ContainsKey(inChapterID))
        {
            return false;
        }

        Dictionary<uint, uint> chapterPass = dicPassChapter[inChapterID];

        if (!chapterPass.ContainsKey(inMissionID))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the stored best star level, or 0 for a stage never completed.
    /// </summary>
    public uint getMissionCompleteStar(uint inChapterID, uint inMissionID)
    {
        if (!isMissionComplete(inChapterID,inMissionID))
        {
            return 0;
        }
        Dictionary<uint, uint> chapterPass = dicPassChapter[inChapterID];
        return chapterPass[inMissionID];
    }

    public bool isLastMission(uint inChapterID, uint inMissionID)
    {
        // Takes the same step as getNextMission and is true only when that step leaves the known
        // chapters, so (1, 10) in a 10-stage chapter is last only if chapter 2 is absent.
        chapterIfo rChapterInfo = dicChapter[inChapterID];
        uint rChapterID = inChapterID;
        uint rMissionID = inMissionID;
        if (inMissionID < rChapterInfo.listMission.Count)
        {
            rMissionID++;
        }
        else
        {
            rChapterID++;
            rMissionID = 1;
        }

        if (!dicChapter.ContainsKey(rChapterID))
        {
            return true;
        }

        return false;
    }

    // 获取某一章节已完成最后一关
    public uint getLastCompleteMission(uint inChapterID)
    {
        // Highest stage ID with a star entry, not the highest consecutive one: passes of stages 1,
        // 2 and 5 give 5, and a chapter with no passes gives 0.
        uint rReturn = 0;
        if (!dicPassChapter.ContainsKey(inChapterID))
        {
            return 0;
        }
        Dictionary<uint, uint> chapterPass = dicPassChapter[inChapterID];

        foreach (var kv in chapterPass)
        {
            if (kv.Key > rReturn)
            {
                rReturn = kv.Key;
            }
        }
        return rReturn;
    }

    /// <summary>
    /// Linear search within the chapter, matching the overview's ChapterID and StageID; null when
    /// the chapter or stage is unknown.
    /// </summary>
    public missionInfo getMission(uint inChapterID, uint inMissionID)
    {
        if (dicChapter.ContainsKey(inChapterID))
        {
            var chapterIfo = dicChapter[inChapterID];

            foreach (var missionifo in chapterIfo.listMission)
            {
                if (missionifo.mOverview.ChapterID == inChapterID && missionifo.mOverview.StageID == inMissionID)
                {
                    return missionifo;
                }
            }
        }

        return null;
    }

    // 获取某一关卡解锁的关
    public missionInfo getUnlockMission(uint inChapterID, uint inMissionID)
    {
        // Returns the first stage in any chapter whose PreChapterID and PreStageID match; when
        // several match, dictionary enumeration order decides, and null means none.
        foreach (var kv in dicChapter)
        {
            chapterIfo rChapterInfo = kv.Value;
            foreach(var missionifo in rChapterInfo.listMission)
            {
                if (missionifo.mOverview.PreChapterID == inChapterID && missionifo.mOverview.PreStageID == inMissionID)
                {
                    return missionifo;
                }
            }
        }
        return null;
    }

    // 助力行动线
    public void updateHelpLineStatus()
    {
        // Any help node whose position equals the player's node at the same index is hidden as
        // already walked. Unmatched nodes are shown up to and including the first unmatched
        // eOT_RESET and hidden after it. Example: help [A, B, R, C] against player [A, X] hides A,
        // shows B and R, and hides C.
        bool IsReturn = false;
        for (int i = 0; i < mPlayerHelpPath.Count; i++)
        {
            if (i < m_PlayerInfo.mPlayerPath.Count && mPlayerHelpPath[i].mPos == m_PlayerInfo.mPlayerPath[i].mPos)
            {
                mPlayerHelpPath[i].mIsEnable = false;
            }
            else
            {
                mPlayerHelpPath[i].mIsEnable = !IsReturn;
                if (mPlayerHelpPath[i].mObjectType == eObjectType.eOT_RESET)
                {
                    IsReturn = true;
                }
            }
        }
    }

	// 根据皮肤id判断是否拥有
	public bool isHaveSkin(uint inID)
	{
		if (dicHaveSkin.ContainsKey(inID))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Precondition: the skin is not owned yet, since Dictionary.Add throws on a duplicate key; the
	/// change is not written to disk here.
	/// </summary>
	public void addSkin(uint inID)
	{
		dicHaveSkin.Add(inID, 1);
	}

	// 是否进入过该关卡
	public bool isHaveEnterMission(uint inMission)
	{
		if (dicHaveEnterMission.ContainsKey(inMission))
		{
			return true;
		}

		return false;
	}
    
	/// <summary>
	/// Same duplicate rule as addSkin, but the save file is written at once.
	/// </summary>
	public void addEnterMission(uint inMission)
	{
		dicHaveEnterMission.Add(inMission, 1);
		SaveGameData();
	}

    /// <summary>
    /// Linear search of the store's skin list; null for an unknown ID.
    /// </summary>
    public cStoreItemInfo getStoreSkinByID(uint inID)
    {
        foreach (var skinInfo in jsonStoreData.mListStoreSkins)
        {
            if (skinInfo.dItemID == inID)
            {
                return skinInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Global number of the chapter's first stage: 1 plus the stage counts of all earlier chapters.
    /// With 10 stages in chapter 1 and 8 in chapter 2, chapter 2 starts at 11. The break gives this
    /// only when chapters enumerate in ascending ID order.
    /// </summary>
    public uint getChapterStartMissionNum(uint inChapterID)
    {
        uint rReturn = 1;
        foreach (var chapter in dicMissionOverview)
        {
            if (chapter.Key < inChapterID)
            {
                rReturn += (uint)chapter.Value.Count;
            }
            else
            {
                break;
            }
        }
        return rReturn;
    }

    /// <summary>
    /// Global number of the chapter's last stage: the stage counts of this and all earlier chapters
    /// summed, so chapter 2 in the example above ends at 18.
    /// </summary>
    public uint getChapterEndMissionNum(uint inChapterID)
    {
        uint rReturn = 0;
        foreach (var chapter in dicMissionOverview)
        {
            if (chapter.Key <= inChapterID)
            {
                rReturn += (uint)chapter.Value.Count;
            }
            else
            {
                break;
            }
        }
        return rReturn;
    }

    /// <summary>
    /// Coin reward from the overview table, or 0 when the chapter or stage is unknown.
    /// </summary>
    public uint getMissionCompleteMoney(uint inChapterID, uint inMissionID)
    {
        if (dicMissionOverview.ContainsKey(inChapterID))
        {
            Dictionary<uint, cMissionOverview> overview = dicMissionOverview[inChapterID];
            if (overview.ContainsKey(inMissionID))
            {
                cMissionOverview OverView = overview[inMissionID];
                return OverView.Coin;
            }
        }
       
        return 0;
    }

    public void parseMissionOverview()
    {
        // Clearing first lets this run again without mixing in old entries; for each chapter and
        // stage pair only the first overview is kept, and later duplicates are ignored.
        dicMissionOverview.Clear();
        foreach (cMissionOverview overview in jsonMissionOverview.missionOverviewlist)
        {
            if (!dicMissionOverview.ContainsKey(overview.ChapterID))
            {
                dicMissionOverview[overview.ChapterID] = new Dictionary<uint, cMissionOverview>();
            }
            Dictionary<uint, cMissionOverview> Misssons = dicMissionOverview[overview.ChapterID];
            if (!Misssons.ContainsKey(overview.StageID))
            {
                Misssons[overview.StageID] = overview;
            }
        }
    }

    //-------------------------------------------------------------------
	// 加载关卡信息
	private void LoadMissionData()
	{
        // The overview must be read and indexed before the chapter loop below, which walks
        // dicMissionOverview.
        jsonMissionOverview = ReadMissionOverviewJson();
        jsonStoreData = ReadStoreJson();
        // 关卡概述数据
        parseMissionOverview();

        foreach (var missionGroup in dicMissionOverview)
        {
            uint rChapterID = missionGroup.Key;
            Dictionary<uint, cMissionOverview> chapterInfo = missionGroup.Value;
            // 初始化章节信息
            if (!dicChapter.ContainsKey(rChapterID))
            {
                chapterIfo rIfo = new chapterIfo();
                rIfo.dChapterID = rChapterID;
                rIfo.listMission.Clear();
                dicChapter.Add(rChapterID, rIfo);
            }

            // The stage list is cleared even for an existing chapter, so a second call rebuilds it
            // rather than appending.
            dicChapter[rChapterID].listMission.Clear();

            // 每个章节下的关卡数据
            foreach (cMissionOverview overview in chapterInfo.Values)
            {
                missionInfo rInfo = new missionInfo();
                rInfo.mOverview = overview;

                // Each map is read from dataSetting/missionJson/<chapter>-<stage>, so stage 5 of
                // chapter 2 loads "2-5"; Resources.Load returns null for a missing asset, and
                // reading its text then throws.
                string missionkey = string.Format("{0}-{1}", rChapterID, overview.StageID);
                rInfo.jsonMission = ReadMissionJson(missionkey);
                // parseJson runs after mOverview is set because it reads the Hint.
                rInfo.parseJson();
                dicChapter[rChapterID].listMission.Add(rInfo);
            }
        }
	}
	public cJsonStoreData ReadStoreJson()
	{
        // Resources paths are relative to a Resources folder and carry no extension; JsonUtility
        // fills the public fields by name.
        TextAsset jsonText = (TextAsset)Resources.Load("dataSetting/storeData");
		return JsonUtility.FromJson<cJsonStoreData>(jsonText.text);
	}

	public cJsonMissionOverview ReadMissionOverviewJson()
	{
        TextAsset jsonText = (TextAsset)Resources.Load("dataSetting/missionOverview");
		return JsonUtility.FromJson<cJsonMissionOverview>(jsonText.text);
	}

	public cJsonMission ReadMissionJson(string key)
	{
        TextAsset jsonText = (TextAsset)Resources.Load("dataSetting/missionJson/" + key);
		return JsonUtility.FromJson<cJsonMission>(jsonText.text);
	}

	public void SaveGameData()
	{
		// Writes the whole save as one SimpleJSON object to GameData.dat under
		// ResourcePath.GetLocalPath(); FileMode.Create replaces any earlier file, so each call
		// stores the full current state.
		if (!Directory.Exists(ResourcePath.GetLocalPath())) 
		{     
			Directory.CreateDirectory(ResourcePath.GetLocalPath());  
		}

        FileStream fs = new FileStream(ResourcePath.GetLocalPath() + "GameData.dat", FileMode.Create);
		if(fs != null)
        {
            SimpleJSON.JSONClass jsonclass = new SimpleJSON.JSONClass();

			//--------------------------------------------
			// 保存已完成的关卡信息
			string strPassMission = string.Empty;
			foreach (var kv in dicPassChapter)
            {
				foreach (var mis in kv.Value)
                {
					// Each completed stage packs into one number, chapter*10000 + stage*10 +
					// stars: chapter 2, stage 15, 3 stars gives 20153. This round-trips only while
					// stars stay below 10 and stage IDs below 1000.
					uint packedMission = kv.Key * 10000 + mis.Key * 10 + mis.Value;
					// Entries end in '-', as in "10011-20153-"; the loader skips the empty last
					// part.
					strPassMission += packedMission.ToString() + "-";
                }
			}
            jsonclass["strPassMission"] = new SimpleJSON.JSONData(strPassMission);

			//--------------------------------------------
			// 保存拥有的皮肤信息
			string strHaveSkin = string.Empty;
			foreach (var kv in dicHaveSkin)
            {
				strHaveSkin += kv.Key.ToString() + "-";
			}
			jsonclass["strHaveSkin"] = new SimpleJSON.JSONData(strHaveSkin);

            //-------------------------------------------
            // 保存历史进入过的关卡信息
            string strHaveEnterMission = string.Empty;
            foreach (var kv in dicHaveEnterMission)
            {
                strHaveEnterMission += kv.Key.ToString() + "-";
            }
            jsonclass["strHaveEnterMission"] = new SimpleJSON.JSONData(strHaveEnterMission);

			// Numbers and flags are stored as JSON values and read back with AsInt and AsBool; the
			// language is stored as its enum number.
			jsonclass["dPlayerSkin"] = new SimpleJSON.JSONData(dPlayerSkin);

			jsonclass["mAchieveChapterID"] = new SimpleJSON.JSONData(mAchieveChapterID);			// 当前进度关卡
			jsonclass["mAchieveMissionID"] = new SimpleJSON.JSONData(mAchieveMissionID);

			jsonclass["CurrentLanguage"] = new SimpleJSON.JSONData((uint)m_CurrentLanguage);
			jsonclass["IsGameBGMOpen"] = new SimpleJSON.JSONData(mIsGameBGMOpen);
            jsonclass["IsGameSoundOpen"] = new SimpleJSON.JSONData(mIsGameSoundOpen);
            jsonclass["mMyMoney"] = new SimpleJSON.JSONData(mMyMoney);
            jsonclass["bHaveFreeHelp"] = new SimpleJSON.JSONData(bHaveFreeHelp);

            jsonclass.SaveToStream(fs);
		}

		fs.Flush();//缓冲区的数据强制输出到文件
		fs.Close();
	}

	public void LoadGameData()
	{
		// The three collections are cleared first because the loops below use Dictionary.Add,
		// which throws on keys left from an earlier load.
		dicPassChapter.Clear();
		dicHaveSkin.Clear();
        dicHaveEnterMission.Clear();

        FileStream fs = null;
        try
        {
            if (!Directory.Exists(ResourcePath.GetLocalPath()))
            {
                Directory.CreateDirectory(ResourcePath.GetLocalPath());
            }

            // FileMode.Open throws when no save exists yet, which sends a first run to the
            // defaults in the catch block.
            fs = new FileStream(ResourcePath.GetLocalPath() + "GameData.dat", FileMode.Open);

            if (fs != null)
            {
                SimpleJSON.JSONClass jsonclass = (SimpleJSON.JSONClass)SimpleJSON.JSONNode.LoadFromStream(fs);

                //--------------------------------------------
                // 加载已完成的关卡信息
                string strPassMission = jsonclass["strPassMission"].Value;
                string[] strTempArr = strPassMission.Split('-');
                foreach (string value in strTempArr)
                {
                    if (value.Length > 0)
                    {
                        // Reverses the packing in SaveGameData: 20153 gives chapter 20153/10000 =
                        // 2, remainder 153, stage 153/10 = 15 and stars 153%10 = 3.
                        uint packedMission = (uint)int.Parse(value);
                        uint chapterID = packedMission / 10000;
                        uint missionAndStar = packedMission % 10000;
                        uint missionID = missionAndStar / 10;
                        uint starLvl = missionAndStar % 10;

                        // With isLoadData true only the stars are recorded; progress comes from
                        // the saved mAchieveChapterID and mAchieveMissionID below.
                        CompleteMission(chapterID, missionID, starLvl, true);
                    }
                }

                //-------------------------------------------
                // 加载拥有的皮肤信息
                dPlayerSkin = (uint)jsonclass["dPlayerSkin"].AsInt;
                mAchieveChapterID = (uint)jsonclass["mAchieveChapterID"].AsInt;
                mAchieveMissionID = (uint)jsonclass["mAchieveMissionID"].AsInt;
                // The stored enum number is cast back, and Init maps it to a Localization
                // language.
                m_CurrentLanguage = (SystemLanguage)(jsonclass["CurrentLanguage"].AsInt);
                mIsGameBGMOpen = jsonclass["IsGameBGMOpen"].AsBool;
                mIsGameSoundOpen = jsonclass["IsGameSoundOpen"].AsBool;
                mMyMoney = (uint)jsonclass["mMyMoney"].AsInt;
                bHaveFreeHelp = jsonclass["bHaveFreeHelp"].AsBool;

                string strHaveSkin = jsonclass["strHaveSkin"].Value;
                string[] arrSkin = strHaveSkin.Split('-');
                foreach (string value in arrSkin)
                {
                    if (value.Length > 0)
                    {
                        dicHaveSkin.Add((uint)int.Parse(value), 1);
                    }
                }

                //-------------------------------------------
                // 加载已经进入过的关卡信息
                string strHaveEnterMission = jsonclass["strHaveEnterMission"].Value;
                string[] arrEnterMission = strHaveEnterMission.Split('-');
                foreach (string value in arrEnterMission)
                {
                    if (value.Length > 0)
                    {
                        dicHaveEnterMission.Add((uint)int.Parse(value), 1);
                    }
                }
            }
            else
            {
                dPlayerSkin = 1;
                dicHaveSkin.Add(dPlayerSkin, 1);
                //--------------------------------------------
                // 加载已完成的关卡信息

                mAchieveChapterID = 1;
                mAchieveMissionID = 1;
                m_CurrentLanguage = SystemLanguage.English;
                mIsGameBGMOpen = true;
                mIsGameSoundOpen = true;
                mMyMoney = 0;
                bHaveFreeHelp = true;
            }
            fs.Close();
        }
        catch (System.Exception)
        {
            // Any failure while reading, including a bad number, closes the file and resets
            // settings to defaults; entries read before the failure stay.
            if (fs != null) fs.Close();
            dPlayerSkin = 1;
            // The indexer rather than Add keeps this from throwing if skin 1 was already read
            // before the failure.
            dicHaveSkin[dPlayerSkin] = 1;
            //--------------------------------------------
            // 加载已完成的关卡信息

            mAchieveChapterID = 1;
            mAchieveMissionID = 1;
            m_CurrentLanguage = SystemLanguage.English;
            mIsGameBGMOpen = true;
            mIsGameSoundOpen = true;
            mMyMoney = 0;
            bHaveFreeHelp = true;
        }
		
	}
    #endregion

    #region 随机配置

    /// <summary>
    /// Each value is a row index into listRandomValue and listRandomWeight; eRVBW_MAX is a count,
    /// not a row.
    /// </summary>
    public enum eRandomValueByWeightType
    {
        eRVBW_DRIFT = 0,								// 推动类
        eRVBW_MISSION_PASS = 1,				// 通过关卡
        eRVBW_MAX = 2,
    }

    public uint getRandomValueByWeight(eRandomValueByWeightType inType)
    {
        // Weighted pick over the row's five columns. For eRVBW_DRIFT the weights 500, 300, 100,
        // 100, 0 total 1000, and Next(0, 1000) gives r from 0 to 999. The running sums 500, 800,
        // 900, 1000 pick the first column whose sum exceeds r, so r = 650 selects the second
        // column and returns 100.
        int rWeight = 0;
        for (int i = 0; i < 5; i++)
        {
            rWeight += listRandomWeight[(int)inType, i];
        }

        int rRandomvalue = mRandomer.Next(0, rWeight);

        rWeight = 0;
        int rRandomIndex = 0;
        for (; rRandomIndex < 5; rRandomIndex++)
        {
            rWeight += listRandomWeight[(int)inType, rRandomIndex];
            if (rWeight > rRandomvalue)
            {
                break;
            }
        }

        // The loop always breaks while the total weight is positive; only an all-zero row leaves
        // the index at 5 and returns 0.
        uint rRandomVaule = 0;
        if (rRandomIndex < 5)
        {
            rRandomVaule = (uint)listRandomValue[(int)inType, rRandomIndex];
        }
        return rRandomVaule;
    }
    #endregion
}
