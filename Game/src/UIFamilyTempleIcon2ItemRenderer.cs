/*
 * Shows a family emblem by passing a TempleIconData's huid and name to the child UIFamilyEM
 * whenever data is committed.
 */
using UnityEngine;

public class UIFamilyTempleIcon2ItemRenderer : UIItemRenderer 
{
	UIFamilyEM mFamilyEM;
	protected override void Start ()
	{
		mFamilyEM=UnityHelper.Get<UIFamilyEM>(transform,"FamilyEM");
		base.Start ();
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			var d=mData as TempleIconData;
			mFamilyEM.SetData(d.huid,d.name);
		}
	}
}
