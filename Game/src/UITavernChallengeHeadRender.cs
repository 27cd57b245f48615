/*
 * Renders one hero-challenge entry: the hero's head, border, name and remaining fight count, with
 * a locked cover when the entry cannot be fought. The Fight button forwards the entry through
 * eventHandler as "click", while tapping the lock only shows a message.
 */
using UnityEngine;

public class UITavernChallengeHeadRender : UIItemRenderer
{
	private GameObject mUnlock;
	private GameObject mLocker;
	private UISprite mIcon;
	private UISprite mBorder;
	private UILabel mName;
	private UILabel mTimes;

	protected override void Start()
	{
		mUnlock = UnityHelper.GetObject(transform, "Unlock");
		mLocker = UnityHelper.GetObject(transform, "Locker");
		mIcon = UnityHelper.GetSprite(transform, "Head/Icon");
		mBorder = UnityHelper.GetSprite(transform, "Head");
		mName = UnityHelper.GetLabel(transform, "Name");
        mTimes = UnityHelper.GetLabel(mUnlock, "Times/Label");

		// mLocker
		UnityHelper.SetLabelText(transform, "Locker/Label", "tavern_challenge_tiaojian");
		// mUnlock
		UnityHelper.SetLabelText(transform, "Unlock/Fight/Label", "tavern_challenge_fight");
		UIButton fight = UnityHelper.GetButton(mUnlock, "Fight");
		EventDelegate.Add(fight.onClick, OnClickFight);
		UIEventListener.Get(mLocker).onClick = OnClickLocker;

		base.Start();
	}

	protected override void CommitData()
	{
		var data = mData as TavernChallengeHeroValue;
		if (data != null) {
            XmlHeroChallenge heroChallenge = XmlModel.Get<XmlHeroChallenge>(data.id);
			XmlHero hero = XmlModel.Get<XmlHero>(heroChallenge.hero_id);
            // Three fights per started block of ten user levels: level 25 gives ceil(2.5) = 3, so
            // 9, and level 10 gives 3.
            int maxTimes = 3 * Mathf.CeilToInt(((float)GlobalModel.GetUser().level) / 10);

            mIcon.spriteName = hero.head_photo_id;
            mTimes.text = data.num + "/" + maxTimes;
            // Shown in red once no fights are left.
            mTimes.color = data.num <= 0 ? Color.red : Color.white;
            // The border sprite is picked by the challenge's quality.
            mBorder.spriteName = "headIcon" + heroChallenge.quality;
            mName.text = hero.name;

            // is_fight 0 shows the lock cover; any other value shows the fight controls.
            mLocker.SetActive(data.is_fight == 0);
            mUnlock.SetActive(data.is_fight != 0);
		}
	}


	private void OnClickLocker(GameObject go)
	{
        LabelAlert.Show(XmlModel.GetLanguage("tavern_challenge_lock"));
	}

	private void OnClickFight()
	{
		eventHandler("click", mData);
	}
	
}
