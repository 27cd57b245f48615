using UnityEngine;

namespace SLGLibrary
{
	/// <summary>
	/// Family boss rank window.
	/// </summary>
	internal class LFamilyBossRankPopup : LSharpBehaviour
	{
		/// <summary>
		/// The main.
		/// </summary>
		private FamilyBossRankPopup mMain;
		/// <summary>
		/// The family model.
		/// </summary>
		private FamilyModel mModel;
		/// <summary>
		/// The label title.
		/// </summary>
		private UILabel mLblTitle;
		/// <summary>
		/// The button award.
		/// </summary>
		private UIButton mBtn_award;
		/// <summary>
		/// The button close.
		/// </summary>
		private UIButton mBtn_close;
		/// <summary>
		/// The list.
		/// </summary>
		private UIListContent mList;
		/// <summary>
		/// Raises the init L sharp event.
		/// </summary>
		/// <param name="data">Data.</param>
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			// The base call must run first so mScript is set before the cast.
			mMain = mScript as FamilyBossRankPopup;
		}
		/// <summary>
		/// Init this instance.
		/// </summary>
		protected override void Start()
		{
			mModel = ModelManager.GetModel<FamilyModel>();
			mLblTitle = UnityHelper.GetLabel(transform,"Title");
			mBtn_award =  UnityHelper.GetButton(transform,"Jiaobiao/Award");
			mBtn_close = UnityHelper.GetButton(transform,"Btn_close");
			mLblTitle.text = XmlModel.GetLanguage("family_bossRankTitle");
			EventDelegate.Add(mBtn_award.onClick,OnClickAward);
			EventDelegate.Add(mBtn_close.onClick,OnClickClose);
			mList = UnityHelper.GetObject(transform,"ListRank/List").GetComponent<UIListContent>();
			mList.ItemRenderer = AssetManager.LoadAtModule("FamilyBossRankItemRenderer", "Family");
			mList.DataProvider = new ListCollection();
			// List items report clicks through this handler, which opens the attacker's player
			// info.
			mList.eventHandler = OnClickItem;
			base.Start();
		}
		/// <summary>
		/// Raises the click item event.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="data">Data.</param>
		private void OnClickItem(string type, object data)
		{
			DefianterValue vo = data as DefianterValue;
			// The clicked entry is modified in place: it gets the huid of this player's own family
			// before the info popup opens.
			vo.huid = mModel.selfFamilyValue.familyVO.Huid;
			ArenaPlayerInfoPopup.Show(vo, -1 , -1, null, false);
		}
		/// <summary>
		/// Raises the click award event.
		/// </summary>
		private void OnClickAward()
		{
			AudioManager.PlayButtonSound();
			FamilyBossAwardPopup.Show(null);
		}
		/// <summary>
		/// Raises the click close event.
		/// </summary>
		private void OnClickClose()
		{
			AudioManager.PlayCloseSound();
			FamilyBossRankPopup.Hide();
		}
		/// <summary>
		/// Commits the data.
		/// </summary>
		protected void CommitData()
		{
			// A null or empty ranking leaves the list as it was and does not clear it.
			if (mMain.mData != null && mMain.mData.listVO != null && mMain.mData.listVO.Length > 0)
			{
				// The provider is cleared before it is filled so repeated commits do not add rows
				// twice.
				mList.DataProvider.Clear();
				for (int i = 0;i < mMain.mData.listVO.Length;i ++)
				{
					mList.DataProvider.Add(mMain.mData.listVO[i]);
				}
				// The list is redrawn with its animation once all rows have been added.
				mList.InvalidAnimateNow(2);
			}
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		private void Close()
		{
			// The static instance is cleared so the next Show makes a new window instead of
			// reusing this destroyed one.
			FamilyBossRankPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject,true);
		}
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
		}
	}
}
