/*
 * Row holding a nested name list. A choice made in the inner list is raised again through this
 * row's own handler as "ChooseFriendName", with the chosen item as a string.
 */
using UnityEngine;

public class UIMailFriendItemRenderer : UIItemRenderer
{
	private UIListContent mListContent;
	protected override void Start()
	{
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("MailLabelItemRenderer","Mail");
		mListContent.eventHandler = OnChooseNames;
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData!=null)
		{
		}
	}
	
	private void OnChooseNames(string type,object data)
	{
		// The as-cast yields null for non-string data, and that null is forwarded unchanged.
		string item = data as string;
		if(eventHandler!=null)
		{
			eventHandler("ChooseFriendName",item);
		}
	}
}
