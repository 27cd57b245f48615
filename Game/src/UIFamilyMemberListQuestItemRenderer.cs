/*
 * Renders one collapsible group of family members, namely those whose place equals Index, from
 * either a FamilyMemberInfoValue[] or an AllFamilyPowerListValue[]. Each CommitData destroys the
 * rows it created before and instantiates a FamilyMemberItemRenderer prefab under the grid for
 * each matching member. Each new row gets its data and this item's eventHandler, and then the grid
 * is asked to reposition. mIsShow tracks the open state and is toggled by clicks on the sliced
 * sprite, which also rotate the arrow. CommitData sends synthetic OnClick notifications to that
 * sprite to open or re-toggle the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFamilyMemberListQuestItemRenderer : UIItemRenderer
{
    /// <summary>
    /// When true, the next CommitData treats the data as an update to a shown list and may
    /// re-toggle the group. It is reset to false after each commit.
    /// </summary>
    public bool isChange = false;

    /// <summary>
    /// True while the group is open; it is flipped only by OnChangeArrow.
    /// </summary>
    private bool mIsShow = false;
    /// <summary>
    /// Row count before the current rebuild, compared with the new count to decide whether to
    /// re-toggle.
    /// </summary>
    private int mOldNum;

    private GameObject mSlicedSprite;
    private UIGrid mGrid;
    /// <summary>
    /// Members are shown only when their place value equals this.
    /// </summary>
    public int Index;

    private UISprite mSprArrow;
    private UILabel mLblName;
    private UISprite mLblPost;
    private UILabel mLblMember;
    private GameObject mPrefab;

    private List<GameObject> mGoMembers;

    protected override void Start()
    {
        mPrefab = AssetManager.LoadAtModule("FamilyMemberItemRenderer", "Family");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Tween/Grid");
        mSlicedSprite = UnityHelper.GetObject(transform, "SlicedSprite");
        mSprArrow = UnityHelper.GetSprite(transform, "Title/Arrow");
        mLblName = UnityHelper.GetLabel(transform, "Title/Name");
        mLblPost = UnityHelper.GetSprite(transform, "Title/");
        mLblMember = UnityHelper.GetLabel(transform, "Title/Member");
        mGoMembers = new List<GameObject>();
        UIEventListener.Get(mSlicedSprite).onClick = OnChangeArrow;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData is FamilyMemberInfoValue[])
        {
            FamilyMemberInfoValue[] familyMembers = mData as FamilyMemberInfoValue[];

            if (familyMembers != null)
            {
                // Read before the old rows are destroyed, so it holds the previous number of rows.
                mOldNum = mGoMembers.Count;
                if (mGoMembers != null && mGoMembers.Count > 0)
                {
                    foreach (GameObject member in mGoMembers)
                    {
                        Destroy(member);
                    }
                    mGoMembers.Clear();
                }

                for (int i = 0; i < familyMembers.Length; i++)
                {
                    if (familyMembers[i].Family_place == Index)
                    {
                        GameObject go = Instantiate(mPrefab) as GameObject;
                        go.transform.parent = mGrid.transform;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;
                        UIFamilyMemberItemRenderer renderer = go.GetComponent<UIFamilyMemberItemRenderer>();
                        renderer.Data = familyMembers[i];
                        renderer.eventHandler = this.eventHandler;
                        mGoMembers.Add(go);
                    }
                }
                // repositionNow makes the grid lay out the new children on its next update.
                mGrid.repositionNow = true;
                int num = mGoMembers.Count;
                // On a first fill, a closed group that has members is opened through the same
                // OnClick path a user click takes.
                if (!mIsShow && !isChange && mGoMembers.Count > 0)
                {
                    UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                }
                // On a change, going between 0 and 1 rows toggles once. Any other count change
                // toggles twice, so the open state ends where it started.
                if (isChange && mOldNum != num)
                {
                    if ((mOldNum == 0 && num == 1) || (mOldNum == 1 && num == 0))
                    {
                        UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                    }
                    else
                    {
                        UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                        UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                    }
                }
                isChange = false;
                mLblName.text = XmlModel.GetLanguage("family_post" + Index);
                mLblMember.text = string.Format(XmlModel.GetLanguage("family_shuliang"), mGoMembers.Count);
            }
        }
        else if (mData is AllFamilyPowerListValue[])
        {
            AllFamilyPowerListValue[] familyMembers = mData as AllFamilyPowerListValue[];

            if (familyMembers != null)
            {
                mOldNum = mGoMembers.Count;
                if (mGoMembers != null && mGoMembers.Count > 0)
                {
                    foreach (GameObject member in mGoMembers)
                    {
                        Destroy(member);
                    }
                    mGoMembers.Clear();
                }

                for (int i = 0; i < familyMembers.Length; i++)
                {
                    if (familyMembers[i].family_place == Index)
                    {
                        GameObject go = Instantiate(mPrefab) as GameObject;
                        go.transform.parent = mGrid.transform;
                        go.transform.localPosition = Vector3.zero;                                                 
                        go.transform.localScale = Vector3.one;
                        UIFamilyMemberItemRenderer renderer = go.GetComponent<UIFamilyMemberItemRenderer>();
                        renderer.Data = familyMembers[i];
                        renderer.eventHandler = this.eventHandler;
                        mGoMembers.Add(go);
                    }
                }
                mGrid.repositionNow = true;
                int num = mGoMembers.Count;
                if (!mIsShow && !isChange && mGoMembers.Count > 0)
                {
                    UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                }
                if (isChange && mOldNum != num)
                {
                    // This branch toggles once only when the new count is 0 or 1. Other count
                    // changes leave the group as it is.
                    if (num == 0 || num == 1)
                    {
                        UICamera.Notify(mSlicedSprite.gameObject, "OnClick", null);
                    }
                }
                isChange = false;
                mLblName.text = XmlModel.GetLanguage("family_post" + Index);
                mLblMember.text = string.Format(XmlModel.GetLanguage("family_shuliang"), mGoMembers.Count);
            }
        }
    }

    void OnChangeArrow(GameObject go)
    {
        if (mIsShow)
        {
            // Over 0.1 seconds, the arrow rotates to 180 degrees for closed and to 90 degrees for
            // open.
            TweenRotation.Begin(mSprArrow.gameObject, 0.1f, Quaternion.Euler(0, 0, 180));
            mIsShow = false;
        }
        else
        {
            TweenRotation.Begin(mSprArrow.gameObject, 0.1f, Quaternion.Euler(0, 0, 90));
            mIsShow = true;
        }
    }
}
