/*
 * Draws one cell of a grid board from a bound mainGameItem: a ground layer, an object layer with
 * optional back, top and shadow sprites, path lines for each direction, and short effects. OnReset
 * pulls the item data, rebuilds the ground and object sprites, puts the lines back at their base
 * positions and redraws them from the path lists in GameDataMgr. Update then runs idle effects for
 * the cell's object and ground type, using cooldown fields and one random generator shared across
 * those effects. The other public methods start one-shot coroutines or tween sequences, such as
 * the gold pickup, which must be called in order: doGoldOnGround, then doGroundGoldDisappear1, 2
 * and 3.
 */
using UnityEngine;
using System.Collections;
using EvroNex;
using System.Collections.Generic;
using System;

public class MainGameSlot : UIItemSlot
{
    public UISprite sprGround;
    public UISprite sprObject;
    public UISprite sprObjectShadow;
    public UISprite sprWave;
    public UISprite sprObjectTop;
    public UISprite sprObjectBack;
    /// <summary>
    /// Go lines, indexed by direction: updateLine indexes this array with slideVector values cast
    /// to int. A go line is shown where a path entry's node value is 1.
    /// </summary>
    public UISprite[] sprLineGo;

    /// <summary>
    /// Hint lines, one per direction, shown where a help path entry's node value is 2. OnReset and
    /// updateLine each loop over one array's length but index both arrays, so this array must be
    /// exactly as long as sprLineGo.
    /// </summary>
    public UISprite[] sprLineHelp;
    /// <summary>
    /// Base local positions of the lines at a cell size of 100; OnReset scales them to the real
    /// size. Element 1 still being zero is taken to mean the positions have not been captured yet.
    /// </summary>
    public Vector3[] startLinePos = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, };

    public UISprite sprObjectSmoke;
    public GameObject mTopPanel;
    public GameObject mDownPanel;
    public GameObject mLeftPanel;
    public GameObject mRightPanel;
    /// <summary>
    /// Thorn sprites of a trap cell, slid between y = -height and y = 0 by updateTrapAnim.
    /// </summary>
    public UISprite[] mSprthornGroup;
    public GameObject mTrunFlashPanel;
    public TweenPosition tweenTrunFlash;
    public TweenPosition tweenKeyEye;
    public TweenAlpha tweenDriftBottle;
    public GameObject mZZZPanel;
    public TweenScale tweenZZZ;
    public GameObject mGoldPanel;
    public GameObject mObjGold;
    public UILabel lblGoldCount;

    /// <summary>
    /// Rebound from the item data on each OnReset. Update and the animation helpers read it without
    /// a null check, so they rely on a successful bind.
    /// </summary>
    [HideInInspector]
    public mainGameItem mgi;
    [HideInInspector]
    public bool mIsHaveDriftBottle;

    /// <summary>
    /// Seconds left before the next sea wave may start. Zero means no countdown has been set yet,
    /// and OnReset sets one on the first bind.
    /// </summary>
    private float seaWaveCDTime;
    /// <summary>
    /// Created on first use with the seed (int)dGridIndex * 1000, for example 7000 for grid index
    /// 7. This gives each cell a repeatable sequence, shared by the turn flash, the key eye and the
    /// wave timing.
    /// </summary>
    public System.Random mRandomer;
    private bool isWaveAnimPlaying = false;
    /// <summary>
    /// Wave alpha seen on the previous frame. doSeaWaveAnim compares it with the current alpha to
    /// find a visible wave that has stopped fading.
    /// </summary>
    private float lastWaveAlpha = 0.0f;
    /// <summary>
    /// While true, setObjectSpr leaves the drift bottle visible on sea block cells instead of
    /// hiding it on reset.
    /// </summary>
    private bool isFriftBottleAnimPlaying = false;
    /// <summary>
    /// Countdown in seconds before the next random check for a turn flash; it starts at 0, so the
    /// first check happens on the first frame.
    /// </summary>
    private float turnFlashCD = 0f;
    private float keyEyeAnimCD = 0f;
    /// <summary>
    /// Countdown before the next grass swing check. Update sets it to 0 for any cell that is not a
    /// grass block.
    /// </summary>
    private float swingCD = 0f;

    protected override void OnReset()
    {
        base.OnReset();

        // A null result leaves every sprite untouched from the previous binding.
        mgi = GetItemData<mainGameItem>();
        // Without data nothing below can run, because the sprite setup and getWaveRandomTime both
        // dereference mgi.
        if (mgi == null)
        {
            return;
        }
        // Positions are read from the prefab layout only at the reference size of 100. Cells of
        // any other size scale from these captured values.
        if (startLinePos[1] == Vector3.zero && mgi.mCellSize == 100f)
        {
            for (int i = 0; i < sprLineGo.Length; ++i)
            {
                startLinePos[i] = sprLineGo[i].transform.localPosition;
            }
        }
        if (seaWaveCDTime == 0f)
        {
            // The first wave delay is random, between 1 and 20 seconds. This call must come after
            // the null check, because seeding the generator reads mgi.dGridIndex.
            seaWaveCDTime = getWaveRandomTime();
        }
        setGroundSpr();
        setObjectSpr();

        // A non-looping smoke animation that has finished is hidden here as well as in Update, so
        // a recycled slot does not show leftover smoke.
        UISpriteAnimation AnimOfSmoke = sprObjectSmoke.GetComponent<UISpriteAnimation>();
        if (!AnimOfSmoke.loop && !AnimOfSmoke.isPlaying)
        {
            stopRunSmoke();
        }
        // Every line is hidden and moved back to its scaled base position. This also removes any
        // offset left by doUpdateLineAnim. For example, a base of (0,30,0) at a cell size of 80
        // becomes (0,24,0).
        for (int i = 0; i < sprLineGo.Length; ++i)
        {
            NGUITools.SetActive(sprLineGo[i].gameObject, false);
            sprLineGo[i].transform.localPosition = startLinePos[i] * mgi.mCellSize / 100f;
            NGUITools.SetActive(sprLineHelp[i].gameObject, false);
            sprLineHelp[i].transform.localPosition = startLinePos[i] * mgi.mCellSize / 100f;

        }
        // Shows again only the lines that the current path lists mark for this cell.
        updateLine();
        // The trap side panels stay hidden until trapAnim shows them.
        NGUITools.SetActive(mTopPanel, false);
        NGUITools.SetActive(mDownPanel, false);
        NGUITools.SetActive(mLeftPanel, false);
        NGUITools.SetActive(mRightPanel, false);
    }

    private void setGroundSpr()
    {
        if (mgi == null)
        {
            return;
        }
        NGUITools.SetActive(sprGround.gameObject, true);
        sprGround.alpha = 1f;
        // A wave is hidden on reset unless one is running and the cell is a sea block. A wave that
        // is running on a sea block cell keeps fading across the rebind.
        if (!isWaveAnimPlaying || (mgi.mObjectType != eObjectType.eOT_BLOCK_SEA1
            && mgi.mObjectType != eObjectType.eOT_BLOCK_SEA2))
        {
            NGUITools.SetActive(sprWave.gameObject, false);
        }
        switch (mgi.mGroundType)
        {
            case eGroundType.eGT_SEA1:
                sprGround.spriteName = "mainGameBgSea1";
                break;
            case eGroundType.eGT_LAND1:
                // Both land types use the same grid tile at 70/255 (about 0.27) alpha. Sea types
                // keep the full alpha set above.
                sprGround.alpha = 70f / 255f;
                sprGround.spriteName = "ui_yxjm_gezi";
                break;
            case eGroundType.eGT_SEA2:
                sprGround.spriteName = "mainGameBgSea2";
                break;
            case eGroundType.eGT_LAND2:
                sprGround.alpha = 70f / 255f;
                sprGround.spriteName = "ui_yxjm_gezi";
                break;
            default:
                // For any other ground type, nothing is drawn under the object.
                NGUITools.SetActive(sprGround.gameObject, false);
                break;
        }
    }

    private void setObjectSpr()
    {
        if (mgi == null)
        {
            return;
        }
        NGUITools.SetActive(sprObject.gameObject, true);
        if (mgi.mObjectType != eObjectType.eOT_KEY)
        {
            sprObject.alpha = 1.0f;
        }
        sprObject.transform.localScale = Vector3.one;
        // Transfer cells keep their current rotation, so the spin added each frame by
        // updateTransferAnim carries on across resets.
        if (mgi.mObjectType != eObjectType.eOT_TRANSFER1
            && mgi.mObjectType != eObjectType.eOT_TRANSFER2
            && mgi.mObjectType != eObjectType.eOT_TRANSFER3
            && mgi.mObjectType != eObjectType.eOT_TRANSFER4
            && mgi.mObjectType != eObjectType.eOT_TRANSFER5)
        {
            sprObject.transform.localEulerAngles = Vector3.zero;
        }
        // The top layer is hidden for every type except the open lock block. The cases below
        // switch it back on where they need it.
        if (mgi.mObjectType != eObjectType.eOT_LOCK_BLOCK_OPEN)
        {
            NGUITools.SetActive(sprObjectTop.gameObject, false);
        }
        // The grass swing animation is paused on any cell that is no longer a grass block.
        if (mgi.mObjectType != eObjectType.eOT_BLOCK
            && mgi.mObjectType != eObjectType.eOT_BLOCK2
            && mgi.mObjectType != eObjectType.eOT_BLOCK3
            && mgi.mObjectType != eObjectType.eOT_BLOCK4)
        {
            UISpriteAnimation AnimOfGrass = sprObjectTop.GetComponent<UISpriteAnimation>();
            if (AnimOfGrass != null)
            {
                AnimOfGrass.Pause();
            }
        }
        // Clears any turn-arrow rotation; the turn cases below set it again.
        sprObjectTop.transform.localEulerAngles = new Vector3(0, 0, 0);
        NGUITools.SetActive(sprObjectBack.gameObject, false);
        NGUITools.SetActive(mTrunFlashPanel, false);
        NGUITools.SetActive(tweenKeyEye.gameObject, false);
        if (!isFriftBottleAnimPlaying || (mgi.mObjectType != eObjectType.eOT_BLOCK_SEA1
            && mgi.mObjectType != eObjectType.eOT_BLOCK_SEA2))
        {
            NGUITools.SetActive(tweenDriftBottle.gameObject, false);
        }
        NGUITools.SetActive(sprObjectShadow.gameObject, false);
        tweenZZZ.enabled = false;
        NGUITools.SetActive(mZZZPanel, false);
        // The sleep marker sits at x = 0 on right-edge cells and at x = 50 on all other cells.
        if (mgi.isRightEdge)
        {
            mZZZPanel.transform.localPosition = new Vector3(0, 40f, 0);
        }
        else
        {
            mZZZPanel.transform.localPosition = new Vector3(50f, 40f, 0);
        }


        switch (mgi.mObjectType)
        {
        case eObjectType.eOT_GOAL:
            sprObject.spriteName = "mainGameObjGoal";
            NGUITools.SetActive(sprObjectShadow.gameObject, true);
            sprObjectShadow.transform.localPosition = new Vector3(0, -35f, 0);
            sprObjectShadow.transform.localScale = new Vector3(0.3f, 0.5f, 1f);
            break;
            case eObjectType.eOT_BLOCK:
                sprObject.spriteName = "mainGameObjBlock";
                // A frame from the same grass set is left in place, so a reset does not jump the
                // swing animation back to frame 01. Frame 01 is set only when the top shows some
                // other sprite.
                if (!sprObjectTop.spriteName.Contains("grass_01_"))
                {
                    sprObjectTop.spriteName = "grass_01_01";
                }
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                break;
            case eObjectType.eOT_BLOCK2:
                sprObject.spriteName = "mainGameObjBlock";
                if (!sprObjectTop.spriteName.Contains("grass_02_"))
                {
                    sprObjectTop.spriteName = "grass_02_01";
                }
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                break;
            case eObjectType.eOT_BLOCK3:
                sprObject.spriteName = "mainGameObjBlock";
                if (!sprObjectTop.spriteName.Contains("grass_03_"))
                {
                    sprObjectTop.spriteName = "grass_03_01";
                }
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                break;
            case eObjectType.eOT_BLOCK4:
                sprObject.spriteName = "mainGameObjBlock";
                if (!sprObjectTop.spriteName.Contains("grass_04_"))
                {
                    sprObjectTop.spriteName = "grass_04_01";
                }
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                break;
            case eObjectType.eOT_BLOCK_SEA1:
                // A sea block draws the other sea sprite as its object and hides the ground layer
                // below it.
                sprObject.spriteName = "mainGameBgSea2";
                NGUITools.SetActive(sprGround.gameObject, false);
                break;
            case eObjectType.eOT_BLOCK_SEA2:
                sprObject.spriteName = "mainGameBgSea1";
                NGUITools.SetActive(sprGround.gameObject, false);
                break;
            case eObjectType.eOT_BORN:
                // A born cell keeps its object active but with an empty sprite name.
                sprObject.spriteName = string.Empty;
                break;
            case eObjectType.eOT_TRAP:
                sprObject.spriteName = "mainGameObjTrap";
                break;
            case eObjectType.eOT_KEY:
                // The check reads the sprite name before it is replaced. A key cell that was
                // showing the collected sprite plays the bounce once as it changes back.
                if (sprObject.gameObject.activeInHierarchy
                    && sprObject.spriteName.Contains("mainGameObjHaveKey"))
                {
                    StartCoroutine(updateReachScaleAnim());
                }
                sprObject.spriteName = "mainGameObjKey";
                sprObject.alpha = 1f;
                NGUITools.SetActive(tweenKeyEye.gameObject, true);
                break;
            case eObjectType.eOT_KEY_HAVE:
                // The bounce plays when a visible key changes to the collected state. The half
                // alpha marks that state.
                if (sprObject.gameObject.activeInHierarchy
                    && sprObject.spriteName.Contains("mainGameObjKey"))
                {
                    StartCoroutine(updateReachScaleAnim());
                }
                sprObject.spriteName = "mainGameObjHaveKey";
                sprObject.alpha = 0.5f;
                break;
            case eObjectType.eOT_LOCK_BLOCK:
                if (sprObject.gameObject.activeInHierarchy
                    && sprObject.spriteName.Contains("mainGameObjLockblockOpen"))
                {
                    StartCoroutine(updateReachScaleAnim());
                }
                // A locked block is drawn in three layers: the block behind, the block's top
                // sprite, and the lock above.
                NGUITools.SetActive(sprObjectBack.gameObject, true);
                sprObjectBack.spriteName = "mainGameObjBlock";
                sprObject.spriteName = "mainGameObjBlockTop";
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                sprObjectTop.spriteName = "lockblock";
                break;
            case eObjectType.eOT_LOCK_BLOCK_OPEN:
                // The unlock animation runs only when the change to open happens in this reset, so
                // later resets of an open block do not replay it. The coroutine turns the top
                // layer on and off by itself.
                if (sprObject.gameObject.activeInHierarchy
                    && !sprObject.spriteName.Contains("mainGameObjLockblockOpen"))
                {
                    StartCoroutine(updateUnlockScaleAnim());
                }
                sprObject.spriteName = "mainGameObjLockblockOpen";
                break;
            case eObjectType.eOT_RESET:
                sprObject.spriteName = "mainGameObjReset";
                break;
            case eObjectType.eOT_STOP:
                sprObject.spriteName = "mainGameObjStop";
                break;
            case eObjectType.eOT_TRANSFER1:
            case eObjectType.eOT_TRANSFER2:
            case eObjectType.eOT_TRANSFER3:
            case eObjectType.eOT_TRANSFER4:
            case eObjectType.eOT_TRANSFER5:
                NGUITools.SetActive(sprObjectBack.gameObject, true);
                sprObjectBack.spriteName = "mainGameObjTransferbg";
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                sprObjectTop.spriteName = "mainGameObjTransfertop";
                if (mgi.mObjectType == eObjectType.eOT_TRANSFER1)
                {
                    sprObject.spriteName = "mainGameObjTransfer1";
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRANSFER2)
                {
                    sprObject.spriteName = "mainGameObjTransfer2";
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRANSFER3)
                {
                    sprObject.spriteName = "mainGameObjTransfer3";
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRANSFER4)
                {
                    sprObject.spriteName = "mainGameObjTransfer4";
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRANSFER5)
                {
                    sprObject.spriteName = "mainGameObjTransfer5";
                }
                break;
            case eObjectType.eOT_TRUN_UP:
            case eObjectType.eOT_TRUN_DOWN:
            case eObjectType.eOT_TRUN_LEFT:
            case eObjectType.eOT_TRUN_RIGHT:
                NGUITools.SetActive(mTrunFlashPanel, true);
                sprObject.spriteName = "mainGameObjTurn";
                NGUITools.SetActive(sprObjectTop.gameObject, true);
                sprObjectTop.spriteName = "mainGameObjTurnTop";
                // Rotations are about Z: up 0, left 90, down 180 and right 270 degrees.
                if (mgi.mObjectType == eObjectType.eOT_TRUN_UP)
                {
                    sprObjectTop.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRUN_DOWN)
                {
                    sprObjectTop.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRUN_LEFT)
                {
                    sprObjectTop.transform.localEulerAngles = new Vector3(0, 0, 90);
                }
                else if (mgi.mObjectType == eObjectType.eOT_TRUN_RIGHT)
                {
                    sprObjectTop.transform.localEulerAngles = new Vector3(0, 0, 270);
                }
                break;
            default:
                // An object type not listed here shows no object sprite.
                NGUITools.SetActive(sprObject.gameObject, false);
                break;
        }
    }

    public void updateTurnFlashAnim()
    {
        // This runs only while the flash panel is shown, which setObjectSpr does for turn cells.
        if (mTrunFlashPanel.activeInHierarchy)
        {
            turnFlashCD -= Time.deltaTime;
            if (turnFlashCD <= 0f)
            {
                if (mRandomer == null)
                {
                    mRandomer = new System.Random((int)mgi.dGridIndex * 1000);
                }
                // Next(1, 100) returns 1 to 99, so a flash plays on 49 of 99 checks. Next(3, 6)
                // then sets the next check 3, 4 or 5 seconds away.
                int i = mRandomer.Next(1, 100);
                if (i > 50)
                {
                    tweenTrunFlash.ResetToBeginning();
                    tweenTrunFlash.PlayForward();
                }
                turnFlashCD = mRandomer.Next(3, 6);
            } 
        }
    }
    public void updateKeyEyeAnim()
    {
        // Same roll as the turn flash, on its own countdown, for uncollected key cells only.
        if (mgi.mObjectType == eObjectType.eOT_KEY)
        {
            keyEyeAnimCD -= Time.deltaTime;
            if (keyEyeAnimCD <= 0f)
            {
                if (mRandomer == null)
                {
                    mRandomer = new System.Random((int)mgi.dGridIndex * 1000);
                }
                int i = mRandomer.Next(1, 100);
                if (i > 50)
                {
                    tweenKeyEye.ResetToBeginning();
                    tweenKeyEye.PlayForward();
                }
                keyEyeAnimCD = mRandomer.Next(3, 6);
            } 
        }
    }

    public void updateLine()
    {
        // All lines start hidden. Path entries whose node value is 0 leave their direction hidden.
        for (int i = 0; i < sprLineHelp.Length; ++i)
        {
            NGUITools.SetActive(sprLineGo[i].gameObject, false);
            NGUITools.SetActive(sprLineHelp[i].gameObject, false);
        }
        // Help path first: a direction whose node value is 2 gets a hint line, but only while the
        // entry is enabled.
        foreach (cPathInfo pPathInfo in GameDataMgr.Instance.mPlayerHelpPath)
        {
            if (pPathInfo.mPos == mgi.dPoint)
            {
                for (int i = 0; i < sprLineHelp.Length; ++i)
                {
                    if (pPathInfo.mPathNode[i] == 0)
                    {
                        continue;
                    }
                    // A disabled entry does not hide a hint line that an earlier enabled entry for
                    // the same cell has already shown.
                    if (sprLineHelp[i].gameObject.activeInHierarchy
                        && pPathInfo.mIsEnable == false)
                    {
                        continue;
                    }
                    NGUITools.SetActive(sprLineHelp[i].gameObject, pPathInfo.mIsEnable && pPathInfo.mPathNode[i] == 2);
                    if (mgi.mObjectType == eObjectType.eOT_RESET)
                    {
                        // On a reset cell, the hint line at the entry's mPassVec index is hidden.
                        NGUITools.SetActive(sprLineHelp[(int)pPathInfo.mPassVec].gameObject, false);
                    }
                }
            }
        }
        // Player path second: a node value of 1 shows a go line. Because this pass runs after the
        // help pass, it can hide hint lines.
        foreach (cPathInfo pPathInfo in GameDataMgr.Instance.m_PlayerInfo.mPlayerPath)
        {
            if (pPathInfo.mPos == mgi.dPoint)
            {
                for (int i = 0; i < sprLineGo.Length; ++i)
                {
                    if (pPathInfo.mPathNode[i] == 0)
                    {
                        continue;
                    }

                    NGUITools.SetActive(sprLineGo[i].gameObject, pPathInfo.mIsEnable && pPathInfo.mPathNode[i] == 1);
                    if (mgi.mObjectType == eObjectType.eOT_RESET)
                    {
                        // On a reset cell the line facing the incoming direction is hidden.
                        if (pPathInfo.mPassVec == slideVector.up)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.down].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.down)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.up].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.left)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.right].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.right)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.left].gameObject, false);
                        }
                    }
                    // Where a go line is shown, the hint line for the same direction is hidden, so
                    // the real path takes precedence over the hint.
                    if (sprLineGo[i].gameObject.activeInHierarchy)
                    {
                        NGUITools.SetActive(sprLineHelp[i].gameObject, false);
                    }
                }
            }
        }
        // The demo player path gets the same handling as the player path, so a demo run draws go
        // lines the same way.
        foreach (cPathInfo pPathInfo in GameDataMgr.Instance.m_DemoPlayerInfo.mPlayerPath)
        {
            if (pPathInfo.mPos == mgi.dPoint)
            {
                for (int i = 0; i < sprLineGo.Length; ++i)
                {
                    if (pPathInfo.mPathNode[i] == 0)
                    {
                        continue;
                    }
                    NGUITools.SetActive(sprLineGo[i].gameObject, pPathInfo.mIsEnable && pPathInfo.mPathNode[i] == 1);

                    if (mgi.mObjectType == eObjectType.eOT_RESET)
                    {
                        if (pPathInfo.mPassVec == slideVector.up)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.down].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.down)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.up].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.left)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.right].gameObject, false);
                        }
                        else if (pPathInfo.mPassVec == slideVector.right)
                        {
                            NGUITools.SetActive(sprLineGo[(int)slideVector.left].gameObject, false);
                        }
                    }
                    if (sprLineGo[i].gameObject.activeInHierarchy)
                    {
                        NGUITools.SetActive(sprLineHelp[i].gameObject, false);
                    }
                }
            }
        }
    }
    public void updateLineAnim(slideVector inVec)
    {
        StartCoroutine(doUpdateLineAnim(inVec));
    }
    private IEnumerator doUpdateLineAnim(slideVector inVec)
    {
        uint animCount = 3;
        float distance = 3f;
        float[] speed;
        Vector3 disVec;
        switch (inVec)
        {
            case slideVector.up:
                speed = new float[]{2f,2f,2f,1f,1f};
                disVec = Vector3.up;
                break;
            case slideVector.down:
                speed = new float[] { 2f, 2f, 2f, 1f, 1f };
                disVec = Vector3.down;
                break;
            case slideVector.left:
                speed = new float[] { 2f, 1f, 1f, 2f, 2f };
                disVec = Vector3.left;
                break;
            case slideVector.right:
                speed = new float[] { 2f, 1f, 1f, 2f, 2f };
                disVec = Vector3.right;
                break;
            default:
                // For any other direction the lines do not move.
                yield break;
        }
        uint i = animCount;
        while (i > 0)
        {
            int j = 0;
            foreach (UISprite sprLine in sprLineGo)
            {
                if (sprLine.gameObject.activeInHierarchy)
                {
                    sprLine.transform.localPosition += disVec * speed[j] * distance;
                }
                j++;
            }
            i--;
            yield return new WaitForEndOfFrame();
        }

        // The return pass uses the same speeds, subtracted. A line that changes visibility between
        // the two passes is put back by OnReset.
        i = 0;
        while (i < animCount)
        {
            int j = 0;
            foreach (UISprite sprLine in sprLineGo)
            {
                if (sprLine.gameObject.activeInHierarchy)
                {
                    sprLine.transform.localPosition -= disVec * speed[j] * distance;
                }
                j++;
            }
            i++;
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    protected override void Update()
    {
        base.Update();

        // The smoke is hidden as soon as its non-looping animation has finished.
        if (sprObjectSmoke.gameObject.activeInHierarchy)
        {
            UISpriteAnimation AnimOfSmoke = sprObjectSmoke.GetComponent<UISpriteAnimation>();
            if (!AnimOfSmoke.loop && !AnimOfSmoke.isPlaying)
            {
                stopRunSmoke();
            }
        }
        // The swing countdown is cleared on non-grass cells, so a cell that becomes grass checks
        // on its first frame.
        if (mgi.mObjectType != eObjectType.eOT_BLOCK
            && mgi.mObjectType != eObjectType.eOT_BLOCK2
            && mgi.mObjectType != eObjectType.eOT_BLOCK3
            && mgi.mObjectType != eObjectType.eOT_BLOCK4)
        {
            swingCD = 0f;
        }
        switch (mgi.mObjectType)
        {
            case eObjectType.eOT_TRANSFER1:
            case eObjectType.eOT_TRANSFER2:
            case eObjectType.eOT_TRANSFER3:
            case eObjectType.eOT_TRANSFER4:
            case eObjectType.eOT_TRANSFER5:
                updateTransferAnim();
                break;
            case eObjectType.eOT_BLOCK_SEA1:
            case eObjectType.eOT_BLOCK_SEA2:
                // Sea block cells run the wave here and return, so the ground switch below does
                // not run it a second time in the frame.
                doSeaWaveAnim();
                // Sea block cells run the wave here and return, so the grass, turn, key and ground
                // checks below are skipped for them.
                return;
            case eObjectType.eOT_BLOCK2:
            case eObjectType.eOT_BLOCK3:
            case eObjectType.eOT_BLOCK4:
            case eObjectType.eOT_BLOCK:
                swingCD -= Time.deltaTime;
                if (swingCD <= 0f)
                {
                    // This roll uses a fresh unseeded generator, not the shared per-cell
                    // mRandomer.
                    System.Random Randomer = new System.Random();
                    int i = Randomer.Next(1, 100);
                    if (!sprObjectTop.spriteName.Contains("grass_01_")
                        && !sprObjectTop.spriteName.Contains("grass_02_")
                        && !sprObjectTop.spriteName.Contains("grass_03_")
                        && !sprObjectTop.spriteName.Contains("grass_04_"))
                    {
                        // When the top shows no grass frame, the roll is forced to 100 so the
                        // animation always starts. The prefix set below brings the right grass set
                        // into use.
                        i = 100;
                    }
                    if (i > 50)
                    {
                        UISpriteAnimation AnimOfGrass = sprObjectTop.GetComponent<UISpriteAnimation>();
                        if (AnimOfGrass != null)
                        {
                            if (mgi.mObjectType == eObjectType.eOT_BLOCK)
                            {
                                AnimOfGrass.namePrefix = "grass_01_";
                            }
                            else if (mgi.mObjectType == eObjectType.eOT_BLOCK2)
                            {
                                AnimOfGrass.namePrefix = "grass_02_";
                            }
                            else if (mgi.mObjectType == eObjectType.eOT_BLOCK3)
                            {
                                AnimOfGrass.namePrefix = "grass_03_";
                            }
                            else if (mgi.mObjectType == eObjectType.eOT_BLOCK4)
                            {
                                AnimOfGrass.namePrefix = "grass_04_";
                            }
                            AnimOfGrass.Play();
                        }
                    }
                    // The swing check runs again 2 seconds later, whether or not a swing played.
                    swingCD = 2f;
                }
                break;
            case eObjectType.eOT_TRUN_UP:
            case eObjectType.eOT_TRUN_DOWN:
            case eObjectType.eOT_TRUN_LEFT:
            case eObjectType.eOT_TRUN_RIGHT:
                updateTurnFlashAnim();
                break;
            case eObjectType.eOT_KEY:
                updateKeyEyeAnim();
                break;
            default:
                break;
        }
        switch (mgi.mGroundType)
        {
            case eGroundType.eGT_SEA1:
            case eGroundType.eGT_SEA2:
                doSeaWaveAnim();
                break;
            default:
                break;
        }
    }

    public void updateTransferAnim()
    {
        // Adds 4 degrees per frame, so the speed depends on the frame rate: about 240 degrees a
        // second at 60 fps.
        sprObject.transform.localEulerAngles = new Vector3(sprObject.transform.localEulerAngles.x, sprObject.transform.localEulerAngles.y, sprObject.transform.localEulerAngles.z + 4);
    }

    /// <summary>
    /// Returns a delay spread evenly over [1, 20) seconds. For example, a fraction of 0.5 gives 0.5
    /// × 19 + 1 = 10.5.
    /// </summary>
    public float getWaveRandomTime()
    {
        if (mRandomer == null)
        {
            mRandomer = new System.Random((int)mgi.dGridIndex * 1000);
        }
        float minValue = 1f;
        float maxValue = 20f;
        double fraction = mRandomer.NextDouble();
        return (float)(fraction * (maxValue - minValue) + minValue);
    }

    public void doSeaWaveAnim()
    {
        if (mgi == null)
        {
            return;
        }
        // While the wave is hidden it counts down. When the countdown runs out, it starts the fade
        // coroutine.
        if (!sprWave.gameObject.activeInHierarchy)
        {
            if (seaWaveCDTime <= 0f)
            {
                isWaveAnimPlaying = true;
                // This draw only picks the wave sprite: values above 10 use one sprite and the
                // rest use the other. It also advances the shared generator.
                float randomTime = getWaveRandomTime();
                sprWave.spriteName = randomTime > 10f ? "seawave01" : "seawave02";
                sprWave.alpha = 0f;
                NGUITools.SetActive(sprWave.gameObject, true);
                StartCoroutine(updateSeaWaveAnim());
                // The early return leaves lastWaveAlpha from the previous frame. A new wave starts
                // at alpha 0, so it cannot trip the stall check straight away.
                return;
            }
            seaWaveCDTime -= Time.deltaTime;
        }
        else if (lastWaveAlpha != 0
            && lastWaveAlpha == sprWave.alpha)
        {
            NGUITools.SetActive(sprWave.gameObject, false);
            isWaveAnimPlaying = false;
            seaWaveCDTime = getWaveRandomTime();
        }
        lastWaveAlpha = sprWave.alpha;
    }

    /// <summary>
    /// Fades in by 0.01 a frame until alpha reaches 0.95 (about 95 frames), then fades out to 0 at
    /// the same rate. At the end it hides the wave and sets the next delay.
    /// </summary>
    private IEnumerator updateSeaWaveAnim()
    {
        while (sprWave.alpha < 0.95f)
        {
            sprWave.alpha += 0.01f;
            yield return new WaitForEndOfFrame();
        }

        while (sprWave.alpha > 0.0f)
        {
            sprWave.alpha -= 0.01f;
            yield return new WaitForEndOfFrame();
        }
        NGUITools.SetActive(sprWave.gameObject, false);
        isWaveAnimPlaying = false;
        seaWaveCDTime = getWaveRandomTime();
        yield break;
    }

    /// <summary>
    /// Replays the bottle tween from the start. The flag keeps the bottle visible across resets on
    /// sea block cells.
    /// </summary>
    public void doDriftBottleAnim()
    {
        NGUITools.SetActive(tweenDriftBottle.gameObject, true);
        tweenDriftBottle.ResetToBeginning();
        tweenDriftBottle.PlayForward();
        isFriftBottleAnimPlaying = true;
    }

    /// <summary>
    /// First step of the gold sequence. It shows the panel and sets the label text, for example
    /// "+5" for 5, but keeps the label hidden. It rewinds both tweens without playing them.
    /// </summary>
    public void doGoldOnGround(uint goldCount)
    {
        NGUITools.SetActive(mGoldPanel, true);
        lblGoldCount.text = "+" + goldCount.ToString();
        NGUITools.SetActive(lblGoldCount.gameObject, false);

        TweenPosition pos = mObjGold.GetComponent<TweenPosition>();
        pos.ResetToBeginning();

        TweenAlpha alp = mObjGold.GetComponent<TweenAlpha>();
        alp.ResetToBeginning();
    }
    public void doGroundGoldDisappear1()
    {
        // This step is ignored unless doGoldOnGround has shown the panel.
        if (!mGoldPanel.activeInHierarchy)
        {
            return;
        }
        NGUITools.SetActive(lblGoldCount.gameObject, true);
        TweenPosition pos = mObjGold.GetComponent<TweenPosition>();
        pos.PlayForward();
    }

    public void doGroundGoldDisappear2()
    {
        // Third step: fades the gold out. The position tween started in step 1 may still be
        // running.
        TweenAlpha alp = mObjGold.GetComponent<TweenAlpha>();
        alp.PlayForward();
    }
    public void doGroundGoldDisappear3()
    {
        // Last step: hides the panel and disables both tweens, so they stay still until the next
        // doGoldOnGround rewinds them.
        NGUITools.SetActive(mGoldPanel, false);
        TweenPosition pos = mObjGold.GetComponent<TweenPosition>();
        pos.enabled = false;
        TweenAlpha alp = mObjGold.GetComponent<TweenAlpha>();
        alp.enabled = false;
    }

    public void delDriftBottleAnim()
    {
        NGUITools.SetActive(tweenDriftBottle.gameObject, false);
        isFriftBottleAnimPlaying = false;
    }

    public void BlockBeHint(slideVector inVec)
    {
        StartCoroutine(updateBlockBeHintAnim(inVec));
    }

    private IEnumerator updateBlockBeHintAnim(slideVector inVec)
    {
        // For a direction such as up, this assumes the top starts at local zero. Two frames move
        // both layers +3 each, to 6 units, and scale by 1.02² ≈ 1.040. The step then reverses, and
        // one frame moves back to 3 units with scale ≈ 1.061. Both layers then snap back to zero
        // and scale one.
        int looptime = 2;
        Vector3 step = Vector3.zero;
        switch (inVec)
        {
            case slideVector.up:
                step = Vector3.up;
                break;
            case slideVector.down:
                step = Vector3.down;
                break;
            case slideVector.left:
                step = Vector3.left;
                break;
            case slideVector.right:
                step = Vector3.right;
                break;
        }
        Vector3 startStep = step; 
        float scaleStep = 0.02f;
        while (looptime > 0)
        {
            do
            {
                for (int i = 0; i < looptime; ++i)
                {
                    sprObjectTop.transform.localPosition += step * 3f;
                    sprObjectTop.transform.localScale *= (1f + scaleStep);
                    sprObject.transform.localPosition += step * 3f;
                    sprObject.transform.localScale *= (1f + scaleStep);
                    yield return new WaitForEndOfFrame();
                }
                // The step flips only when the top is away from zero. The scale direction flips
                // only when it lands exactly on zero, which does not happen in the trace above.
                if (sprObjectTop.transform.localPosition != Vector3.zero)
                {
                    step = -step;
                }
                if (sprObjectTop.transform.localPosition == Vector3.zero)
                {
                    scaleStep = -scaleStep;
                }

            } while (sprObjectTop.transform.localPosition == Vector3.zero
                && startStep == step);

            looptime -= 1;
        }
        sprObjectTop.transform.localPosition = Vector3.zero;
        sprObjectTop.transform.localScale = Vector3.one;
        sprObject.transform.localPosition = Vector3.zero;
        sprObject.transform.localScale = Vector3.one;
        yield break;
    }

    public void updateObjZZZAnim()
    {
        // Shows the sleep marker and replays its scale tween from the start.
        NGUITools.SetActive(mZZZPanel, true);
        tweenZZZ.ResetToBeginning();
        tweenZZZ.PlayForward();
    }

    public void reachScale(float scaleStep = 0.03f)
    {
        StartCoroutine(updateReachScaleAnim(scaleStep));
    }

    /// <summary>
    /// Grows the object by a factor of 1.03 for 10 frames (about 1.344), then shrinks it by 0.97
    /// for 10 frames (about 0.991). It then snaps the scale to exactly one.
    /// </summary>
    private IEnumerator updateReachScaleAnim(float scaleStep = 0.03f)
    {
        int looptime = 2;
        int sclaeCount = 10;
        while (looptime > 0)
        {
            for (int i = 0; i < sclaeCount; ++i)
            {
                sprObject.transform.localScale *= (1f + scaleStep);
                yield return new WaitForEndOfFrame();
            }
            scaleStep = -scaleStep;

            looptime -= 1;
        }

        sprObject.transform.localScale = Vector3.one;
        // A stop cell waits 10 more frames after the pulse and then shows the sleep marker.
        if (mgi.mObjectType == eObjectType.eOT_STOP)
        {
            uint waitingFrame = 10;
            while (waitingFrame > 0)
            {
                yield return new WaitForEndOfFrame();
                waitingFrame--;
            }
            updateObjZZZAnim();
        }
        yield break;
    }

    /// <summary>
    /// Shows the opening lock sprite on the top layer and pulses it the same way as
    /// updateReachScaleAnim. It then hides the top layer, so an open block shows only its object
    /// sprite.
    /// </summary>
    private IEnumerator updateUnlockScaleAnim()
    {
        NGUITools.SetActive(sprObjectTop.gameObject, true);
        sprObjectTop.spriteName = "lockblockopening";
        int looptime = 2;
        int sclaeCount = 10;
        float scaleStep = 0.03f;
        while (looptime > 0)
        {
            for (int i = 0; i < sclaeCount; ++i)
            {
                sprObjectTop.transform.localScale *= (1f + scaleStep);
                yield return new WaitForEndOfFrame();
            }
            scaleStep = -scaleStep;

            looptime -= 1;
        }

        sprObjectTop.transform.localScale = Vector3.one;

        NGUITools.SetActive(sprObjectTop.gameObject, false);
        yield break;
    }

    public void trapAnim(slideVector inVec,  bool isOn)
    {
        foreach (UISprite sprThorn in mSprthornGroup)
        {
            // Raising thorns start fully lowered at -height, and lowering thorns start at 0, so
            // each call moves the thorns from one end to the other.
            if (isOn)
            {
                sprThorn.transform.localPosition = new Vector3(0, -sprThorn.height, 0);
            }
            else
            {
                sprThorn.transform.localPosition = Vector3.zero;
            }
        }
        // All four side panels are shown, then the one picked by direction and state is hidden.
        // Raising while moving up hides the bottom panel, and lowering while moving down hides it
        // too. The panels stay shown until the next OnReset.
        NGUITools.SetActive(mTopPanel, true);
        NGUITools.SetActive(mDownPanel, true);
        NGUITools.SetActive(mLeftPanel, true);
        NGUITools.SetActive(mRightPanel, true);
        if (isOn && inVec == slideVector.up
            || (!isOn && inVec == slideVector.down))
        {
            NGUITools.SetActive(mDownPanel, false);
        }
        else if (!isOn && inVec == slideVector.up
            || (isOn && inVec == slideVector.down))
        {
            NGUITools.SetActive(mTopPanel, false);
        }
        else if (isOn && inVec == slideVector.left
            || (!isOn && inVec == slideVector.right))
        {
            NGUITools.SetActive(mRightPanel, false);
        }
        else if (!isOn && inVec == slideVector.left
            || (isOn && inVec == slideVector.right))
        {
            NGUITools.SetActive(mLeftPanel, false);
        }
        StartCoroutine(updateTrapAnim(isOn, inVec));
    }

    /// <summary>
    /// Moves every thorn 10 units per frame. For example, height 45 goes -45, -35, -25, -15, -5,
    /// then clamps to 0 on the fifth frame. The loop ends after the first pass in which any thorn
    /// reaches its limit.
    /// </summary>
    private IEnumerator updateTrapAnim(bool isOn, slideVector inVec)
    {
        bool isContinue = true;
        while (isContinue)
        {
            foreach (UISprite sprThorn in mSprthornGroup)
            {
                if (isOn)
                {
                    sprThorn.transform.localPosition += Vector3.up * 10f;
                    if (sprThorn.transform.localPosition.y >= 0)
                    {
                        sprThorn.transform.localPosition = Vector3.zero;
                        isContinue = false;
                    }
                }
                else
                {
                    sprThorn.transform.localPosition += Vector3.down * 10f;
                    if (sprThorn.transform.localPosition.y <= -sprThorn.height)
                    {
                        sprThorn.transform.localPosition = new Vector3(0, -sprThorn.height, 0);
                        isContinue = false;
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    public void updateStartRunSmoke(slideVector inVec)
    {
        switch (inVec)
        {
            case slideVector.up:
                // The smoke turns 45 degrees for up, -135 for down and 0 for right. For left it is
                // mirrored by 180 degrees about Y.
                sprObjectSmoke.transform.localEulerAngles = new Vector3(0, 0, 45f);
                break;
            case slideVector.down:
                sprObjectSmoke.transform.localEulerAngles = new Vector3(0, 0, -135f);
                break;
            case slideVector.left:
                sprObjectSmoke.transform.localEulerAngles = new Vector3(0, 180f, 0);
                break;
            case slideVector.right:
                sprObjectSmoke.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
        }
        NGUITools.SetActive(sprObjectSmoke.gameObject, true);
        UISpriteAnimation AnimOfSmoke = sprObjectSmoke.GetComponent<UISpriteAnimation>();
        // Update and OnReset hide the smoke again once a non-looping animation has finished.
        AnimOfSmoke.Play();
    }

    public void stopRunSmoke()
    {
        NGUITools.SetActive(sprObjectSmoke.gameObject, false);
        // The rotation is cleared, so the next updateStartRunSmoke starts from a neutral angle for
        // right.
        sprObjectSmoke.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void OnClickDriftBottle()
    {
        // Opens the drift bottle popup form with no argument, then stops and hides the bottle on
        // this cell.
        GaldeLio.FormMgr.Instance.pushPopForm("PopDriftBottleForm", null);
        tweenDriftBottle.enabled = false;
        NGUITools.SetActive(tweenDriftBottle.gameObject, false);
    }
}
