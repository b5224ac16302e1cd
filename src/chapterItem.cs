/*
 * Plain data for one chapter's UI list entry, with status flags.
 */
using UnityEngine;
using EvroNex;

public class chapterItem:UIItemData
{
    public uint dChapterID = 0;
    public string sChapterIcon;
    public uint dMissionCount = 0;
    public bool bIsFighting = false;
    public bool bIsAchieve = false;
    
}
