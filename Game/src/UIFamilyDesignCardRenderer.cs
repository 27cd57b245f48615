/*
 * A card showing a member's avatar, name and level from its public fields rather than from mData;
 * callers set the fields and then call SetData.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyDesignCardRenderer : UIItemRenderer
{
	public static UIFamilyDesignCardRenderer LastDragItem;

	private UISprite body;
	private UILabel mName;
	private UISprite mSprBack;
	private UILabel mLevel;
	public int user_id;
	public int avatar_id;
	public int pos;
	public string Nickname;
	public int level;

	/// <summary>
	/// Guards the lookups so they run once, whether Start or SetData comes first.
	/// </summary>
	private bool mIsInitialize = false;

	protected override void Start()
	{
		if(!mIsInitialize) Initialize();
	}
	
	protected virtual void Initialize()
	{
		base.Start();
		body = UnityHelper.GetSprite(transform,"Body");
		mName = UnityHelper.GetLabel(transform,"Name");
		mLevel = UnityHelper.GetLabel(transform,"Level");
		mSprBack = UnityHelper.GetSprite(transform,"Border/Sprite");
		mIsInitialize = true;
	}

	public void SetData()
	{
		if(!mIsInitialize) Initialize();
		body.spriteName = "h" + avatar_id;
		// MakePixelPerfect resizes the sprite to the new avatar's native size.
		body.MakePixelPerfect();
		mName.text = Nickname;
		mLevel.text = "Lv."+this.level;
		// Position 0 gets a reddish border and any other position a blue-grey one.
		if(pos == 0)
		{
			mSprBack.color = new Color(0.38039216f,0.17254902f,0.1764706f);
		}
		else
		{
			mSprBack.color = new Color(0.19607843f,0.3372549f,0.3882353f);
		}
	}
}
