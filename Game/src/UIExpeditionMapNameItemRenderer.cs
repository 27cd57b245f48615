/*
 * Shows an ExpeditionChapterData entry's name in a label with every '|' replaced by ':'; null data
 * leaves the label unchanged.
 */
using System; 
using UnityEngine; 


public class UIExpeditionMapNameItemRenderer : UIItemRenderer
{
	private UILabel mLblName;
	
	public UIExpeditionMapNameItemRenderer()
	{
	}
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Label");
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (mData!=null)
		{
			ExpeditionChapterData value=mData as ExpeditionChapterData;
			mLblName.text = value.xml.name.Replace("|",":");
		}
	}
}
