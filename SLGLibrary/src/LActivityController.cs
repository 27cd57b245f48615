/*
 * Builds the activity tabs from the list of all activities. GetAllActivity walks the array in
 * order and skips entries whose active flag is 0. For each remaining entry it loads a view chosen
 * by the entry's id and hands the entry and the view to the host ActivityController. Afterwards
 * tab 0 is refreshed.
 */
namespace SLGLibrary
{
	internal class LActivityController : LSharpBehaviour {

		private ActivityController mController;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			// mController is the host script, and every view load and add in GetAllActivity goes
			// through it.
			mController = mScript as ActivityController;
		}

		void GetAllActivity (object data)
		{
			AllActivityListValue[] allAvtivity = data as AllActivityListValue[];

			for (int i = 0; i < allAvtivity.Length; i++) 
			{
				// Inactive entries get no tab, so the tab order follows the active entries in
				// array order.
				if (allAvtivity [i].active != 0) 
				{
					// Each id picks a view prefab name; for example, id 9 loads
					// ActivityContinuePayView.
					switch (allAvtivity [i].id)
					{
					case 1:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityDaySignView"));
						break;
					case 2:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityCumulativePayView"));
						break;
					case 3:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityCumulativeBuyView"));
						break;
					case 4:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityMonthCardView"));
						break;
					case 5:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityFirstView"));
						break;
					case 6:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityWishingWellView"));
						break;
					case 7:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivitySlotMachineView"));
						break;
					case 8:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityPaysView"));
						break;
					case 9:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityContinuePayView"));
						break;
					case 10:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityDayFirstView"));
						break;
					case 11:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityBoundSaleView"));
						break;
					case 12:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivityLvPackageView"));
						break;
					case 13:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivitySpecialExchangeView"));
						break;
					// Ids 28, 30 and 31 all share ActivityRankingView; only the entry passed along
					// with the view differs.
					case 28:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivityRankingView"));
						break;
					case 30:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivityRankingView"));
						break;
					case 31:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivityRankingView"));
						break;
					case 32:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivitySevenView"));
						break;
					case 33:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityEatChickenView"));
						break;
					case 34:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityFamilyRankingView"));
						break;	
					case 36:
						mController.AddActivityView(allAvtivity [i], mController.LoadView("ActivityUpGeneralView"));
						break;
					// Any id without its own case, such as 14, gets the generic ActivityDescView,
					// which shows the description and the time text.
					default:
						mController.AddActivityView (allAvtivity [i], mController.LoadView ("ActivityDescView"));
						break;
					}
				}
			}

			// Runs after all views are added, even if none were added.
			mController.RefreshView (0);
		}
	}
}
