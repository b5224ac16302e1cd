// The game's shared enums. Level data (dataSetting/missionJson) and store data store these numbers.

/// <summary>
/// Slide directions. The values index the five line slots of a cell and cPathInfo.mPathNode, so
/// they must stay 0 to 4.
/// </summary>
public enum slideVector
{
    nullVector = 0,
    up = 1,
    down = 2,
    left = 3,
    right = 4,
}

/// <summary>
/// Ground layer of a level cell.
/// </summary>
public enum eGroundType
{
    eGT_NULL = 0,
    eGT_SEA1,
    eGT_LAND1,
    eGT_SEA2,
    eGT_LAND2,
    eGT_MAX,
}

/// <summary>
/// Object layer of a level cell. eOT_KEY_HAVE and eOT_LOCK_BLOCK_OPEN are the states a key and a
/// lock block take once the key is held.
/// </summary>
public enum eObjectType
{
    eOT_NULL = 0,
    eOT_BORN,
    eOT_GOAL,
    eOT_BLOCK,
    eOT_BLOCK2,
    eOT_BLOCK3,
    eOT_BLOCK4,
    eOT_BLOCK_SEA1,
    eOT_BLOCK_SEA2,
    eOT_TRAP,
    eOT_KEY,
    eOT_KEY_HAVE,
    eOT_LOCK_BLOCK,
    eOT_LOCK_BLOCK_OPEN,
    eOT_RESET,
    eOT_STOP,
    eOT_TRANSFER1,
    eOT_TRANSFER2,
    eOT_TRANSFER3,
    eOT_TRANSFER4,
    eOT_TRANSFER5,
    eOT_TRUN_UP,
    eOT_TRUN_DOWN,
    eOT_TRUN_LEFT,
    eOT_TRUN_RIGHT,
    eOT_MAX,
}

public enum ePlayerStatus
{
    ePS_NORMAL = 0,
}

/// <summary>
/// Store tabs; cStoreItemInfo.dItemType holds these numbers.
/// </summary>
public enum eStoreType
{
    eST_SKIN = 1,
    eST_TRAIL,
    eST_COIN,
    eST_GIFT,
}

/// <summary>
/// Price currencies; cStoreItemInfo.dMoneyType holds these numbers.
/// </summary>
public enum eMoneyType
{
    eMT_Gold = 1,
    eMT_Diamond,
    eMT_RMB,
}
