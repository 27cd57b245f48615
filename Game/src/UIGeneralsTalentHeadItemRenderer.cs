/*
 * A talent head slot showing a head sprite and markers for selection, lock, combination and
 * background light, driven by GeneralsTalentHeadData. Setting Data calls InvalidNow, so the
 * display is refreshed as soon as data is assigned. A click raises "ClickHead" with the data. For
 * an empty slot it first stores a number parsed from the clicked object's name into the data.
 */
using UnityEngine;

public class UIGeneralsTalentHeadItemRenderer : UIItemRenderer
{
	private UISprite mSpHead;
	private UISprite mSpBgLight;
	private UISprite mSelecter;
	private UISprite mLock;
	private UISprite mSpZuhe;
	/// <summary>
	/// Stores the value through the base class, then calls InvalidNow so CommitData is requested at
	/// once.
	/// </summary>
	public override object Data {
		get{ return base.Data; }
		set {
			base.Data = value;
			this.InvalidNow();
		}
	}
	protected override void Start ()
	{
		this.mSpHead = UnityHelper.GetSprite(this.transform,"head");
		this.mSpBgLight = UnityHelper.GetSprite(this.transform,"bgLight");
		this.mSelecter = UnityHelper.GetSprite(this.transform,"select");
		this.mLock = UnityHelper.GetSprite(this.transform,"lock");
		this.mSpZuhe = UnityHelper.GetSprite(this.transform,"zuhe");
		UIEventListener.Get(this.gameObject).onClick = this.OnClickHead;
		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			GeneralsTalentHeadData gData = (GeneralsTalentHeadData)this.mData;
			this.mSelecter.gameObject.SetActive(gData.isSelect);
			this.mLock.gameObject.SetActive(gData.isLock);
			this.mSpZuhe.gameObject.SetActive(gData.isZuHe);
			// The background light shows only when isLight is set and the combination marker is
			// not shown.
			this.mSpBgLight.gameObject.SetActive(gData.isLight&&!gData.isZuHe);
			// Any non-zero isZuHeColor tints the combination marker red, and zero tints it orange.
			if(gData.isZuHeColor!=0)
			{
				this.mSpZuhe.color = Color.red;
			}
			else
			{
				this.mSpZuhe.color = ColorConfig.Orange;
			}
			if(!gData.isNull)
			{
				
				this.mSpHead.gameObject.SetActive(true);
				this.mSpHead.spriteName = gData.spriteName;
			}
			else
			{
				this.mSpHead.gameObject.SetActive(false);
				// An empty slot always shows the lock, overriding the isLock setting applied
				// above.
				this.mLock.gameObject.SetActive(true);
			}
		}
	}
	private void OnClickHead(GameObject go)
	{
		if(this.eventHandler != null)
		{
			// For an empty slot, num comes from the object name after its first four characters,
			// so a name such as head3 gives 3; a shorter or non-numeric tail throws.
			if((this.mData as GeneralsTalentHeadData).isNull)
			{
				(this.mData as GeneralsTalentHeadData).num = int.Parse(go.name.Substring(4));
			}
			this.eventHandler("ClickHead",this.mData);
		}
	}
}
