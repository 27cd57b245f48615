/*
 * Battle team view with an added name label. heroName initializes on demand, so it works before
 * Start, and SetVisable also shows or hides the label.
 */
using UnityEngine;

public class UITeamBattleTeam : UIBattleTeam {
	
	protected UILabel mLbName;


	public int pos {
		set { 
			mData.pos = value;
		}
	}

	protected override void Initialize() {
		mLbName = UnityHelper.GetLabel(transform, "Name/Label");
		base.Initialize();
	}

	public string heroName {
		get {
			// Initializes on first access so the label exists before Start runs.
			if (!mIsInitialize) {
				Initialize();
			}
			return mLbName.text;
		} 
		set {
			if (!mIsInitialize) {
				Initialize();
			}
			mLbName.text = value;
		}
	}

	public override void SetVisable (bool isVisable) {
		base.SetVisable (isVisable);
		if (mLbName != null) {
			mLbName.gameObject.SetActive(isVisable);
		}
	}
}
