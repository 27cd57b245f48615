/*
 * Shows one dialogue line from a string array, with the speaker at index 1 and the text at index
 * 3. A 'player' speaker gets one fixed head texture and the user's nickname, while any other
 * speaker gets another fixed texture and its own string.
 */
using UnityEngine; 

public class UIExpeditionTalkItemRenderer : UIItemRenderer
{
	private UITexture head;
	private UILabel mLblName;
	private UILabel talk;
	private UILabel tips;

	public UIExpeditionTalkItemRenderer()
	{
	}
	
	protected override void Start()
	{
		head = UnityHelper.Get<UITexture> (transform, "Head");
		mLblName = UnityHelper.GetLabel(transform, "TalkPanel/Lbl_name");
		talk = UnityHelper.GetLabel (transform, "TalkPanel/Lbl_talk");
		tips = UnityHelper.GetLabel (transform, "TalkPanel/Lbl_tips");
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData!=null)
		{
			// The array needs at least four elements; elements 0 and 2 are never read.
			var value  = mData as string[];
			if(value[1] == "player"){ 
				head.mainTexture = AssetManager.Load<Texture> ("Sprite/Hero/b"+ 11000003);		
				mLblName.text = GlobalModel.GetUser().nickname+"：";
			}else{ 
				head.mainTexture = AssetManager.Load<Texture> ("Sprite/Hero/b"+ 11000004);	
				mLblName.text = value[1]+"：";
			}
			talk.text = value[3];
			tips.text = XmlModel.Get<XmlLanguage>("expedition_talktips").value;
		}
	}
}
