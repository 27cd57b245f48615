using UnityEngine;

public class UIMailBigMapDetailTextItemRenderer : UIItemRenderer
{
	private UISprite mSprLine;
	private UILabel mLblTitle;
	private UILabel mLblValue;
	private UILabel mLblCenterTitle;
	
	
	protected override void Start()
	{
		mSprLine = UnityHelper.GetSprite(transform,"Line");
		mLblTitle = UnityHelper.GetLabel(transform,"Title");
		mLblValue = UnityHelper.GetLabel(transform,"Value");
		mLblCenterTitle = UnityHelper.GetLabel(transform,"CenterTitle");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData!=null)
		{
			MailBigMapDetailTextItemValue value = mData as MailBigMapDetailTextItemValue;
			// Title rows write only the centred label, and text rows write only Title/Value.
			// Because renderers are reused, each kind clears the other kind's labels.
			mSprLine.gameObject.SetActive(!value.isLast);
			//是否为标题
			if(value.isTitle)
			{
				mLblCenterTitle.text = "[ffff00]"+value.title;
				mLblTitle.text = string.Empty;
				mLblValue.text = string.Empty;
			}
			else
			{
				//文本
				mLblValue.text = string.Empty;
				mLblCenterTitle.text = string.Empty;
				//1为黄  2红色  其他白
				string typeColor = "[ffffff]";
				// Colour codes: 1 is yellow, 2 is red, and any other value is white.
				if(value.type==1)
				{
					typeColor = "[ffff00]";
				}
				else if(value.type==2)
				{
					typeColor = "[ff0000]";
				}
				mLblTitle.text = typeColor + value.title;
				mLblValue.text = typeColor + value.value;
			}
		}
	}
}
