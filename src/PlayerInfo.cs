/*
 * Tracks the player's walked route as a list of cPathInfo nodes and answers movement questions
 * about it. cPlayerInfo keeps that list plus status, heading and key flag; the backtracking checks
 * compare a slide direction with the last node's mPassVec, and setEnable switches nodes on and off
 * around eOT_RESET nodes. cPathInfo records which sides of its cell the route leaves and enters
 * through, in an array indexed by slideVector.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家信息
/// </summary>
public class cPlayerInfo
{
	public ePlayerStatus 		mStatus;
    public bool                 mIsGetLock;                 // 是否已经获取钥匙
    public slideVector			mGoVec;
	/// <summary>
	/// Ordered from the first node to the newest; queries use either the last node or a scan of the
	/// whole list.
	/// </summary>
	public List<cPathInfo> 		mPlayerPath;

    public cPlayerInfo()
	{
        // The list is created before Clear empties it, so one instance can be reset later by
        // calling Clear alone.
        mPlayerPath = new List<cPathInfo>();
        Clear();
	}

    public void Clear()
    {
        mStatus = ePlayerStatus.ePS_NORMAL;
        mGoVec = slideVector.nullVector;
        mIsGetLock = false;

        mPlayerPath.Clear();
    }

    public bool isTransferSrc(mainGameItem GridData)
    {
        // Only transfer cells can be sources. For one, the first enabled node of the same transfer
        // type decides: true if it is this very cell, false if it is another cell, and true when
        // no such node exists yet.
        if (GridData.mObjectType == eObjectType.eOT_TRANSFER1 ||
            GridData.mObjectType == eObjectType.eOT_TRANSFER2 ||
            GridData.mObjectType == eObjectType.eOT_TRANSFER3 ||
            GridData.mObjectType == eObjectType.eOT_TRANSFER4 ||
            GridData.mObjectType == eObjectType.eOT_TRANSFER5)
        {

        }
        else
        {
            return false;
        }

        foreach (cPathInfo info in mPlayerPath)
        {
            if (info.mIsEnable && info.mObjectType == GridData.mObjectType)
            {
                if (info.mPos.Equals(GridData.dPoint))
                {
                    return true;
                }
                
                
                return false;
            }
        }
        return true;
    }
   
    public bool isPathBack(slideVector inVec)
    {
        // A single node has no earlier step to return to, so fewer than two nodes never counts as
        // going back.
        if (mPlayerPath.Count <= 1)
        {
            return false;
        }
        return mPlayerPath[mPlayerPath.Count - 1].isPathBack(inVec);
    }

    // 获取当前后退路径的方向
    public slideVector getVecInBack()
    {
        // Returns the opposite of the last node's mPassVec, so a node passed going up gives down;
        // nullVector for short paths or an unset direction.
        if (mPlayerPath.Count <= 1)
        {
            return slideVector.nullVector;
        }
        if (mPlayerPath[mPlayerPath.Count - 1].mPassVec == slideVector.up)
        {
            return slideVector.down;
        }
        if (mPlayerPath[mPlayerPath.Count - 1].mPassVec == slideVector.down)
        {
            return slideVector.up;
        }
        if (mPlayerPath[mPlayerPath.Count - 1].mPassVec == slideVector.left)
        {
            return slideVector.right;
        }
        if (mPlayerPath[mPlayerPath.Count - 1].mPassVec == slideVector.right)
        {
            return slideVector.left;
        }
        return slideVector.nullVector;
    }

    // 是否在路径中
    public bool isInPath(Vector2 inPos)
    {
        // Disabled nodes are ignored.
        int rIndex = mPlayerPath.FindIndex(delegate(cPathInfo info)
        {
            return info.mPos.Equals(inPos) && info.mIsEnable;
        }
        );
        return rIndex != -1;
    }

    // 是否是钥匙节点
    public bool isLastKeyInPath(Vector2 inPos)
    {
        // Counts key nodes of either key type, enabled or not, and is true only when exactly one
        // exists and it sits at inPos.
        int keyCount = 0;
        Vector2 keyPos = Vector2.positiveInfinity;
        foreach (var pathNode in mPlayerPath)
        {
            if (pathNode.mObjectType == eObjectType.eOT_KEY_HAVE ||
                pathNode.mObjectType == eObjectType.eOT_KEY)
            {
                keyCount++;
                keyPos = pathNode.mPos;
            }
        }

        return keyCount == 1 && keyPos == inPos;
    }

    public void setEnable(bool isEnable)
    {
        // Disabling hides every node except the last one.
        if (!isEnable)
        {
            for (int i = mPlayerPath.Count - 2; i >= 0; i--)
            {
                cPathInfo info = mPlayerPath[i];
                info.mIsEnable = isEnable;
            }
        }
        else
        {
            // Enabling walks back from the newest node and stops at the second eOT_RESET it meets,
            // leaving that node and all before it unchanged. For [A, R1, B, R2, C] it enables C,
            // R2 and B.
            bool isReturn = false;
            for (int i = mPlayerPath.Count - 1; i >= 0; i--)
            {
                cPathInfo info = mPlayerPath[i];
                if (isReturn && info.mObjectType == eObjectType.eOT_RESET)
                {
                    break;
                }

                if (info.mObjectType == eObjectType.eOT_RESET)
                {
                    isReturn = true;
                }

                info.mIsEnable = isEnable;
            }
        }
    }
}

public class cPathInfo
{
    public Vector2 mPos;
    public bool mIsEnable;
    public eObjectType mObjectType;
    public slideVector mPassVec;

    /// <summary>
    /// 路径节点站位  0=无站位 1=自己站位 2=助力站位
    /// </summary>
    public uint[] mPathNode;

    public cPathInfo(Vector2 inPos)
    {
        mPos = inPos;
        mIsEnable = true;
        mObjectType = eObjectType.eOT_NULL;
        mPassVec = slideVector.nullVector;
        // Five slots, one for each slideVector value used as an index, all starting at 0.
        mPathNode = new uint[5];
    }

    public cPathInfo(Vector2 inPos, eObjectType inType, slideVector inVec)
    {
        mPos = inPos;
        mIsEnable = true;
        mObjectType = inType;
        mPassVec = inVec;
        mPathNode = new uint[5];
    }

    public bool isPathBack(slideVector inVec)
    {
        // True only when inVec is the exact opposite of the direction this node was passed in.
        if ((mPassVec == slideVector.up && inVec == slideVector.down) ||
            (mPassVec == slideVector.down && inVec == slideVector.up) ||
            (mPassVec == slideVector.left && inVec == slideVector.right) ||
            (mPassVec == slideVector.right && inVec == slideVector.left))
        {
            return true;
        }
        return false;
    }

    #region 更新地图道行路线

    public void addGoPathNode(slideVector inVec, bool isBack)
    {
        // Marks the side the route leaves through: 1 when moving on, 0 again when the step is
        // taken back.
        mPathNode[(int)inVec] = isBack?(uint)0:1;
    }
    public void addComePathNode(slideVector inVec, bool isBack)
    {
        // The entry side is opposite the move, so moving up into this cell marks its down side;
        // any other direction leaves the array unchanged.
        slideVector rVec = slideVector.nullVector;
        switch (inVec)
        {
            case slideVector.up:
                rVec = slideVector.down;
                break;
            case slideVector.down:
                rVec = slideVector.up;
                break;
            case slideVector.left:
                rVec = slideVector.right;
                break;
            case slideVector.right:
                rVec = slideVector.left;
                break;
            default:
                return;
        }
        mPathNode[(int)rVec] = isBack ? (uint)0 : 1;
    }

    public void addHelpGoPathNode(slideVector inVec)
    {
        // Value 2 marks a side used by the help route; these methods never reset it to 0.
        mPathNode[(int)inVec] = 2;
    }

    public void addHelpComePathNode(slideVector inVec)
    {
        slideVector rVec = slideVector.nullVector;
        switch (inVec)
        {
            case slideVector.up:
                rVec = slideVector.down;
                break;
            case slideVector.down:
                rVec = slideVector.up;
                break;
            case slideVector.left:
                rVec = slideVector.right;
                break;
            case slideVector.right:
                rVec = slideVector.left;
                break;
            default:
                return;
        }
        mPathNode[(int)rVec] = 2;
    }
    #endregion
}
