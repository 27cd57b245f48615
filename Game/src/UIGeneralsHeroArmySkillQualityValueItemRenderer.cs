/*
 * Shows one star level of a hero's army skill, as the star number and the bonus percentage at that
 * level. The owner must set Index to the star level before the data is committed. CommitData reads
 * the hero's configured skill value at the data's index and scales it by the star factor for
 * Index.
 */
using UnityEngine;

public class UIGeneralsHeroArmySkillQualityValueItemRenderer : UIItemRenderer
{
	private UILabel mLblValue;
	private int mIndex;
	private UILabel mLblStar;
	protected override void Start ()
	{
		this.mLblValue = UnityHelper.GetLabel(this.transform,"Label");
		this.mLblStar = UnityHelper.GetLabel(this.transform,"Star/Label");
		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			GeneralsHeroArmySkillStarValueItemValue stveValue = this.mData as GeneralsHeroArmySkillStarValueItemValue;
			XmlHero xmlHero = XmlModel.Get<XmlHero>(stveValue.hero.hero_id);
			XmlHeroAdditionDesc addDesc = XmlModel.Get<XmlHeroAdditionDesc>(stveValue.effect_type);
			// Example: a value of "5" with a star factor of 30 gives "15%" (5 * 30 / 10).
			this.mLblValue.text = (float.Parse(xmlHero.Armyskill_values [stveValue.index])*xmlHero.Armyskill_star_values(mIndex)/10f) + "%";
			this.mLblStar.text = this.mIndex.ToString();
		}
	}
	/// <summary>
	/// The star level is used both for the factor lookup and for the star label.
	/// </summary>
	public int Index
	{
		get{return this.mIndex;}
		set{this.mIndex = value;}
	}
}
