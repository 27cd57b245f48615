/*
 * Builds a three-tab window for the alchemy, medicine and synthesis prefabs, each titled from the
 * language table. It reads AlchemyModel once to decide how the second tab is added.
 */
using UnityEngine;
public class AlchemyController : Window
{
	private AlchemyModel mAlchemyModel;
	protected override void InitView()
	{
		this.mAlchemyModel = ModelManager.GetModel<AlchemyModel>();
		// Stays open under a rob's battle: its rob popup shows the loot when the battle closes
		this.mIsCorss = false;
		base.AddView(XmlModel.GetLanguage("alchemy_Title1"), "menu_yaoji", this.Load("AlchemyView"), false, 0, false, 0, 0, 0, 0, default(Vector3));
		// The medicine tab's fourth argument is true only when isFirst is set, mTalchemyValue
		// exists and M_count exceeds F_count. For example, 5 and 3 give 2 > 0. A null value takes
		// the else branch.
		if (this.mAlchemyModel.isFirst && this.mAlchemyModel.mTalchemyValue != null && this.mAlchemyModel.mTalchemyValue.M_count - this.mAlchemyModel.mTalchemyValue.F_count > 0)
		{
			base.AddView(XmlModel.GetLanguage("alchemy_Title2"), "menu_hecheng", this.Load("AlchemyMedicineView"), true, 0, true, 0, 0, 0, 0, default(Vector3));
		}
		else
		{
			base.AddView(XmlModel.GetLanguage("alchemy_Title2"), "menu_hecheng", this.Load("AlchemyMedicineView"), false, 0, true, 0, 0, 0, 0, default(Vector3));
		}
		base.AddView(XmlModel.GetLanguage("alchemy_Title3"), "menu_hecheng2", this.Load("AlchemySyntheticView"), false, 0, true, 0, 0, 0, 0, default(Vector3));
	}
	protected override void OnDestroy()
	{
	}
}
