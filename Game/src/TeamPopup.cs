/*
 * Shows one popup with a battle unit's details: portrait, name, quality, level, sub icon, HP bar,
 * a rage slider with cup markers, skill, talents and buffs. Show builds the popup from a prefab
 * when none is open and keeps it in a static field. SetData stores the unit and starts a delayed
 * fade, and CommitData copies that unit into the widgets. The fade or a click calls OnClose, which
 * clears the static field so the next Show builds a new popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPopup : Popup
{
	/// <summary>
	/// The open popup. Show reuses it while it is non-null, and OnClose sets it back to null.
	/// </summary>
	private static TeamPopup mInstance = null;
	
	protected Transform mView;
	
	protected UISprite mHead;
	
	protected UILabel mLbName;
	
	protected UILabel mLbQuality;
	
	protected UILabel mLbLevel;
	
	protected UIGrid mStarGrid;
	
	protected UISprite[] mStars;
	
	protected UIGrid mCupGrid;
	
	protected UISprite[] mCups;

	protected UISprite mSub;
	
	protected UISlider mForage;
	
	protected UILabel mLbForage;
	
	protected UISlider mRages;
	
	protected GameObject mFire;
	
	protected UILabel mLbBuff;
	

	protected UILabel mLbSkill;
	

	
    private UIBattleTeam mTeam;


	/// <summary>
	/// Finds each widget by its child path under "View", so the paths must match the prefab. The
	/// star and cup arrays include inactive children so that hidden ones can be shown again later.
	/// </summary>
	protected override void Start()
	{
		
		mView = UnityHelper.GetObject(transform,"View").transform;

		mHead = UnityHelper.GetSprite(mView,"Canvas/Head/Icon");

		mLbName = UnityHelper.GetLabel(mView,"Canvas/lbName");
		
		mLbQuality = UnityHelper.GetLabel(mView,"Canvas/lbQuality");

		mLbLevel = UnityHelper.GetLabel(mView,"Canvas/lbLevel");

		mStarGrid = UnityHelper.Get<UIGrid>(mView,"Canvas/Star");
         
		mStars = mStarGrid.GetComponentsInChildren<UISprite>(true);
		

		mSub = UnityHelper.GetSprite(mView,"Canvas/Sub");  

		mForage = UnityHelper.Get<UISlider>(mView,"Canvas/Forage"); 

		mLbForage = UnityHelper.GetLabel(mForage.transform, "Label");
		
		mRages = UnityHelper.Get<UISlider>(mView,"Canvas/Rage"); 

		mCupGrid = UnityHelper.Get<UIGrid>(mRages.transform,"Cup");

		mCups = mCupGrid.GetComponentsInChildren<UISprite>(true);

		mFire = UnityHelper.GetObject(mRages,"Sprite");

		mLbBuff = UnityHelper.GetLabel(mView,"Buff/Label");
		

		mLbSkill = UnityHelper.GetLabel(mView,"Canvas/lbSkill");
		



		// A click anywhere on the popup closes it before the fade ends.
		UIEventListener.Get(gameObject).onClick = (go)=>{


			OnClose();
		};


		base.Start();
		
	}
	
	protected override void OnClose(){
		
		mInstance  = null;
		
		base.OnClose();
	}

	/// <summary>
	/// Keeps the unit for CommitData and schedules the close. After a 2 second delay, alpha goes
	/// from 1 to 0 over 0.5 seconds, and then OnClose runs once.
	/// </summary>
	public void SetData(UIBattleTeam team)
	{
		mTeam = team;
		TweenAlpha tweenAlpha = TweenAlpha.Begin (gameObject,0.5f,0f);
		tweenAlpha.from = 1f;
		tweenAlpha.delay = 2f;
		EventDelegate.Add(tweenAlpha.onFinished,OnClose,true);
	}

	/// <summary>
	/// Reads mTeam, so SetData must run first. The id checks go from the highest threshold down, so
	/// their order matters: ids above 30000000 read XmlNpcHero, 26000001 to 30000000 read XmlEnemy,
	/// 11010001 to 26000000 read XmlNpcHero, and 11000001 to 11010000 read XmlHero. Lower ids, or a
	/// missing record, leave the header widgets as they were.
	/// </summary>
	protected override void CommitData()
	{
		if(mTeam.data.heroId > 30000000){
			XmlNpcHero cfg = XmlModel.Get<XmlNpcHero>(mTeam.data.heroId);
			if(cfg!=null){
				mHead.spriteName = cfg.head_photo_id;
				mLbName.text     = cfg.arms;
				mLbQuality.text  = cfg.quality;
				mSub.spriteName  = cfg.arms_id.ToString();
			}
		}else if(mTeam.data.heroId > 26000000){
			XmlEnemy cfg = XmlModel.Get<XmlEnemy>(mTeam.data.heroId);
			if(cfg != null){
				mHead.spriteName = cfg.monster_icon;
				mLbName.text     = cfg.enemy_name; 
				// Enemy quality is an index into XmlHero.QUALITY, not text.
				mLbQuality.text  = XmlHero.QUALITY[cfg.hero_quality];
				mSub.spriteName  = cfg.job_number.ToString();
			}
		}else if(mTeam.data.heroId > 11010000){
			XmlNpcHero cfg = XmlModel.Get<XmlNpcHero>(mTeam.data.heroId);
			if(cfg!=null){
				mHead.spriteName = cfg.head_photo_id;
				mLbName.text     = cfg.arms;
				mLbQuality.text  = cfg.quality;
				mSub.spriteName  = cfg.arms_id.ToString();
			}
		}else if(mTeam.data.heroId > 11000000){
			XmlHero cfg = XmlModel.Get<XmlHero>(mTeam.data.heroId);
			if (cfg!=null){
				mHead.spriteName = cfg.head_photo_id;
				mLbName.text     = cfg.name;
				mLbQuality.text  = cfg.quality;
				mSub.spriteName  = cfg.arms_id.ToString();
			}
		}
		

		mView.localPosition = mTeam.startPosition;
		
		mLbLevel.text = "Lv." + mTeam.data.hero_lv;
		
		SetStar(0);
		
		SetCup(mTeam.data.skillIdInfoVO.skill_round);

		// Uses float division so partial HP fills part of the bar: 50 of 200 gives 0.25 and the
		// label "50/200".
		mForage.value = (float)mTeam.curHp/(float)mTeam.data.hpMax;

		mLbForage.text = mTeam.curHp+"/"+mTeam.data.hpMax;
		
		SetRage(mTeam.curBout);
		
		SetSkill(mTeam.data.skillIdInfoVO);

		// Clears the label first because SetTalent and SetBuff both append to its current text.
		// Talents come first, joined by spaces, and then each buff goes on its own line.
		mLbBuff.text = string.Empty;
		SetTalent(mTeam.data.talentId);
		
		SetBuff(mTeam.buffBout);
	}
	
	/// <summary>
	/// Shows the first count stars, so 0 hides them all, and then the grid lays out the visible
	/// ones again.
	/// </summary>
	private void SetStar(int count){
		for (int i=0; i<mStars.Length; i++) {
			
			mStars[i].gameObject.SetActive(i<count);
			
		}
		
		mStarGrid.Reposition();
 	}
	
	/// <summary>
	/// Shows count minus one cups. For example, 3 gives two cups spaced 55 apart, and any other
	/// count uses a spacing of 40.
	/// </summary>
	private void SetCup(int count){
		
		for (int i=0;i<mCups.Length;i++) {
			mCups[i].gameObject.SetActive(i<count-1);
		}
		
		mCupGrid.cellWidth = count == 3 ? 55:40;

		mCupGrid.enabled = true;
		
		mCupGrid.Reposition();
	}
	
	private void SetBuff(Dictionary<string,int> buffs){
		
		string content = mLbBuff.text;
		
		foreach(string buff in buffs.Keys){
			XmlBuff cfg = XmlModel.Get<XmlBuff>(buff);
			if(cfg!=null){
				if(content == string.Empty){
					content = cfg.name + cfg.details;
				}else{
					content = content + "\n" + cfg.name + cfg.details;
				}
			}
		}
		mLbBuff.text = content;
	}
	
    /// <summary>
    /// The fill is the share of skill_round not yet used by rage. With skill_round 3, rage 1 gives
    /// 0.67 and rage 0 gives 1, which lights the fire because it needs a value above 0.9. When
    /// skill_round is 0, the method returns early and the slider keeps its old value.
    /// </summary>
    private void SetRage(int rage)
    {
        if(mTeam.data.skillIdInfoVO.skill_round == 0){
            return;
        }

        float value = (float)(mTeam.data.skillIdInfoVO.skill_round - rage)/(float)mTeam.data.skillIdInfoVO.skill_round;
        mRages.value = value;
        mFire.SetActive(value>0.9f);

    } 
	
	/// <summary>
	/// If no skill record is found, the label keeps its previous text.
	/// </summary>
	private void SetSkill(SkillIdInfoValue skill){
		
		XmlSkill cfg = XmlModel.Get<XmlSkill>(skill.skill_id);
		if(cfg != null){
			mLbSkill.text = cfg.name + " "
				                + "Lv." + skill.skill_lv;
		}
	}

	/// <summary>
	/// A null array leaves the label unchanged.
	/// </summary>
	private void SetTalent(int[] talents){
		if(talents == null){
			
			return;
		}
		
		string content = mLbBuff.text;
		foreach(int talent in talents){
			XmlTalent cfg = XmlModel.Get<XmlTalent>(talent);
			if (cfg!=null){
				if(content == string.Empty){
					content = cfg.name;
				}else{
					content = content + " " + cfg.name;
				}
			}
		}
		
		mLbBuff.text = content;
	}

	/// <summary>
	/// Reuses the open popup if there is one. Otherwise it loads the prefab from the Battle module
	/// and registers it with PopupManager under parent.
	/// </summary>
	public static void Show(UIBattleTeam team,Transform parent)
	{
		
		if(mInstance == null){
			
			GameObject prefab = AssetManager.LoadAtModule("TeamPopup","Battle");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(go,true,false,parent);
			mInstance = go.GetComponent<TeamPopup>();
		}
		
		mInstance.SetData(team);
		mInstance.InvalidNow();
	}
	
}
