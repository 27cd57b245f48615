/*
 * Shows a union emblem built from three stacked sprites plus an optional name label.
 * Initialization is lazy, so SetData works even before Start has run.
 */
using UnityEngine;

public class UIFamilyEM : MonoBehaviour {
	
	protected UISprite mEm1;
	protected UISprite mEm2;
	protected UISprite mEm3;
	protected UILabel mLbName;

	private bool mIsInitialize;

	protected void Start() {
		if (!mIsInitialize) {
			Initialize();
		}
	}

	protected virtual void Initialize() {
		mEm1 = UnityHelper.GetSprite(transform, "Em1");
		mEm2 = UnityHelper.GetSprite(transform, "Em2");
		mEm3 = UnityHelper.GetSprite(transform, "Em3");
		mLbName = UnityHelper.GetLabel(transform, "Label");
		mIsInitialize = true;
	}

	public virtual void SetData(string huId, string familyName = "") {
		if (!mIsInitialize) {
			Initialize();
		}
		if (huId != null && huId != string.Empty) {
			string[] hu = huId.Split(',');
			if (hu.Length == 3) {
				// For "a,b,c", Em1 gets "3_c", Em2 "2_b" and Em3 "1_a"; an id not splitting into
				// exactly three parts leaves the sprites unchanged but still sets the name.
				mEm1.spriteName = 3 + "_" + hu[2];
				mEm2.spriteName = 2 + "_" + hu[1];
				mEm3.spriteName = 1 + "_" + hu[0];
			} 
			if (mLbName != null) {
				mLbName.text = familyName;
			}		
		} else {
			// A null or empty id clears every sprite and the name.
			mEm1.spriteName = string.Empty;
			mEm2.spriteName = string.Empty;
			mEm3.spriteName = string.Empty;
			if (mLbName != null) {
				mLbName.text = string.Empty;
			}
		}	
	}

	public void SetNameColor(Color value) { 
		mLbName.color = value;
	}

}
