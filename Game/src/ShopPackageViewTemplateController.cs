/// <summary>
/// 
///     所有的专题礼包Template————数据配置和更新。
///     
/// </summary>
public class ShopPackageViewTemplateController : Controller
{
	protected UILabel mLblTime;
	protected UILabel mLblTitle;
	protected UILabel mLblInfo;
	protected UILabel mLblDiscount;
	/// <summary>
	/// Seconds remaining, set in updataInfo and decremented each timer tick.
	/// </summary>
	int mColdTime = 0;

	protected override void Start ()
	{
		mLblTime = UnityHelper.GetLabel (transform, "LabelTime");
		mLblTitle = UnityHelper.GetLabel (transform, "LabelTitle");
		mLblInfo = UnityHelper.GetLabel (transform, "LabelScrollView/LabelInfo");
		mLblDiscount = UnityHelper.GetLabel (transform, "Icon/iconNum");
		// The discount badge's parent stays hidden until updataInfo supplies a discount.
		mLblDiscount.transform.parent.gameObject.SetActive (false);
	}

	/// <summary>
	/// 更新数据。
	/// </summary>
	/// <param name="obj">购买到的PresultPackageListValue数据。</param>
	public virtual void updataInfo (object obj)
	{
		PresultPackageListValue resultData = obj as PresultPackageListValue;
		mLblDiscount.text = resultData.listvo.discount + "%";
		mLblDiscount.transform.parent.gameObject.SetActive (true);
		// End time minus the current ticks, truncated to int, treated as seconds because the timer
		// decrements it once a second.
		mColdTime = resultData.listvo.etime - (int)TimeHelper.ticks;
		time ();
		// Repeats every second without end (-1); OnDestroy removes it.
		UpdateManager.GetInstance ().AddTimerHandler (UpdataFreeTime, 1, -1);
	}

	/// <summary>
	/// 倒计时。
	/// </summary>
	private void time ()
	{
		// For 3725 seconds: hour 1, min (3725-3600)/60 = 2, s 5, passed as 1, "02", "05"; hours
		// are not padded.
		int hour = mColdTime / 3600;
		int min = (mColdTime - (mColdTime / 3600) * 3600) / 60;
		int s = mColdTime % 60;
		mLblTime.text = string.Format (XmlModel.GetLanguage ("shop_package_time").Replace ("\\n", "\n"), hour, min <= 9 ? "0" + min.ToString () : min.ToString (), s <= 9 ? "0" + s.ToString () : s.ToString ());
	}

	/// <summary>
	/// 刷新时间调用。
	/// </summary>
	private void UpdataFreeTime ()
	{
		mColdTime--;
		time ();
	}

	protected override void OnDestroy ()
	{
		UpdateManager.GetInstance ().RemoveTimerHandler (UpdataFreeTime);
		base.OnDestroy ();
	}

	protected void SetListSize (UIListContent uiListContent, ListCollection listCollection, int showItemLimtNum, UIListScrollView scrollView)
	{
		// Fewer items than list children are centered; a full or overflowing list is left-aligned
		// so it can scroll.
		if (listCollection.Count < uiListContent.childrenCount) {
            scrollView.contentPivot = UIWidget.Pivot.Center;
        } else {
            scrollView.contentPivot = UIWidget.Pivot.Left;
        }
	}
}
