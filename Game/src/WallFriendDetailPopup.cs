/*
 * A popup that shows one friend's defending team, with heroes in a fixed set of slots and soldiers
 * in a pooled list of rows. Start resolves the child widgets by path, fills the static localized
 * texts and hooks the close and go-to-training buttons. The friend-defend controller then sets
 * Data to a WallFriendSupTeamVO, and CommitData redraws from it. Hero slots are the grid's
 * existing children, while soldier rows are created on demand and kept in mSoldiers across
 * redraws. Closing only deactivates the object, so the controller can show it again with new data.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallFriendDetailPopup : UIScriptBehaviour
{
	private UILabel mTitle;

	private UILabel mHerosTitle;
	private UILabel mSoliderTitle;

	private UIGrid mHeroGrid;
	private UIWallFriendDetailHeadRender[] mHeroes;

	private UIGrid mSoldierGrid;
	private GameObject mSoldierPrefab;
	private List<UIWallFriendDetailSoldierRender> mSoldiers;

	private UILabel mNoHeroLabel;
	private UILabel mNoSoliderLabel;

	private UIButton mGoConscriptionBtn;
	private UILabel mGoConscriptionLabel;

	private GlobalModel mGlobalModel;

	protected override void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Canvas/Title/Label");

		mTitle.text = XmlModel.GetLanguage("wall_title");

		mHeroGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Detail/Heroes/Grid");
		// Inactive children are included, so slots hidden by an earlier redraw are still found.
		// The slot count caps how many heroes can be shown.
		mHeroes = mHeroGrid.GetComponentsInChildren<UIWallFriendDetailHeadRender>(true);

		mSoldierGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Detail/Soldiers/ScrollView/Grid");
		mSoldierPrefab = AssetManager.LoadAtModule("WallFriendDetailSoldierlRender", "Wall");

		mNoHeroLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Heroes/NoHeroLabel");

		UIButton closeBtn = UnityHelper.GetButton(transform, "Canvas/btnClose");

		mHerosTitle = UnityHelper.GetLabel(transform, "Canvas/Detail/Heroes/Sprite/Label");
		mSoliderTitle = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/Sprite/Label");

		mNoSoliderLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/NoSoliderLabel");
		mGoConscriptionBtn = UnityHelper.GetButton(transform, "Canvas/Detail/Soldiers/NoSoliderLabel/GoConscription");
		mGoConscriptionLabel = UnityHelper.GetLabel(transform, "Canvas/Detail/Soldiers/NoSoliderLabel/GoConscription/Label");

		mSoldiers = new List<UIWallFriendDetailSoldierRender>();

		mGlobalModel = GlobalModel.GetInstance();

		mNoHeroLabel.text = XmlModel.GetLanguage("wall_nofrienddefendhero");
		mNoSoliderLabel.text = XmlModel.GetLanguage("wall_nodefendsolier");

		mHerosTitle.text = XmlModel.GetLanguage("wall_friendherotitle");
		mSoliderTitle.text = XmlModel.GetLanguage("wall_friendsolidertitle");

		mGoConscriptionLabel.text = XmlModel.GetLanguage("wall_goconscription");

		EventDelegate.Add(closeBtn.onClick, OnClickClose);
		EventDelegate.Add(mGoConscriptionBtn.onClick, OnGoConscription);

		base.Start();
	}

	private void OnGoConscription()
	{
		Window.Show("Training", 1);
	}

	protected override void CommitData()
	{
		WallFriendSupTeamVO defendData = mData as WallFriendSupTeamVO;

		// A null hero array shows the no-hero label. A non-null but empty array still shows the
		// grid, with every slot hidden.
		if(defendData.herovo != null)
		{
			// Each slot is hidden first and is shown again only if its index is in range and that
			// entry is non-null. For example, with 5 slots and heroes [A, null, B], slots 0 and 2
			// are shown.
			for(int i = 0; i < mHeroes.Length; i++)
			{
				mHeroes[i].gameObject.SetActive(false);

				if(i < defendData.herovo.Length)
				{
					WallTeamHeroVO temHeroVo = defendData.herovo[i];
					
					if(temHeroVo != null)
					{
						mHeroes[i].gameObject.SetActive(true);
						
						mHeroes[i].Data = temHeroVo;
					}
				}
			}
			
			// The grid is marked for reposition so the shown slots close up after the visibility
			// changes.
			mHeroGrid.repositionNow = true;
			
			mHeroGrid.gameObject.SetActive(true);
			
			mNoHeroLabel.gameObject.SetActive(false);
		}
		else
		{
		    mHeroGrid.gameObject.SetActive(false);

			mNoHeroLabel.gameObject.SetActive(true);
		}
		
		if(defendData.soldiervo != null)
		{
			int needCount = defendData.soldiervo.Length;
			// The pool only grows. For example, with 2 rows pooled and 5 needed, rows with index
			// 2, 3 and 4 are created; if 1 is needed later, nothing is created and rows 1–4 are
			// hidden.
			for (int i = mSoldiers.Count; i < needCount; ++i)
			{
				GameObject obj = NGUITools.AddChild(mSoldierGrid.gameObject, mSoldierPrefab);
				UIWallFriendDetailSoldierRender view = obj.GetComponent<UIWallFriendDetailSoldierRender>();
				view.index = i;
				mSoldiers.Add(view);
			}
			
			for (int i = 0; i < mSoldiers.Count; i++)
			{
				mSoldiers[i].gameObject.SetActive((i < needCount));
				
				if (i < needCount)
				{
					mSoldiers[i].Data = defendData.soldiervo[i];
				}
			}
			
			mSoldierGrid.repositionNow = true;
			
			mNoSoliderLabel.gameObject.SetActive(false);
		}
		else
		{
			// A null soldier array hides every pooled row but keeps them for the next redraw.
			for (int i = 0; i < mSoldiers.Count; i++)
			{
				mSoldiers[i].gameObject.SetActive(false);
			}

			mNoSoliderLabel.gameObject.SetActive(true);
		}
	}

	private void OnClickClose()
	{
		// Only deactivates the popup, so its widgets and pooled rows survive for reuse.
		gameObject.SetActive(false);
	}
}
