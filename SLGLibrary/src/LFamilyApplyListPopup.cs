/*
 * Shows a family's pending join applications, with agree and refuse on each row plus all-at-once
 * buttons. CommitData rebuilds the list from mMain.data.listVO, wrapping each entry with its
 * position, and shows the member count against the family maximum. Row actions arrive in
 * OnApplyHandler and go straight to FamilyModel requests. The popup registers no model observers,
 * so OnDestroy has nothing to remove.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LFamilyApplyListPopup : LSharpBehaviour 
    {
        private FamilyApplyListPopup mMain;
        private FamilyModel mModel;
        
        private UILabel mLblTitle;
		private UILabel mLblFamilyMemberNum;
		private UILabel mLblMemberNum;
        private UILabel mLblAllAgree;
        private UILabel mLblAllRefuse;

        private UIButton mBtnAllAgree;
		private UIButton mBtnAllRefuse;
        private UIButton mBtnClose;
        
		private UIListContent mList;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as FamilyApplyListPopup;
        }

        protected override void Start()
        {
            
            mModel = ModelManager.GetModel<FamilyModel>();

            mLblTitle = UnityHelper.GetLabel(transform, "Title");
			mLblFamilyMemberNum = UnityHelper.GetLabel(transform, "FamilyMemberNum");
			mLblMemberNum = UnityHelper.GetLabel(transform, "MemberNum");
            mLblAllAgree = UnityHelper.GetLabel(transform, "Btn_allAgree/Label");
            mLblAllRefuse = UnityHelper.GetLabel(transform, "Btn_allRefuse/Label");

            mLblTitle.text = XmlModel.GetLanguage("family_applyTitle");
            mLblFamilyMemberNum.text = XmlModel.GetLanguage("family_memberNum");
            mLblAllAgree.text = XmlModel.GetLanguage("family_allAgree");
            mLblAllRefuse.text = XmlModel.GetLanguage("family_allRefuse");

			mList = UnityHelper.GetObject(transform, "ListApply/List").GetComponent<UIListContent>();
			mList.DataProvider = new ListCollection();
			mList.ItemRenderer = AssetManager.LoadAtModule("FamilyApplyItemRenderer", "Family");
			mList.eventHandler = OnApplyHandler;

            mBtnAllAgree = UnityHelper.GetButton(transform, "Btn_allAgree");
            mBtnAllRefuse = UnityHelper.GetButton(transform, "Btn_allRefuse");
            mBtnClose = UnityHelper.GetButton(transform, "Btn_close");

            EventDelegate.Add(mBtnAllAgree.onClick, OnClickAllAgree);
            EventDelegate.Add(mBtnAllRefuse.onClick, OnClickAllRefuse);
            EventDelegate.Add(mBtnClose.onClick, Close);

            base.Start();
        }
        
        protected void CommitData()
        {
            if (mMain.data != null)
            {
				// The list is cleared before refilling, so a null or empty listVO leaves it empty.
				mList.DataProvider.Clear();
				
				if (mMain.data.listVO != null && mMain.data.listVO.Length > 0)
				{
					for (int i = 0; i < mMain.data.listVO.Length; i ++)
					{
						ApplyListData data = new ApplyListData();
						data.value = mMain.data.listVO[i];
						data.index = i;
						mList.DataProvider.Add(data);
					}
				}

				// The count adds agreeNum and then resets it, so an agree made before this call is
				// counted once: 18 current players plus 1 shows 19/Max_player.
				mLblMemberNum.text = (mModel.selfFamilyValue.familyVO.Cur_player + mModel.agreeNum) + "/" +  mModel.selfFamilyValue.familyVO.Max_player;
				mModel.agreeNum = 0;
            }
        }

		void OnApplyHandler (string type, object Data)
		{
			// Rows hand back their ApplyListValue, whose user_id names the applicant.
			ApplyListValue data = Data as ApplyListValue;
			
			if (type == "agree")
			{
				// Marks one pending approval for the member count shown by CommitData; refusals
				// leave it unchanged.
				mModel.agreeNum = 1;
				mModel.RequestApply(data.user_id, false);
			        return;
			}

			if (type == "refuse")
			{
				mModel.RequestRefuse(data.user_id, false);
			}
		}
		
        private void OnClickAllAgree()
        {
			AudioManager.PlayButtonSound();
			// Bulk request with user id 0 and the flag true, unlike the per-row calls, which pass
			// an id and false.
			mModel.RequestApply(0, true);
        }

        private void OnClickAllRefuse()
        {
			AudioManager.PlayButtonSound();
			mModel.RequestRefuse(0, true);
        }

        private void Close()
        {
            AudioManager.PlayCloseSound();
            
            // Clears the static instance before the popup is removed.
            FamilyApplyListPopup.mInstance = null;
            PopupManager.RemovePopup(this.gameObject, true);
        }
        
        protected override void OnDestroy()
        {
            
        }
    }
}
