/*
 * Lists the arena rankings and the player's own rank in a scroll view, with up and down arrows
 * that show when more content lies that way. Start binds the widgets, registers for ArenaModel's
 * Open_ranking_view notification and requests the ranking. The reply reaches UpdateData, which
 * fills the list, writes the player's rank, level and name, and sets up the arrows. ListArrow
 * measures the content and hooks RefreshListPanelCuesArrow to the scroll view, which updates both
 * arrows each time scrolling stops.
 */
using UnityEngine;

public class ArenaRankingPopup : UIAutoCommitBehaviour
{
    private ArenaModel mModel;

    private UIListContent mListContent;

    private ListCollection mAchievementCollection;

    private UILabel mLblTitle;

    private UIButton mBtnClose;

    private UILabel mLblName;

    private UILabel mLblLv;

    private UILabel mLblRanking;

    private UILabel mLblRankingNum;

    private EnterAthleticsValue mValue;

    private UISprite mListUp;

    private UISprite mListDown;

    private float mListPanelHeight;

    private float mTopNum = 195f;


    /// <summary>
    /// No instance is kept, so each call opens a new popup.
    /// </summary>
    public static void Show(Transform parent = null)
    {
		GameObject obj = AssetManager.LoadAtModule("ArenaRankingPopup", "Arena");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        PopupManager.AddPopup(go, parent: parent);
    }

	// Use this for initialization
    protected override void Start()
	{
        this.mModel = ModelManager.GetModel<ArenaModel>();
        this.mModel.AddObserver("Open_ranking_view", UpdateData);
        this.mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRankingItemRender", "Arena");
        this.mLblTitle = UnityHelper.GetLabel(transform, "LblTitle");
        this.mLblTitle.text = XmlModel.GetLanguage("arena_ranking_title");
        this.mBtnClose = UnityHelper.GetButton(transform, "BtnClose");
        EventDelegate.Add(this.mBtnClose.onClick, OnBtnClose);

        this.mLblRanking = UnityHelper.GetLabel(transform, "PlayerInfo/LblRanking");
        this.mLblRankingNum = UnityHelper.GetLabel(transform, "PlayerInfo/LblRankingNum");
        this.mLblLv = UnityHelper.GetLabel(transform, "PlayerInfo/LblLv");
        this.mLblName = UnityHelper.GetLabel(transform, "PlayerInfo/LblName");
        this.initPanelCuesArrow();
        // The ranking is requested only after every widget is bound, because UpdateData writes to
        // them.
        this.mModel.OpenPlayerRanking();
        base.Start();
	}

    private void UpdateData(object data)
    {
        this.mValue = data as EnterAthleticsValue;
        this.mAchievementCollection = new ListCollection();

        // defianter must be non-null. Its entries are listed in the order they were received.
        for(int i = 0; i < this.mValue.defianter.Length; i++)
        {
            this.mAchievementCollection.Add(this.mValue.defianter[i]);
        }

        this.mListContent.DataProvider = this.mAchievementCollection;
        this.mListContent.InvalidAnimateNow(1);
        this.mLblRanking.text = XmlModel.GetLanguage("arena_my_ranking");
        this.mLblRankingNum.text = this.mValue.athleticsData.order_num.ToString();
        this.mLblLv.text = "Lv." + GlobalModel.GetUser().level;
        this.mLblName.text = GlobalModel.GetUser().nickname;
        // Puts the name 5 units to the right of the level label, measured from the label's x
        // position plus its width.
        this.mLblName.transform.localPosition = new Vector3(this.mLblLv.transform.localPosition.x + this.mLblLv.localSize.x + 5, this.mLblLv.transform.localPosition.y);
        this.ListArrow();
    }
    
    private void OnBtnClose()
    {
        if (this.mModel != null)
        {
            this.mModel.RemoveObserver("Open_ranking_view", UpdateData);
        }

        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject, true);
    }

    #region 列表面板的光标
    private void initPanelCuesArrow()
    {
        this.mListUp = UnityHelper.GetSprite(this.transform, "Up");
        this.mListDown = UnityHelper.GetSprite(this.transform, "Down");
    }

    private void ListArrow()
    {
        // Total content height is the row count times itemSize; 20 rows at an itemSize of 100 give
        // 2000.
        this.mListPanelHeight = this.mListContent.DataProvider.Count * this.mListContent.itemSize;
        mListUp.gameObject.SetActive(false);
        // The up arrow starts hidden. The down arrow shows only when the content is taller than
        // the panel's view.
        mListDown.gameObject.SetActive(this.mListPanelHeight > this.mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
        this.mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
    }

    private void RefreshListPanelCuesArrow()
    {
        // The up arrow shows once the scroll panel's y passes mTopNum.
        mListUp.gameObject.SetActive(this.mListContent.transform.parent.localPosition.y > this.mTopNum);
        // The down arrow stays visible while the panel's y is below mTopNum plus the content
        // height minus the view height. With a height of 2000 and a view of 500, that means y
        // below 1695.
        mListDown.gameObject.SetActive(this.mTopNum + this.mListPanelHeight - this.mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > this.mListContent.transform.parent.localPosition.y);
    }
    #endregion
}
