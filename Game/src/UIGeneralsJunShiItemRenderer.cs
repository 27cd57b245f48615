/*
 * Shows one slot of the hero pop-up in one of two states. The "show" panel holds attribute,
 * proportion and numeric values, and the "null" panel holds a description. Start finds the labels
 * and fills the three fixed captions from the language table. CommitData picks the panel from
 * hasData and fills the variable text. The description, attribute and title keys are built by
 * appending isNum to a fixed prefix, so each isNum value reads its own language row.
 */
using UnityEngine;
public class UIGeneralsJunShiItemRenderer : UIItemRenderer
{
	private GameObject mOpen;
	private GameObject mNull;
	private UILabel mLblDesc;
	private UILabel mLblAttribute;
	private UILabel mLblProportion;
	private UILabel mLblNum;
	private UILabel mLblTitle;
	private UILabel mLblShow1;
	private UILabel mLblShow2;
	private UILabel mLblShow3;
	protected override void Start ()
	{
		this.mOpen = UnityHelper.GetObject(this.transform,"show");
		this.mNull = UnityHelper.GetObject(this.transform,"null");
		this.mLblDesc = UnityHelper.GetLabel(this.transform,"null/desc");
		this.mLblAttribute = UnityHelper.GetLabel(this.transform,"show/attributeNum");
		this.mLblProportion = UnityHelper.GetLabel(this.transform,"show/proportionNum");
		this.mLblNum = UnityHelper.GetLabel(this.transform,"show/numericalNum");
		this.mLblTitle = UnityHelper.GetLabel(this.transform,"bg/Label");

		this.mLblShow1 = UnityHelper.GetLabel(this.transform,"show/attribute");
		this.mLblShow1.text = XmlModel.GetLanguage("generalsHeroPopu_junShow1");
		this.mLblShow2 = UnityHelper.GetLabel(this.transform,"show/proportion");
		this.mLblShow2.text = XmlModel.GetLanguage("generalsHeroPopu_junShow2");
		this.mLblShow3 = UnityHelper.GetLabel(this.transform,"show/numerical");
		this.mLblShow3.text = XmlModel.GetLanguage("generalsHeroPopu_junShow3");
		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			GeneralsJunShiData gData = this.mData as GeneralsJunShiData;
			// Exactly one of the two panels is active after this branch.
			if(gData.hasData)
			{
				this.mOpen.gameObject.SetActive(true);
				this.mNull.gameObject.SetActive(false);
			}
			else
			{
				this.mOpen.gameObject.SetActive(false);
				this.mNull.gameObject.SetActive(true);
			}
			// The labels of both panels are filled whatever hasData is, so switching panels later
			// shows matching text.
			this.mLblDesc.text = XmlModel.GetLanguage("generalsHeroPopu_show"+gData.isNum);
			this.mLblAttribute.text = XmlModel.GetLanguage("generalsHeroPopu_type"+gData.isNum);
			// proportion and num are shown exactly as given, with no formatting here.
			this.mLblProportion.text = gData.proportion;
			this.mLblNum.text = gData.num;
			this.mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_title"+gData.isNum);
		}
	}
	protected void OnDestroy()
	{

	}
}
