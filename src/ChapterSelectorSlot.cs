/*
 * Fills one chapter slot from the chapterItem bound to it. A chapter ID of zero hides the slot;
 * any other ID shows either the achieved or the not-achieved mark, the fighting mark, the chapter
 * icon and the chapter number.
 */
using UnityEngine;
using EvroNex;

public class ChapterSelectorSlot : UIItemSlot
{
    public UISprite sprFighting;
    public UISprite sprAchieve;
    public UISprite sprNoAchieve;
    public UISprite sprChapterIcon;
    public UILabel lblChapterNum;

    [HideInInspector]
    public chapterItem ci;

    protected override void OnReset()
    {
        base.OnReset();

        ci = GetItemData<chapterItem>();

        // With no item bound, the method returns at once, so the sprites keep whatever the
        // previous item set.
        if (ci == null)
        {
            return;
        }

        // A chapter ID of zero marks an empty slot, which is hidden rather than drawn.
        if (ci.dChapterID == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Exactly one of the two marks is shown, chosen by bIsAchieve.
        NGUITools.SetActive(sprAchieve.gameObject, ci.bIsAchieve);
        NGUITools.SetActive(sprNoAchieve.gameObject, !ci.bIsAchieve);
        NGUITools.SetActive(sprFighting.gameObject, ci.bIsFighting);
        
        sprChapterIcon.spriteName = ci.sChapterIcon;

        lblChapterNum.text = ci.dChapterID.ToString();
    }
}
