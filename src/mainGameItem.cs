/*
 * Holds one board cell: its index, position, edge flags, ground type, object type and size. Its
 * predicates classify the object type for the game logic, and getTrunVec turns a turn object into
 * a slide direction.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;

//地图格子数据
public class mainGameItem : UIItemData
{
    public uint dGridIndex;
    public Vector2 dPoint;
    public bool isUpEdge;//是否是上边缘
    public bool isDownEdge;
    public bool isLeftEdge;
    public bool isRightEdge;
    public eGroundType mGroundType;//地形类型
    public eObjectType mObjectType;//地上物类型
    public float mCellSize;
    public mainGameItem()
    {
        this.dGridIndex = 0;
        this.dPoint = Vector2.zero;
        this.isUpEdge = false;
        this.isDownEdge = false;
        this.isLeftEdge = false;
        this.isRightEdge = false;
        // Both types default to their MAX values and the cell size to 100 until the data is filled
        // in.
        this.mGroundType = eGroundType.eGT_MAX;
        this.mObjectType = eObjectType.eOT_MAX;
        this.mCellSize = 100;
    }

    /// <summary>
    /// Returns true only when the slide leaves through an edge this cell lies on. An up-edge cell
    /// returns true for an up slide, and false for a left slide unless it is also a left edge.
    /// </summary>
    public bool checkIsEdge(slideVector inVec)
    {
        if (this.isUpEdge && inVec == slideVector.up)
            return true;
        if (this.isDownEdge && inVec == slideVector.down)
            return true;
        if (this.isLeftEdge && inVec == slideVector.left)
            return true;
        if (this.isRightEdge && inVec == slideVector.right)
            return true;
        return false;
    }

    public bool checkIsGoal()
    {
        return this.mObjectType == eObjectType.eOT_GOAL;
    }

    public bool checkIsBeBlock()
    {
        // Seven object kinds block movement, including the lock block. eOT_KEY_HAVE and every
        // other type do not.
        if (this.mObjectType == eObjectType.eOT_BLOCK || this.mObjectType == eObjectType.eOT_BLOCK2 ||
            this.mObjectType == eObjectType.eOT_BLOCK3 || this.mObjectType == eObjectType.eOT_BLOCK4 ||
            this.mObjectType == eObjectType.eOT_BLOCK_SEA1 || this.mObjectType == eObjectType.eOT_BLOCK_SEA2 ||
            this.mObjectType == eObjectType.eOT_LOCK_BLOCK)
            return true;

        return false;
    }

    public bool checkIsTrap()
    {
        return this.mObjectType == eObjectType.eOT_TRAP;
    }

    public bool checkIsKey()
    {
        return this.mObjectType == eObjectType.eOT_KEY;
    }

    public bool checkIsKeyHave()
    {
        return this.mObjectType == eObjectType.eOT_KEY_HAVE;
    }

    public bool checkIsReset()
    {
        return this.mObjectType == eObjectType.eOT_RESET;
    }

    public bool checkIsStop()
    {
        return this.mObjectType == eObjectType.eOT_STOP;
    }

    public bool checkIsTransfer()
    {
        return this.mObjectType == eObjectType.eOT_TRANSFER1 ||
                this.mObjectType == eObjectType.eOT_TRANSFER2 ||
                this.mObjectType == eObjectType.eOT_TRANSFER3 ||
                this.mObjectType == eObjectType.eOT_TRANSFER4 ||
                this.mObjectType == eObjectType.eOT_TRANSFER5;
    }

    /// <summary>
    /// Maps the four turn objects to their slide direction; any other object returns nullVector.
    /// </summary>
    public slideVector getTrunVec()
    {
        switch (this.mObjectType)
        {
            case eObjectType.eOT_TRUN_UP:
                return slideVector.up;
            case eObjectType.eOT_TRUN_DOWN:
                return slideVector.down;
            case eObjectType.eOT_TRUN_LEFT:
                return slideVector.left;
            case eObjectType.eOT_TRUN_RIGHT:
                return slideVector.right;
        }
        return slideVector.nullVector;
    }
}
