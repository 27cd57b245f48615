/*
 * Fills one reward row in one of three modes. A sprite icon with a type and an amount; an item
 * icon whose id and count come packed in num; or a label that shows inline sprites. SetData
 * initializes lazily, so it can be called before Start has run.
 */
using System;
using UnityEngine;

public class TownItemRender : MonoBehaviour {
    UILabel mLblType;
    UILabel mLblNum;
    UILabel mLblSprite;
    UISprite mSpIcon;
    UIItemItemRenderer mItem;

    bool mIsInitialize = false;
    protected void Start() {
        if (!mIsInitialize)
            Initialize();
    }
    protected void Initialize() {
        mLblType = UnityHelper.GetLabel(transform, "typeName");
        mLblNum = UnityHelper.GetLabel(transform, "num");
        mLblSprite = UnityHelper.GetLabel(transform, "spriteLabel");
        mSpIcon = UnityHelper.GetSprite(transform, "Icon");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "Item");
        mIsInitialize = true;
    }
    public void SetData(string type, string num, string spriteName = "", string spriteLabel = "") {
        // The mIsInitialize flag lets SetData run before Start without looking up the child
        // widgets twice.
        if (!mIsInitialize)
            Initialize();
        // When spriteLabel is given, only the icon is hidden and the sprite label is filled at 1.3
        // scale. The type and amount labels keep whatever they held before.
        if (spriteLabel == string.Empty) {
            if (spriteName == "EXP") {
                // For "EXP", num packs an item id and a count as "id_count". For example,
                // "1001_2500" gives bid 1001 and shows "2,500" (N0 format). Input without an
                // underscore or with non-numbers throws.
                string[] data = num.Split('_');
                CommonRewardValue value = new CommonRewardValue();
                value.bid = int.Parse(data[0]);
                mItem.Data = value;
                mLblType.text = type; mLblNum.text = int.Parse(data[1]).ToString("N0");
                mSpIcon.gameObject.SetActive(false);
                mItem.gameObject.SetActive(true);
            } else {
                mLblType.text = type; mLblNum.text = num;
                mSpIcon.gameObject.SetActive(true);
                mSpIcon.spriteName = spriteName;
                mSpIcon.gameObject.SetActive(true);
                mItem.gameObject.SetActive(false);
            }
        } else {
            mSpIcon.gameObject.SetActive(false);
            mLblSprite.text = spriteLabel;
            mLblSprite.GetComponent<UIAddSpriteAtLabel>().spriteScale = 1.3f;
            mLblSprite.GetComponent<UIAddSpriteAtLabel>().Refresh();
        }
    }
}
