/*
 * Renders a day or page button of the seven-day tasks from a DayBtnValue, with page -1 meaning a
 * day button. It also owns the static INDEX and PAGE, both starting at 1, which hold the current
 * day and page for every instance of this class and of UISevenDayDayItemRender. Start sets day
 * labels and locks disabled buttons, CommitData updates sprites and page titles, and a click marks
 * the button selected and raises Select.
 */
using UnityEngine;
using System.Collections;

using System;
//7日任务item
public class UISevenDayItemRender : UIItemRenderer
{
    private UISprite mNormalSprite;
    private UISprite mSelectSprite;
    private UISprite mRedPointSprite;
    private UILabel mLabel;

    private ArrayList mXmlSevenTasks; 
    //当前的index
    public static int INDEX = 1;
    //当前的page
    public static int PAGE = 1;

    protected override void Start()
    {
        //sprite      
        mLabel = UnityHelper.GetLabel(transform, "label");
        mNormalSprite = UnityHelper.GetSprite(transform, "normal");
        mSelectSprite = UnityHelper.GetSprite(transform, "select");
        mRedPointSprite = UnityHelper.GetSprite(transform, "redpoint");
        base.Start();
        DayBtnValue value = mData as DayBtnValue;
        if (value.page == -1)
        {
            // The key is built from the day number, so index 5 reads sevenday_day5. Page buttons
            // get their text in CommitData.
            mLabel.text = String.Format(XmlModel.GetLanguage(String.Format("sevenday_day{0}", value.index)));
        }
        //init
        if (!value.isEnable)
        {
            mNormalSprite.enabled = value.isEnable;
            UnityHelper.GetSprite(transform, "disable").enabled = !value.isEnable;
            // With the collider off, a disabled button cannot be clicked, so OnSelectBtn never
            // runs for it.
            GetComponent<BoxCollider>().enabled = value.isEnable;
        }
        //set button click event
        UIEventListener.Get(gameObject).onClick = OnSelectBtn;
    }

    protected override void CommitData()
    {
        DayBtnValue value = mData as DayBtnValue;
        // The enabled and selected flags pick which of the two sprites is visible; a disabled
        // button shows neither.
        mNormalSprite.enabled = (value.isEnable && !value.isSelect);
        mSelectSprite.enabled = (value.isEnable && value.isSelect);
        mRedPointSprite.enabled = value.isRedPoint;
        ChangePageBtnTitle(value);
    }

    //改变page btn title
    private void ChangePageBtnTitle(DayBtnValue dayValue)
    {
        if (dayValue.page == -1)
        {
            return;
        }
        if (mXmlSevenTasks == null)
        {
            // Loaded lazily on the first page-button commit and kept for the life of this
            // instance.
            mXmlSevenTasks = XmlModel.GetAll("XmlSevenTasks");
        }
        foreach (XmlSevenTasks xmlTask in mXmlSevenTasks)
        {
            if (UISevenDayItemRender.INDEX == xmlTask.open_day && dayValue.page == xmlTask.task_page)
            {
                mLabel.text = xmlTask.task_title;
                break;
            }
        }
    }

    /// <summary>
    /// 选择day按钮
    /// </summary>
    /// <param name="gameObj"></param>
    private void OnSelectBtn(GameObject gameObj)
    {
        DayBtnValue value = mData as DayBtnValue;
        // Nothing happens when the button already matches the current INDEX or PAGE. A value of -1
        // is excluded because it marks the field a button does not use. This method reads INDEX
        // and PAGE but does not change them.
        if ((UISevenDayItemRender.INDEX == value.index && value.index != -1) || 
            (UISevenDayItemRender.PAGE == value.page && value.page != -1))
        {
            return;
        }
        value.isSelect = true;
        CommitData();
        if (eventHandler != null)
        {
            eventHandler("Select", mData);
        }
    }
}
