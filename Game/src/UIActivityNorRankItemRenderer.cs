/*
 * Draws one rank reward row from an XmlEliteActivityRank: the rank text, a special background for
 * id 1, a total worth, and a tiled list of reward icons that open item descriptions when clicked.
 */
using UnityEngine;

//专属活动的排行奖励渲染器
public class UIActivityNorRankItemRenderer : UIItemRenderer
{
    private const string FirstSpriteName = "rank_first"; //第一名特殊图片精灵

    [Tooltip("排名标签")]
    [SerializeField]
    private UILabel mLbRank;

    [Tooltip("排名标签背景")]
    [SerializeField]
    private UISprite mSptRankBg;

    [Tooltip("总价值标签")]
    [SerializeField]
    private UILabel mLbWorth;

    [Tooltip("奖励列表")]
    [SerializeField]
    private UIListLayoutTiled mListReward;

    protected override void Start()
    {
        // The list gets its own collection and uses the shared item prefab as its renderer.
        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mListReward.EventHandler = ShowItemDesc;
        base.Start();
    }

    private void ShowItemDesc(string type, object data)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(data);
    }

    protected override void CommitData()
    {
        XmlEliteActivityRank value = mData as XmlEliteActivityRank;
        mLbRank.text = value.rank;
        // Only id 1 gets the first-place sprite. No other branch changes the background here.
        if (1 == value.id)
        {
            mSptRankBg.spriteName = UIActivityNorRankItemRenderer.FirstSpriteName;
        }
        mLbWorth.text = string.Format(XmlModel.GetLanguage("activity_normal_worth"), value.value);
        mListReward.DataProvider.Clear();
        foreach (string t in value.GetReward)
            mListReward.DataProvider.Add(t);
          // The child count is padded to whole rows. With columnLimit 4, both 5 rewards and 4
          // rewards give (1 + 1) × 4 = 8 children.
          mListReward.childrenCount = ((mListReward.DataProvider.Count / mListReward.columnLimit) + 1) * mListReward.columnLimit;
    }
}
