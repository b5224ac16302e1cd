/*
 * Runs a self-playing demo of a grid puzzle level: SetupArg loads a mission, sizes the grid and
 * builds one data item per cell, and Update then replays the mission's help path one direction at
 * a time after an idle countdown. Each replayed step goes through doScreenslide, which picks the
 * next cell and checks it, into the go2NextGrid coroutine. That coroutine records the move in
 * GameDataMgr.Instance.m_DemoPlayerInfo, animates the cat and redraws the path lines, then
 * rebuilds the cell data and lets checkSelfAfter2Continue decide whether the slide keeps going.
 * Grid children and DataProvider entries are both indexed by y*width+x. SetupArg must run first,
 * since it sets the mission every other method reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvroNex;

public class GameDemoPanel : MonoBehaviour {

    public UIItemGrid m_DemoMissionGrid;
    public GameObject m_DemoPlayer;
    public GameObject m_DemoPlayerShadow;
    public GameObject m_DemoPlayerBeHitSmoke;

    Vector2 st = Vector2.zero;
    Vector2 end = Vector2.zero;

    public const float minGridSize = 100;
    const uint maxGridColCount = 7;

    /// <summary>
    /// Mission loaded by SetupArg; OnShow, OnReset and getGridIndexByPos do nothing or return 0
    /// while it is null.
    /// </summary>
    GameDataMgr.missionInfo mMissionInfo = null;
    /// <summary>
    /// Index of the next entry of mMissionInfo.mHelpPath that Update replays; OnShow resets it to
    /// 0.
    /// </summary>
    uint mStepCount = 0;

    /// <summary>
    /// Delay in seconds between replayed steps when the help path has three or fewer entries.
    /// </summary>
    const float cdTime = 3.0f;
    /// <summary>
    /// Countdown in seconds that Update lowers only while an idle animation plays; at zero the next
    /// help step is taken.
    /// </summary>
    float slideCD = 0.0f;
    slideVector currentVector = slideVector.nullVector;
    bool isUsableTouch = false;

    public void SetupArg(uint missionId)
    {
        // The first argument is a fixed 100 here; only missionId varies.
        mMissionInfo = GameDataMgr.Instance.getMission(100, missionId);

        m_DemoMissionGrid.InitPos(false);
        m_DemoMissionGrid.maxPerLine = (int)mMissionInfo.jsonMission.width;
        // Cells share a 700-unit square, so a mission 7 cells wide gets 100-unit cells; the cast
        // to int drops any fraction.
        float cs = 700f / mMissionInfo.jsonMission.width;
        m_DemoMissionGrid.cellWidth = m_DemoMissionGrid.cellHeight = (int)cs;

        // OnShow fills the grid before the panel is activated, and OnShowAfter runs only after
        // activation so its coroutine can start.
        OnShow();
        NGUITools.SetActive(this.gameObject, true);
        OnShowAfter();
    }

    protected void OnShow()
    {
        if (mMissionInfo == null) {
            return;
        }

        // Clears the shared demo path state so each showing starts from a path holding only the
        // born point.
        GameDataMgr.Instance.mPlayerHelpPath.Clear();
        GameDataMgr.Instance.m_DemoPlayerInfo.Clear();
        GameDataMgr.Instance.mPlayerHelpPath.Clear();
        mStepCount = 0;
        // Scale zero hides the cat until updateBorningAnim grows it back to full size.
        m_DemoPlayer.transform.localScale = Vector3.zero;
        GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Add(new cPathInfo(mMissionInfo.dBornPoint));

        //角色换肤
        GameDataMgr.cStoreItemInfo playerSkinInfo = GameDataMgr.Instance.getStoreSkinByID(GameDataMgr.Instance.dPlayerSkin);
        // Without a store skin for the current skin id, the sprite keeps whatever atlas it already
        // has.
        if(playerSkinInfo != null)
        {
            UISprite playerSpr = m_DemoPlayer.GetComponent<UISprite>();
            UIAtlas playerAtlas = Resources.Load(playerSkinInfo.strAtlasName, typeof(UIAtlas)) as UIAtlas;
            playerSpr.atlas = playerAtlas;
        }

        m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        m_DemoPlayerShadow.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // Shadow offset for a cat facing sideways; updatePlayerMoveAnim sets the same values for
        // left and right.
        m_DemoPlayerShadow.transform.localPosition = new Vector3(9, -11, 0);
        setPlayerAnimation("catStand", true, 4);
        NGUITools.SetActive(m_DemoPlayerBeHitSmoke, false);
        updateGoldOnGround ();
        // Help paths longer than three steps start after 0.75 seconds and then step every 0.3
        // seconds; shorter ones wait cdTime before each step.
        if(mMissionInfo.mHelpPath.Count > 3)
        {
            slideCD = 0.75f;
        }
        else
        {
            slideCD = cdTime;
        }
        // OnReset builds the cell data and moves the cat onto the born point, which is the only
        // path entry at this moment.
        OnReset();
    }

    protected void OnShowAfter()
    {
        if (m_DemoMissionGrid.GetChildList().Count < 0) {
            return;
        }
        StartCoroutine(updateBorningAnim());
        // Starts run smoke on the born cell, indexed like getGridIndexByPos: born point (3,2) in a
        // 7-wide mission gives 2*7+3 = 17.
        updatePlayerRunSmoke((uint)(mMissionInfo.dBornPoint.y) * mMissionInfo.jsonMission.width + (uint)(mMissionInfo.dBornPoint.x), slideVector.right);
    }

    public void updateGoldOnGround()
    {
        // Runs on every cell of the grid at each showing.
        List<Transform> ItemList = m_DemoMissionGrid.GetChildList();
        foreach (Transform trans in ItemList) {
            MainGameSlot slot = trans.GetComponent<MainGameSlot>();
            slot.doGroundGoldDisappear3();
        }
    }

    /// <summary>
    /// Rebuilds the grid's DataProvider from the mission layout and then places the cat, so cell
    /// objects change whenever the key state changes.
    /// </summary>
    protected void OnReset() {
        if (mMissionInfo == null) {
            return;
        }

        List<UIItemData> demoMissionGridDataProvider = new List<UIItemData>();
        demoMissionGridDataProvider.Clear();

        uint index = 0;
        // dGridIndex counts up in dictionary enumeration order, so it matches the y*width+x lookup
        // only when rows and columns come out in ascending order.
        foreach (var rows in mMissionInfo.dicGameGrid) {
            Dictionary<uint, GameDataMgr.cGameGridInfo> row = rows.Value;

            foreach (var cols in row) {
                GameDataMgr.cGameGridInfo info = cols.Value;
                mainGameItem Item = new mainGameItem();

                Item.dGridIndex = index++;
                Item.dPoint = info.vecPos;
                // Left and right edges are exclusive: x == 0 marks left, otherwise x == width-1
                // marks right, so in a 7-wide mission x = 6 is the right edge.
                if ((uint)Item.dPoint.x == 0)
                {
                    Item.isLeftEdge = true;
                }
                else if((uint)Item.dPoint.x % mMissionInfo.jsonMission.width == (mMissionInfo.jsonMission.width - 1))
                {
                    Item.isRightEdge = true;
                }
                // Row 0 is the top edge, since moving up lowers y in doScreenslide.
                if ((uint)Item.dPoint.y == 0)
                {
                    Item.isUpEdge = true;
                }
                else if((uint)Item.dPoint.y % mMissionInfo.jsonMission.height == (mMissionInfo.jsonMission.height - 1))
                {
                    Item.isDownEdge = true;
                }

                Item.mGroundType = info.mGT;
                Item.mObjectType = info.mOT;

                //判断是否有黄金钥匙，是否替换锁
                if (GameDataMgr.Instance.m_DemoPlayerInfo.mIsGetLock)
                {
                    // After the key is collected the key cell shows as taken and lock blocks show
                    // as open; clearing mIsGetLock and calling OnReset turns them back.
                    if (info.mOT == eObjectType.eOT_KEY)
                    {
                        Item.mObjectType = eObjectType.eOT_KEY_HAVE;
                    }
                    if (info.mOT == eObjectType.eOT_LOCK_BLOCK)
                    {
                        Item.mObjectType = eObjectType.eOT_LOCK_BLOCK_OPEN;
                    }
                }

                // Cells are square, so the height also serves as the width.
                Item.mCellSize = m_DemoMissionGrid.cellHeight;
                demoMissionGridDataProvider.Add(Item);
            }
        } //end for
        // Assigning DataProvider replaces every item; doScreenslide and getTransferDstPos read
        // this same list.
        m_DemoMissionGrid.DataProvider = demoMissionGridDataProvider;

        // Puts the cat on the cell of the last path entry.
        updatePlayer();
    }

    /// <summary>
    /// Hatch animation: after the cat is pinned to its first stand frame, each pass adds 1/20 to
    /// its scale until x reaches 1.0, about twenty passes.
    /// </summary>
    IEnumerator updateBorningAnim()
    {
        setPlayerAnimation("noAnimation", true, 4);
        UISprite sprPlayer = m_DemoPlayer.GetComponent<UISprite>();
        sprPlayer.spriteName = "catStand01";
        uint waitFrame = 30;
        float bornFrame = 20;
        Vector3 bornScale = new Vector3(1/bornFrame, 1/bornFrame, 0);
        uint nowFrame = 0;
        while (m_DemoPlayer.transform.localScale.x < 1.0f)
        {
            // While the frame counter is under 30, a pass waits one extra frame, and each pass
            // also adds one more to the counter. The first 15 passes therefore take two frames
            // each and the rest take one.
            if (nowFrame < waitFrame)
            {
                nowFrame++;
                yield return new WaitForEndOfFrame();
            }
          
            nowFrame++;
            m_DemoPlayer.transform.localScale += bornScale;
            yield return new WaitForEndOfFrame();
        }
        // Goes back to the looping stand animation once the cat is full size.
        setPlayerAnimation("catStand", true, 4);
        yield break;
    }

    /// <summary>
    /// Removes 1/15 of the scale on each of 15 frames, taking a cat of scale 1 down to about zero.
    /// </summary>
    IEnumerator updatePlayerScaleSmallAnim()
    {
        setPlayerAnimation("noAnimation", true, 4);
        UISprite sprPlayer = m_DemoPlayer.GetComponent<UISprite>();
        sprPlayer.spriteName = "catStand01";
        uint smallFrame = 15;
        Vector3 smallScale = new Vector3(1 / (float)smallFrame, 1 / (float)smallFrame, 0);
        while (smallFrame != 0)
        {
            m_DemoPlayer.transform.localScale -= smallScale;
            smallFrame--;
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    void updatePlayer()
    {
        if (GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count > 0)
        {
            // Falls back to the first cell when the path position lies outside the grid's
            // children.
            uint playerPos = getGridIndexInLastPos();
            List<Transform> childList = m_DemoMissionGrid.GetChildList();
            if(playerPos >= childList.Count)
            {
                playerPos = 0;
            }
            Transform lastItem = childList[(int)playerPos];
            m_DemoPlayer.transform.localPosition = lastItem.localPosition;
        }
    }

    void updatePlayerStandAnim()
    {
        UISpriteAnimation uiAnimatin = m_DemoPlayer.GetComponent<UISpriteAnimation>();
        // Chooses a facing from the current prefix, so a vertical move or hit keeps its up or down
        // facing when the cat stops.
        if (uiAnimatin.namePrefix.Contains("Up")) //Up
        {
            setPlayerAnimation("catUpStand", true, 4);
        }
        else if (uiAnimatin.namePrefix.Contains("Down")) //Down
        {
            setPlayerAnimation("catDownStand", true, 4);
        }
        else
        {
            setPlayerAnimation("catStand", true, 4);
        }
    }

    void updatePlayerMoveAnim(slideVector inVec)
    {
        // Restores full size in case a hatch or shrink animation left the cat smaller.
        m_DemoPlayer.transform.localScale = Vector3.one;

        switch (inVec)
        {
            case slideVector.up:
                setPlayerAnimation("catUpMove", true, 20);
                m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_DemoPlayerShadow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                m_DemoPlayerShadow.transform.localPosition = new Vector3(0, -6, 0);
                break;
            case slideVector.down:
                setPlayerAnimation("catDownMove", true, 20);
                m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_DemoPlayerShadow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                m_DemoPlayerShadow.transform.localPosition = new Vector3(0, -6, 0);
                break;
            case slideVector.left:
                setPlayerAnimation("catMove", true, 20);
                // A 180 degree turn around Y mirrors the sideways sprite to face left; up and down
                // moves keep the unrotated sprite.
                m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 180, 0);
                m_DemoPlayerShadow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_DemoPlayerShadow.transform.localPosition = new Vector3(9, -11, 0);
                break;
            case slideVector.right:
                setPlayerAnimation("catMove", true, 20);
                m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_DemoPlayerShadow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_DemoPlayerShadow.transform.localPosition = new Vector3(9, -11, 0);
                break;
            default:
                m_DemoPlayer.transform.localRotation = Quaternion.Euler(0, 0, 0);
                break;
        }
    }

    void updatePlayerBeHitAnim()
    {
        // Hit animations do not loop, so Update switches back to a stand animation when one ends.
        UISpriteAnimation uiAnimatin = m_DemoPlayer.GetComponent<UISpriteAnimation>();
        if (uiAnimatin.namePrefix.Contains("Up")) //Up
        {
            setPlayerAnimation("catUpBeHit", false, 40);
        }
        else if (uiAnimatin.namePrefix.Contains("Down")) //Down
        {
            setPlayerAnimation("catDownBeHit", false, 40);
        }
        else
        {
            setPlayerAnimation("catBeHit", false, 40);
        }
    }

    void setPlayerAnimation(string inAnimaNamePrefix, bool isLoop, int inframesPerSecond)
    {
        UISpriteAnimation uiAnimatin = m_DemoPlayer.GetComponent<UISpriteAnimation>();
        // Changing the prefix picks which sprite frames play; Update and the stand and hit helpers
        // read namePrefix back to learn the current state.
        uiAnimatin.namePrefix = inAnimaNamePrefix;
        uiAnimatin.loop = isLoop;
        uiAnimatin.framesPerSecond = inframesPerSecond;
        uiAnimatin.Play();
    }

    void pausePlayerAnimation(bool isPause)
    {
        UISpriteAnimation uiAnimatin = m_DemoPlayer.GetComponent<UISpriteAnimation>();
        if (isPause)
        {
            uiAnimatin.Pause();

        }
        else
        {
            uiAnimatin.Play();
        }
    }

    void updatePlayerBeHitSmoke(slideVector inVec)
    {
        switch(inVec)
        {
            case slideVector.up:
                // Places the smoke 40 units from the cat on the side it ran into, turned to face
                // that side; left and right share one placement.
                m_DemoPlayerBeHitSmoke.transform.localPosition = new Vector3(00, 40, 0);
                m_DemoPlayerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case slideVector.down:
                m_DemoPlayerBeHitSmoke.transform.localPosition = new Vector3(00, -40, 0);
                m_DemoPlayerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case slideVector.left:
            case slideVector.right:
                m_DemoPlayerBeHitSmoke.transform.localPosition = new Vector3(40, 00, 0);
                m_DemoPlayerBeHitSmoke.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
        }
        // The smoke does not loop; Update hides it again once it has finished playing.
        NGUITools.SetActive(m_DemoPlayerBeHitSmoke, true);
        UISpriteAnimation uiAnimatin = m_DemoPlayerBeHitSmoke.GetComponent<UISpriteAnimation>();
        uiAnimatin.Play();
    }

    void updateObjBlockBeHint(slideVector inVec, uint inGridIndex)
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        // The index is checked against the child list before use; out-of-range indexes are ignored
        // without any effect.
        if(inGridIndex < childList.Count)
        {
            MainGameSlot slot = childList[(int)inGridIndex].GetComponent<MainGameSlot>();
            slot.BlockBeHint(inVec);
        }
    }

    void updateObjReachScale(uint inGridIndex)
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        if (inGridIndex < childList.Count)
        {
            MainGameSlot slot = childList[(int)inGridIndex].GetComponent<MainGameSlot>();
            // Gives the target cell a 0.03 scale pulse.
            slot.reachScale(0.03f);
        }
    }

    void updateObjTrap(uint inGridIndex, bool isOn, slideVector inVec)
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        if (inGridIndex < childList.Count)
        {
            MainGameSlot slot = childList[(int)inGridIndex].GetComponent<MainGameSlot>();
            // isOn true plays the trap closing on the cat; a backward exit passes false.
            slot.trapAnim(inVec, isOn);
        }
    }

    void updatePlayerRunSmoke(uint inGridIndex, slideVector inVec)
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        if (inGridIndex < childList.Count)
        {
            MainGameSlot slot = childList[(int)inGridIndex].GetComponent<MainGameSlot>();
            slot.updateStartRunSmoke(inVec);
        }
    }

    void stopPlayerRunSmoke()
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        // Stops run smoke on every cell, not only the cat's cell.
        foreach (Transform trans in childList) {
            MainGameSlot slot = trans.GetComponent<MainGameSlot>();
            slot.stopRunSmoke();
        }
    }

    void updateAllLine()
    {
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        foreach (Transform trans in childList) {
            MainGameSlot slot = trans.GetComponent<MainGameSlot>();
            // Every cell redraws its line from the shared path state, used when a reset tile
            // enables or disables the path.
            slot.updateLine();
        }
    }

    void doOpenMissionSuc()
    {
        if (mMissionInfo == null) {
            return;
        }
        // Restarts the whole demo: OnShow clears the path and step count and rebuilds the grid,
        // and OnShowAfter hatches the cat again.
        OnShow();
        OnShowAfter();
    }

    public void Update(){
        UISpriteAnimation uiAnimatin = m_DemoPlayer.GetComponent<UISpriteAnimation>();
        // A finished non-looping animation, such as a hit, hands back to the stand animation for
        // the current facing.
        if (!uiAnimatin.loop && !uiAnimatin.isPlaying)
        {
            updatePlayerStandAnim();
        }
        if(uiAnimatin.isPlaying)
        {
            // The countdown runs only while a stand or noAnimation sprite is playing, so it stays
            // paused during moves and hits.
            if(uiAnimatin.namePrefix.Equals("catStand") || uiAnimatin.namePrefix.Equals("catUpStand")
                || uiAnimatin.namePrefix.Equals("catDownStand") || uiAnimatin.namePrefix.Equals("noAnimation"))
            {
                slideCD -= Time.deltaTime;
                if(slideCD <= 0)
                {
                    // If the last path entry is a trap, the replay restarts instead of reading the
                    // next help step.
                    if (GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1].mObjectType == eObjectType.eOT_TRAP)
                    {
                        doOpenMissionSuc();
                        return;
                    }
                    // Each help entry is cast straight to slideVector; mStepCount grows by one per
                    // replayed step.
                    slideVector stepVec = (slideVector)(mMissionInfo.mHelpPath[(int)mStepCount]);
                    doScreenslide(stepVec, false, true);
                    mStepCount++;
                    if (mMissionInfo.mHelpPath.Count > 3)
                    {
                        slideCD = 0.3f;
                    }
                    else
                    {
                        slideCD = cdTime;
                    }
                }
            }
        }

        var effectAnimation = m_DemoPlayerBeHitSmoke.GetComponent<UISpriteAnimation>();
        // The hit smoke stays visible only while its one-shot animation runs.
        if (!effectAnimation.loop && !effectAnimation.isPlaying)
        {
            NGUITools.SetActive(m_DemoPlayerBeHitSmoke, false);
        }
    }

    public uint getGridIndexByPos(Vector2 inPos)
    {
        if(mMissionInfo == null)
        {
            return 0;
        }

        // Row-major index: position (3,2) in a 7-wide mission gives 2*7+3 = 17; the float
        // coordinates are truncated by the casts.
        return (uint)(inPos.y) * mMissionInfo.jsonMission.width + (uint)(inPos.x);
    }

    public uint getGridIndexInLastPos()
    {
        // An empty path returns cell 0.
        if (GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count == 0)
        {
            return 0;
        }
        cPathInfo lastPath = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1];
        return getGridIndexByPos(lastPath.mPos);
    }

    void doScreenslide(slideVector inVec, bool isBack, bool isFirst = false)
    {
        // Looks up the cat's current cell from the last path entry and stops if the index is past
        // the data list.
        uint nowDataPos = getGridIndexInLastPos();
        List<UIItemData> nowDataList = m_DemoMissionGrid.DataProvider;
        if(nowDataPos >= nowDataList.Count)
        {
            return;
        }
        mainGameItem NowGridData = nowDataList[(int)nowDataPos] as mainGameItem;

        // isFirst marks a fresh slide from Update: it sets the move animation and run smoke, and
        // isBack is recomputed from the last path entry, so the caller's isBack is ignored.
        if (isFirst)
        {
            updatePlayerMoveAnim(inVec);
            isBack = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1].isPathBack(inVec);

            updatePlayerRunSmoke(NowGridData.dGridIndex, inVec);
        }
        // A transfer cell sends the cat to its partner when it enters the source going forward, or
        // leaves a non-source transfer going back; otherwise the next cell is the neighbour in the
        // slide direction.
        Vector2 nextPos = Vector2.zero;

        //判断是否传送
        if (NowGridData.checkIsTransfer()
            && ((GameDataMgr.Instance.m_DemoPlayerInfo.isTransferSrc(NowGridData) && (isBack == false)) ||
                (GameDataMgr.Instance.m_DemoPlayerInfo.isTransferSrc(NowGridData) == false && isBack == true)))
        {
            nextPos = getTransferDstPos(NowGridData);
            // An x below zero is getTransferDstPos's marker for a missing partner, and the slide
            // ends where it is.
            if(nextPos.x < 0)
            {
                return;
            }
        }
        else
        {
            // Turn tiles act only when reached mid-slide, not on the step that starts a slide from
            // them. Going back follows the stored return direction, and going forward takes the
            // tile's direction and pulses it.
            if (!isFirst && NowGridData.getTrunVec() != slideVector.nullVector)
            {
                if (isBack == true) //判断转向方块返回方向
                {
                    slideVector returnVec = GameDataMgr.Instance.m_DemoPlayerInfo.getVecInBack();
                    if (returnVec != slideVector.nullVector)
                    {
                        inVec = returnVec;
                    }
                }
                else
                {
                    inVec = NowGridData.getTrunVec();
                    //和反转字相同操作
                    updateObjReachScale(NowGridData.dGridIndex);
                }
            }

            //检测路线是否可继续
            if (!checkSelfBefore2Continue(inVec, NowGridData, isBack))
            {
                // The current cell can end the slide before any neighbour is looked at, such as a
                // trap going forward or an edge in the slide direction.
                return;
            }

            //获取下一个测试格子
            switch (inVec)
            {
                // Subtracting Vector2.up lowers y, which moves up the screen since row 0 is the
                // top edge; down adds one to y.
                case slideVector.up:
                    nextPos = NowGridData.dPoint - Vector2.up;
                    break;
                case slideVector.down:
                    nextPos = NowGridData.dPoint - Vector2.down;
                    break;
                case slideVector.left:
                    nextPos = NowGridData.dPoint + Vector2.left;
                    break;
                case slideVector.right:
                    nextPos = NowGridData.dPoint + Vector2.right;
                    break;
                default:
                    return;
            }
        }
        uint nextDataPos = getGridIndexByPos(nextPos);
        
        // A position past the grid's data gives an index beyond the list, and the cat simply
        // stands.
        if (nextDataPos >= nowDataList.Count)
        {
            updatePlayerStandAnim();
            return;
        }
        mainGameItem nextGridData = nowDataList[(int)nextDataPos] as mainGameItem;

        //检测下一个格子对角色的影响
        if(!checkCanMove2Next(inVec, NowGridData, nextGridData, isBack))
        {
            // checkCanMove2Next plays any hit or trap effects itself before refusing the move.
            return;
        }

        // The move itself runs over several frames; chained steps start from the end of that
        // coroutine.
        StartCoroutine(
        go2NextGrid(inVec, NowGridData, nextGridData, isBack)
        );

    }

    /// <summary>
    /// Animates one cell-to-cell move, updates the shared path and, if allowed, chains the next
    /// doScreenslide in the same direction.
    /// </summary>
    IEnumerator go2NextGrid(slideVector inVec, mainGameItem NowGridData, mainGameItem nextGridData, bool isBack)
    {
        //格子和数据一定是1:1对应的
        List<Transform> childList = m_DemoMissionGrid.GetChildList();
        //通过角色位置去获取格子先
        uint nowGridIndex = getGridIndexInLastPos();
        if (nowGridIndex >= childList.Count)
        {
            updatePlayerStandAnim();
            yield break;
        }
        // A normal move is spread over 12 frames; a teleport makes it a single frame.
        int step = 12;

        //传送特殊效果
        if ((!isBack   && NowGridData.checkIsTransfer() && GameDataMgr.Instance.m_DemoPlayerInfo.isTransferSrc(NowGridData)) ||
             (isBack   && nextGridData.checkIsTransfer() && GameDataMgr.Instance.m_DemoPlayerInfo.isTransferSrc(nextGridData)) )
        {
            // Teleport spin: 30 degrees more each frame while the scale drops by (1/12)/2 = 1/24.
            // looptime drops once per turn, when z nears 360, so two turns of about 12 frames take
            // the cat to about zero scale. After that rotation and scale are restored.
            pausePlayerAnimation(true);
            float looptime = 2f;
            float rotationAngel = 30f;
            float scaleStep = (1 / (360 / rotationAngel)) / looptime;
            Vector3 vecScale = new Vector3(scaleStep, scaleStep, 0);
            while(looptime > 0)
            {
                m_DemoPlayer.transform.localEulerAngles = new Vector3(m_DemoPlayer.transform.localEulerAngles.x,
                    m_DemoPlayer.transform.localEulerAngles.y, m_DemoPlayer.transform.localEulerAngles.z + rotationAngel);
                m_DemoPlayer.transform.localScale -= vecScale;
                if((m_DemoPlayer.transform.localEulerAngles.z + rotationAngel) > 350)
                {
                    looptime--;
                }
                yield return new WaitForEndOfFrame();
            }
            m_DemoPlayer.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_DemoPlayer.transform.localScale = new Vector3(1,1,1);
            pausePlayerAnimation(false);
            step = 1;
        }
        //获取节点的父类来查询位置
        Transform nowTransform = childList[(int)nowGridIndex];
        cPathInfo nowPathNode = null;
        cPathInfo nextPathNode = null;

        //已有节点信息的修改, 数据层单纯只放线路
        if (isBack)
        {
            //当前节点退回
            nowPathNode = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1];
            // Going back pops the current node, so the new last node is the cell being returned
            // to.
            GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.RemoveAt(GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1);
            //下一个节点退回
            nextPathNode = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1];
        }
        else
        {
            //当前节点去往
            nowPathNode = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1];
            //下一个节点加入
            GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Add(new cPathInfo(nextGridData.dPoint, nextGridData.mObjectType, inVec));
            // Going forward appends a node for the target cell carrying its object type and the
            // move direction; Update reads that type to spot a trap.
            nextPathNode = GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath[GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath.Count - 1];
        }

        //判断所有辅助路径是否完成
        GameDataMgr.Instance.updateHelpLineStatus();

        // Reads the target index from the path just updated, so it is the cell being entered in
        // either direction.
        uint nextGridIndex = getGridIndexInLastPos();
        if (nextGridIndex >= childList.Count)
        {
            updatePlayerStandAnim();
            yield break;
        }
        Transform nextTransform = childList[(int)nextGridIndex];

        updatePlayerMoveAnim(inVec);

        // The distance is split into equal parts, and the cat moves from the current cell's
        // position by one part each frame.
        Vector3 deltaStep = (nextTransform.localPosition - nowTransform.localPosition) / step;
        Vector3 nowPlayerPos = nowTransform.localPosition;
        //记录原始三状态
        int stepTotal = step;
        //移动逻辑开始
        while (step > 0)
        {
            // With 12 steps, the four line updates fire at step 11 (current cell leaves), 8
            // (current cell shows the outgoing line), 4 (target cell shows the incoming line) and
            // 0 (target cell ready to leave). With one step after a teleport, all four fire on the
            // same frame in that order.
            step--;
            nowPlayerPos += deltaStep;
            m_DemoPlayer.transform.localPosition = nowPlayerPos;

            //逻辑处理分为3态值: 总共产地路线只需要直接变化前两态值风格即可  
            //极限状态: 离开时能触发的离点检测线/当前开启线
            //三分一:   当前路线检测线/下路线开启线
            //靠近过渡: 下路线检测线 离开当前位置
            if (step == stepTotal - 1)
            {
                //当前点刷新准备离开 更新线自身消散动画 下一个点不需要更新只要等角色在身上表演去往动画
                nowPathNode.addGoPathNode(slideVector.nullVector, isBack);
                MainGameSlot slot = nowTransform.GetComponent<MainGameSlot>();
                slot.updateLine();
            }
            // Integer division: 12*2/3 = 8, and 1*2/3 = 0 for a one-step move.
            if (step == (stepTotal * 2) / 3)
            {
                //当前点去往
                nowPathNode.addGoPathNode(inVec, isBack);
                MainGameSlot slot = nowTransform.GetComponent<MainGameSlot>();
                slot.updateLine();
            }
            if (step == stepTotal / 3)
            {
                //下一个点加入
                nextPathNode.addComePathNode(inVec, isBack);
                MainGameSlot slot = nextTransform.GetComponent<MainGameSlot>();
                slot.updateLine();
            }
            if (step == 0)
            {
                //下一个点准备离开 
                nextPathNode.addGoPathNode(slideVector.nullVector, isBack);
                MainGameSlot slot = nextTransform.GetComponent<MainGameSlot>();
                slot.updateLine();
            }
            yield return new WaitForEndOfFrame();
        }

        // Rebuilds the grid data after the move so key and lock changes show and the cat snaps
        // exactly onto its cell.
        OnReset(); //重置骰子状态
        if(checkSelfAfter2Continue(inVec, nextGridData, isBack))
        {
            // Continues the slide with isFirst false, so turn tiles on the newly reached cell can
            // change direction.
            doScreenslide(inVec, isBack);
        }
        yield break;
    }
    
    Vector2 getTransferDstPos(mainGameItem srcGridData)
    {
        List<UIItemData> nowData = m_DemoMissionGrid.DataProvider;
        //搜索出类型一样的目标,排除自己
        if((srcGridData.mObjectType != eObjectType.eOT_TRANSFER1 &&
                srcGridData.mObjectType != eObjectType.eOT_TRANSFER2 &&
                srcGridData.mObjectType != eObjectType.eOT_TRANSFER3 &&
                srcGridData.mObjectType != eObjectType.eOT_TRANSFER4 &&
                srcGridData.mObjectType != eObjectType.eOT_TRANSFER5))
        {
            //不是传送点类型/返回异常点
            return new UnityEngine.Vector2(-1,-1);
        }
        // Returns the first other cell with the same transfer type, in DataProvider order.
        foreach(UIItemData data in nowData)
        {
            mainGameItem dstGridData = data as mainGameItem;
            if(srcGridData.mObjectType == dstGridData.mObjectType
                && dstGridData.dGridIndex != srcGridData.dGridIndex)
            {
                return dstGridData.dPoint;
            }
        }
        //不应该到这里
        return new UnityEngine.Vector2(-1,-1);
    }

    //为Update循环前条件判断
    bool checkSelfBefore2Continue(slideVector inVec, mainGameItem NowGridData, bool isBack)
    {
        //退回的时候不会停在陷阱上面,不是则角色停止
        if (!isBack && NowGridData.checkIsTrap())
        {
            // A forward slide that starts on a trap stays put, which ends the step.
            updatePlayerStandAnim();
            return false;
        }
        //普通检测自身边界 - 触边界依旧会停
        if (NowGridData.checkIsEdge(inVec))
        {
            // Reaching an edge plays a hit without the block smoke or hint.
            updatePlayerBeHitAnim();
            //不开挡板触碰特效
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether the cat may enter nextGridData and applies the effects of leaving the
    /// current cell when going back.
    /// </summary>
    bool checkCanMove2Next(slideVector inVec, mainGameItem NowGridData, mainGameItem nextGridData, bool isBack)
    {
        //判断是否为回退，回退必须要保证与上一个节点的方向一致
        if (isBack)
        {
            // A backward move must match the direction that retraces the last path step, or the
            // cat just stands.
            if (!GameDataMgr.Instance.m_DemoPlayerInfo.isPathBack(inVec))
            {
                updatePlayerStandAnim();
                return false;
            }
        }
        else if (GameDataMgr.Instance.m_DemoPlayerInfo.isInPath(nextGridData.dPoint))
        {
            //不撞着自己不会停
            List<Transform> childList = m_DemoMissionGrid.GetChildList();
            // Running into its own path plays a hit and animates the line on the cell it ran into,
            // then stops.
            foreach (Transform trans in childList) {
                MainGameSlot slot = trans.GetComponent<MainGameSlot>();
                if (slot.mgi.dGridIndex == nextGridData.dGridIndex) {
                    updatePlayerBeHitAnim();
                    slot.updateLineAnim(inVec);
                    break;
                }
            }
            return false;
        }

        //判断移动之后角色状态
        if (nextGridData.checkIsBeBlock())
        {
            // Blocked cells stop the cat with a hit and smoke; sea blocks skip the block hint.
            updatePlayerBeHitAnim();
            updatePlayerBeHitSmoke(inVec);
            //海洋不报
            if (nextGridData.mObjectType != eObjectType.eOT_BLOCK_SEA1 && nextGridData.mObjectType != eObjectType.eOT_BLOCK_SEA2)
            {
                //om32 挡板信息提示
                updateObjBlockBeHint(inVec, nextGridData.dGridIndex);
            }
            return false;
        }

        // Backing off a reset tile enables the path again and redraws every line.
        if (isBack && NowGridData.checkIsReset())
        {
            GameDataMgr.Instance.m_DemoPlayerInfo.setEnable(true);
            //om32 骰子重置信息 - 更新线
            updateAllLine();
        }
        // Backing off a trap passes isOn false to release the trap animation.
        if (isBack && NowGridData.checkIsTrap())
        {
            //om32 陷阱信息
            //退回的角色离开时
            updateObjTrap(NowGridData.dGridIndex, !isBack, inVec);
        }

        //黄金模式所需情况
        if (isBack && NowGridData.checkIsKeyHave() && GameDataMgr.Instance.m_DemoPlayerInfo.isLastKeyInPath(NowGridData.dPoint))
        {
            // Backing off the key cell, when it is the last key on the path, drops the key and
            // rebuilds the grid so key and lock show their closed forms.
            GameDataMgr.Instance.m_DemoPlayerInfo.mIsGetLock = false;
            OnReset();
        }

        return true;
    }

    //用于确认是否继续
    bool checkSelfAfter2Continue(slideVector inVec, mainGameItem NowGridData, bool isBack)
    {
        // Reaching the goal restarts the whole demo through OnShow, which clears the path and step
        // count, and OnShowAfter, which hatches the cat again.
        if (NowGridData.checkIsGoal())
        {
            // The goal cell stands the cat, pulses the cell and clears all run smoke before
            // restarting the demo.
            updatePlayerStandAnim();
            //om32关卡完成信息
            updateObjReachScale(NowGridData.dGridIndex);
            //角色移动消除
            stopPlayerRunSmoke();
            doOpenMissionSuc();
            return false;
        }
        if (NowGridData.checkIsStop())
        {
            // A stop cell ends the slide and shrinks the cat to nothing; it stays hidden until the
            // next OnShow.
            updatePlayerStandAnim();
            //om32 角色到达信息
            updateObjReachScale(NowGridData.dGridIndex);
            //角色逐渐消小
            StartCoroutine(updatePlayerScaleSmallAnim());
            return false;
        }
        if (!isBack && NowGridData.checkIsTrap())
        {
            updatePlayerStandAnim();
            //om32 陷阱信息 - 角色陷入信息
            updateObjTrap(NowGridData.dGridIndex, !isBack, inVec);
            return false;
        }
        //om32 获取钥匙信息 钥匙消失
        if (!isBack && NowGridData.checkIsKey())
        {
            // Picking up a key sets the shared flag and rebuilds the grid, so this key and every
            // lock block switch to their opened forms; the slide still continues.
            GameDataMgr.Instance.m_DemoPlayerInfo.mIsGetLock = true;
            OnReset();
        }
        // Moving onto a reset tile disables the path, redraws all lines and restarts run smoke
        // there before the slide goes on.
        if (!isBack && NowGridData.checkIsReset())
        {
            //om32 骰子重置信息
            updateObjReachScale(NowGridData.dGridIndex);
            GameDataMgr.Instance.m_DemoPlayerInfo.setEnable(false);
            updateAllLine();
            updatePlayerRunSmoke(NowGridData.dGridIndex, inVec);
        }
        return true;
    }
}
