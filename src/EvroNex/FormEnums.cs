namespace EvroNex
{

/// <summary> How a form appears: at once, or fading its UIPanel in. </summary>
public enum eFormOpenType
{
    eFOT_NORMAL = 0,
    eFOT_FADE_IN,
}

/// <summary> How a form goes: at once, or fading its UIPanel out before it is deactivated. </summary>
public enum eFormCloseType
{
    eFCT_NORMAL = 0,
    eFCT_FADE_OUT,
}

}
