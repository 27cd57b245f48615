/*
 * A hero head slot whose data is a "flag|heroId" string. CommitData shows the hero and lights the
 * slot when the flag is 0 or less and the id is positive. A click parses the string again and
 * raises "ClickJunHead" with the hero id.
 */
using UnityEngine;

public class UIGeneralsJunHeroItemRenderer : UIItemRenderer
{
	private UIHeroItemRenderer mHero;
	private UISprite mSpLight;
	protected override void Start ()
	{
		this.mHero = UnityHelper.Get<UIHeroItemRenderer>(this.transform,"skill1");
		UIEventListener.Get(this.mHero.gameObject).onClick = this.ClickHeroData;
		this.mSpLight = UnityHelper.GetSprite(this.transform,"light");
		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			// strs[0] is the flag and strs[1] is the hero id; data without a '|' makes strs[1] out
			// of range.
			string[] strs = ((string)mData).Split(new char[]{'|'});
			this.mHero.Data = int.Parse(strs[1]);
			// For "0|12" the light shows. For "1|12" or "0|0" it stays hidden.
			this.mSpLight.gameObject.SetActive(int.Parse(strs[0])<=0&&int.Parse(strs[1])>0);
		}
	}
	private void ClickHeroData(GameObject go)
	{
		if(eventHandler != null)
		{
			string[] strs = ((string)mData).Split(new char[]{'|'});
			eventHandler("ClickJunHead",int.Parse(strs[1]));
		}
	}
}
