/*
 * Draws a hero head for the expedition slots from a HeroValue. It takes the portrait from the
 * XmlHero record and picks a frame by star count. A star label is filled only when the prefab has
 * a "Star/Label" child.
 */
using UnityEngine;

public class UIBigMapHeroHeadRender : UIScriptBehaviour
{
	private UISprite mHeadBg;
	private UISprite mIcon;
	private UILabel mStar;
	
	protected override void Start()
	{
		mHeadBg = GetComponent<UISprite>();
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		
		Transform star = transform.Find("Star/Label");
		if (star != null)
		{
			mStar = star.GetComponent<UILabel>();
		}
	
		base.Start();
	}
	
	protected override void CommitData()
	{
		HeroValue hero = mData as HeroValue;
		XmlHero head = XmlModel.Get<XmlHero>(hero.hero_id);
		
		// Star count is clamped to 3..6 to choose the frame. A 1-star hero gets headIcon3, and an
		// 8-star hero gets headIcon6.
		mHeadBg.spriteName = "headIcon" + Mathf.Max(3, Mathf.Min(hero.star, 6));
		mIcon.spriteName = head.head_photo_id;
		
		if (mStar != null)
		{
			mStar.text = hero.new_star.ToString();
		}
	}
}
