/*
 * Renders one opponent card for the arena list: portrait, level, name, power and rank. It places
 * the card by its slot number and runs its own one-second cooldown timer. Clicking a card with no
 * cooldown opens a player popup, whose "DoRankingFight" result starts the fight through
 * ArenaModel.
 */
using UnityEngine;

public class UIArenaItemRender : UIItemRenderer
{
    private UILabel mLblName;
    private UILabel mLblRanking;
    private UILabel mLblRankingNum;
    private UILabel mLblPowerNum;
    private UILabel mLblLv;
    private UITexture mTextureBody;
    private UILabel mLblItemInfo;
    private UILabel mLblTimeCD;
    private DefianterValue mValue;

    private ArenaModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();

        mLblName = UnityHelper.GetLabel(transform, "LabelName");
        mLblRanking = UnityHelper.GetLabel(transform, "LabelRanking");
        mLblRankingNum = UnityHelper.GetLabel(transform, "LabelRankingNum");
        mLblPowerNum = UnityHelper.GetLabel(transform, "LabelPowerNum");
        mLblLv = UnityHelper.GetLabel(transform, "LabelLv");
        mTextureBody = UnityHelper.GetObject(transform, "TextureBody").GetComponent<UITexture>();
        mLblItemInfo = UnityHelper.GetLabel(transform, "LabelInfo");
        mLblTimeCD = UnityHelper.GetLabel(transform, "LabelTimeCD");

        UIEventListener.Get(gameObject).onClick = OnBtn;

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as DefianterValue;

            mTextureBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath("b" + mValue.pic));
            mTextureBody.MakePixelPerfect();

            mLblLv.text = "Lv." + mValue.level;
            mLblName.text = mValue.nickname;
            mLblPowerNum.text = mValue.battle_num.ToString();
            mLblRanking.text = XmlModel.GetLanguage("arena_ranking");
            mLblRankingNum.text = mValue.order_num.ToString();

            // Odd slots (1 and 3) are lifted 40 units. The even slot 2, which ArenaController
            // fills with the best-ranked opponent, stays lower with a slightly larger portrait.
            if (mValue.number % 2 == 1)
            {
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 40f);
                mTextureBody.transform.localPosition = new Vector3(0, -10f);
            }
            else
            {
                mTextureBody.transform.localScale = new Vector3(1.1f, 1.1f);
                mTextureBody.transform.localPosition = new Vector3(0, 10f);
            }
            UpdateTimeCDAndItemInfo();
            // Any chain left from earlier data is cleared before a new one starts, so a reused
            // renderer never ticks twice.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimeCD);
            if (mValue.timeCD > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(UpdateTimeCD, 1f, 1);
            }
        }
    }

    private void OnBtn(GameObject go)
    {
        AudioManager.PlayButtonSound();

        // The cooldown is at or below zero, so the card is clickable. Otherwise the "24_9"
        // language message is shown instead.
        if (mValue.timeCD < 1)
        {
            PlayerInfoPopup.Show(mValue.user_id, true, Handler, null);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("24_9"), null, 1.5f, 888);
        }
    }

    private void Handler(string name, object data)
    {
        if (name == "DoRankingFight")
        {
            ModelManager.GetModel<ArenaModel>().RankingFight(mValue.order_num, mValue.user_id);
        }
    }

    public void UpdateTimeCD()
    {
        // Decrements timeCD on the shared DefianterValue in the list collection, so the same value
        // persists if the card is committed again.
        mValue.timeCD--;
        UpdateTimeCDAndItemInfo();

        if (mValue.timeCD > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimeCD, 1f, 1);
        }
    }

    public void UpdateTimeCDAndItemInfo()
    {
        if (mValue.timeCD > 0)
        {
            // Shown as minutes:seconds in red markup, without padding. For example, 125 gives
            // "2:5".
            mLblTimeCD.text = XmlModel.GetLanguage("arena_leng") + "[ff0000]" +
                                (mValue.timeCD / 60) + ":" + (mValue.timeCD % 60) + "[-]";
            mLblItemInfo.text = string.Empty;
        }
        else
        {
            mLblTimeCD.text = string.Empty;
            mLblItemInfo.text = XmlModel.GetLanguage("arena_item_info");
        }
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimeCD);
    }
}
