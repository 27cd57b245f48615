/*
 * Shows one slot light. CommitData sets the sprite and animation frame from SlotLightValue, then
 * plays or pauses the animation depending on isPlay.
 */
using UnityEngine;

public class UISlotLightItemRender : UIItemRenderer
{
	private UIAnimation mAnimation;

	private UISprite mSprite;

	protected override void Start()
	{
		this.mAnimation = base.GetComponent<UIAnimation>();
		this.mSprite = base.GetComponent<UISprite>();
		base.Start();
	}

	/// <summary>
	/// Start must run first, since it fetches the animation and sprite components used here.
	/// </summary>
	protected override void CommitData()
	{
		SlotLightValue slotLightValue = this.mData as SlotLightValue;
		this.mSprite.spriteName = slotLightValue.Icon;
		this.mAnimation.CurrentFrame = slotLightValue.CurrentFrame;
		if (slotLightValue.isPlay)
		{
			this.mAnimation.Play();
		}
		else
		{
			this.mAnimation.Pause();
		}
	}
}
