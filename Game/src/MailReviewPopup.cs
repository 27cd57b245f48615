/*
 * Lists a set of mails in a horizontally paged scroll view and shows a "current/total" page
 * counter. Show builds a fresh popup on every call, assigns the array and calls InvalidNow.
 * CommitData then fills the list, and OnDragFinish updates the counter whenever scrolling stops.
 */
using UnityEngine;

public class MailReviewPopup : UIAutoCommitBehaviour
{
    private EmailValue[] mData;
    private UILabel mLblTitle;
    private UIListContent mListContent;
    private UIListScrollView mScrollView;
    private UIButton mBtnCLose;
    private UILabel mLblPage;
    //邮件总数
    int mailNum;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "title");
        mLblTitle.text = XmlModel.GetLanguage("mail_lishi");
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("MailReviewItemRenderer", "Mail");
        mScrollView.onStoppedMoving = OnDragFinish;
        mBtnCLose = UnityHelper.GetButton(transform, "btnClose");
        mLblPage = UnityHelper.GetLabel(transform, "num");
        EventDelegate.Add(mBtnCLose.onClick, Close);
        base.Start();
    }

    static public void Show(EmailValue[] data, Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtModule("MailReviewPopup","Mail");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        MailReviewPopup popup = go.GetComponent<MailReviewPopup>();
        popup.mData = data;
        PopupManager.AddPopup(go,true,false,null);
        popup.InvalidNow();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            ListCollection ls = new ListCollection();
            for (int i = 0; i < mData.Length; i++)
            {
                ls.Add(mData[i]);
            }
            mListContent.DataProvider = ls;
            // The counter starts at page 1 of N. N is the mail count, also stored in mailNum for
            // OnDragFinish.
            mLblPage.text = "1/" + ls.Count;
            mailNum = ls.Count;
        }
        else
        {
            mLblPage.text = "0/5";
        }
    }

    void Close()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }

    void OnDragFinish()
    {
        int currPage;
        Vector3 pos = mScrollView.transform.localPosition;
        // Pages are 480 units wide with a 240 offset, so the counter only updates when scrolling
        // stopped exactly on a page boundary. For example, x = -720 gives (-480 % 480) = 0, then
        // -(-480)/480 + 1 = page 2; x = -240 gives page 1.
        if ((int)((pos.x + 240) % 480) == 0)
        {
            currPage = (int)((-(mScrollView.transform.localPosition.x + 240) / 480) + 1);
            if (currPage <= 0)
            {
                currPage = 1;
            }
            // Clamped to 1..mailNum so that overscroll past either end still shows a valid page.
            if (currPage > mailNum)
            {
                currPage = mailNum;
            }
            mLblPage.text = currPage.ToString() + "/" + mailNum;
        }

    }
			
}
