/*
 * Shows a short-lived popup with one material reward that slides and fades in, holds, then slides
 * and fades out and removes itself. The static Show builds the instance from the Alchemy module
 * asset and registers it with PopupManager. It then sets the make flag and the data string, forces
 * a commit with InvalidNow and starts the tween chain with Open. CommitData adds the string as a
 * list entry and sizes the background by the make flag.
 */
using UnityEngine;

public class AlchemyMaterialRewardPopup : UIAutoCommitBehaviour
{
    protected UIListLayoutHorizontal mList;
    protected UILabel mLbTitle;


    private UISprite mSprBack;
    private UILabel mLblDesc;
    protected string mData;


    /// <summary>
    /// Set by Show before the commit; true hides the description label and uses the shorter
    /// background.
    /// </summary>
    private bool isMake = false;

    protected override void Start()
    {
        mList = UnityHelper.Get<UIListLayoutHorizontal>(transform, "ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyMaterialRewardItemRenderer", "Alchemy");
        mList.DataProvider = new ListCollection();
        mLbTitle = UnityHelper.GetLabel(transform, "Background/Label");
        mLbTitle.text = XmlModel.GetLanguage("alchemy_alchemyGetAwardTitle");
        mSprBack = UnityHelper.GetSprite(transform, "Background");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        base.Start();
    }
    protected override void CommitData()
    {
        // An empty string adds no list entry and leaves the background and description as authored
        // in the prefab.
        if (mData != string.Empty)
        {
            mList.DataProvider.Add(mData);
            if (isMake)
            {
                // Height 233 without the description line and 283 with it: the extra 50 units make
                // room for the label.
                mSprBack.SetDimensions(520, 233);
                mLblDesc.gameObject.SetActive(false);
            }
            else
            {
                mSprBack.SetDimensions(520, 283);
                mLblDesc.gameObject.SetActive(true);
                mLblDesc.text = XmlModel.GetLanguage("alchemy_robSucess");
            }
        }
    }
    public string Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
        }
    }

    public void Open()
    {
        // Entry: a 0.2 s move from y = -100 to the origin, together with a fade from alpha 0 to 1.
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
        tp.method = UITweener.Method.EaseOut;
        tp.from = new Vector3(0f, -100f);
        TweenAlpha.Begin(gameObject, 0.2f, 1f).from = 0f;

        // One-shot callback (last argument true) that chains the exit once the entry ends, so the
        // popup removes itself about 0.2 + 1.5 + 0.3 = 2.0 s after Open.
        EventDelegate.Add(tp.onFinished, () =>
        {
            GetComponent<UIPanel>().alpha = 1f;

            tp = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0f, 100f));
            tp.delay = 1.5f;
            tp.method = UITweener.Method.EaseIn;

            // Same 1.5 s delay as the move, so the fade and the slide run together.
            TweenAlpha.Begin(gameObject, 0.3f, 0f).delay = 1.5f;


            EventDelegate.Add(tp.onFinished, () =>
                {
                    PopupManager.RemovePopup(gameObject, true);
                }, true);
        }, true);
    }
    public static void Show(string data, string title = "",bool isMake = true)
    {
        GameObject go = AssetManager.LoadAtModule("AlchemyMaterialRewardPopup", "Alchemy");
        GameObject instance = (GameObject)GameObject.Instantiate(go);
        PopupManager.AddPopup(instance, true, false, null);
        AlchemyMaterialRewardPopup pop = instance.GetComponent<AlchemyMaterialRewardPopup>();
        // Set before Data and InvalidNow, because CommitData reads this flag to choose the layout.
        instance.GetComponent<AlchemyMaterialRewardPopup>().isMake = isMake;

        pop.Data = data;
        pop.InvalidNow();
        pop.Open();
    }
}
