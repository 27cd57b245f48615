/// <summary>
/// Shows one of a hero's army skills, chosen by the 1-based Index, as an icon, a name with a
/// percentage bonus, and a lock when the hero's quality is too low. Start hides the object, finds
/// the child widgets, fixes the icon sizes, marks itself initialised and then calls SetData.
/// UpdateData stores new data and either redraws through SetData or, before initialisation, runs
/// Start, which ends in the same SetData call. The object becomes visible only if the hero's
/// configuration has a skill at position Index.
/// </summary>
public class UIGeneralsHeroArmySkillItemRenderer : UIItemRenderer
{
	public int Index;
	private UISprite mSprIconBg;
	private UISprite mSprIcon;
	private UISprite mSprLock;
	private UISprite mSprIconBox;
	private UILabel mLblName;
	private bool mIsInit;
	protected override void Start ()
	{
		// Hidden by default, so a renderer whose Index is past the hero's skill count stays
		// invisible.
		this.gameObject.SetActive(false);
		this.mSprIconBox = UnityHelper.GetSprite(this.transform,"IconBox");
		this.mSprIconBg = UnityHelper.GetSprite(this.transform,"IconBg");
		this.mSprIconBg.spriteName = "skill_bg";
		this.mSprIconBg.width = 95;
		this.mSprIconBg.height = 95;
		this.mSprIcon = UnityHelper.GetSprite(this.transform,"Icon");
		this.mSprIcon.width = 95;
		this.mSprIcon.height = 95;
		this.mSprLock = UnityHelper.GetSprite(this.transform,"Lock");
		this.mLblName = UnityHelper.GetLabel(this.transform,"Name");
		this.mIsInit = true;
		this.SetData();
		base.Start();
	}
	private void OnClick()
	{
		if(this.eventHandler != null)
		{
			this.eventHandler(string.Empty,this.Index);
		}
	}
	private void SetData()
	{
		if(this.mData != null)
		{
			HeroValue heroValue = this.mData as HeroValue;
			XmlHero xmlHero = XmlModel.Get<XmlHero>(heroValue.hero_id);
			for (int i = 0; i < xmlHero.Army_skills.Length; i++) 
			{
				// Index is 1-based, so Index 2 matches the entry at i == 1.
				if(i+1==Index)
				{
					this.gameObject.SetActive (true);
					XmlHeroAdditionDesc addDesc = XmlModel.Get<XmlHeroAdditionDesc>(xmlHero.Army_skills [i]);
					this.mSprIcon.spriteName = addDesc.technology_id;
					// If the configured value is "5" and the star factor for new_star is 20, the
					// text is the skill name followed by "+10%" (5 * 20 / 10).
					this.mLblName.text = xmlHero.Army_skillclients [i] + "+" + float.Parse(xmlHero.Armyskill_values [i])*xmlHero.Armyskill_star_values(heroValue.new_star) / 10f+ "%";
					// Skill 2 needs quality_id 2 or more and skill 3 needs 4 or more; otherwise
					// the lock shows and a locked caption replaces the bonus text set just above.
					if(Index==2&&heroValue.quality_id < 2)
					{
						this.mSprLock.gameObject.SetActive(true);
						mLblName.text = XmlModel.GetLanguage("generals_cjikafang");
					}
					else if(Index==3&&heroValue.quality_id < 4)
					{
						this.mSprLock.gameObject.SetActive(true);
						mLblName.text = XmlModel.GetLanguage("generals_ajikafang");
					}
					else
					{
						this.mSprLock.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	public void UpdateData(object data)
	{
		this.mData = data;
		// Before Start has run, the widget fields are still null, so Start must run first; it
		// calls SetData itself.
		if(this.mIsInit) 
		{
			this.SetData();
		}
		else
		{
			Start ();
		}
	}
}
