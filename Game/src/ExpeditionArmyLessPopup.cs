/*
 * Shows a single-instance popup telling the player the army is too small for the current
 * expedition fight. Show builds the popup from the Expedition module prefab on the first call,
 * stores an optional callback and calls InvalidNow. Each of the three buttons plays a sound, does
 * its action, then calls Hide. Confirm runs the callback, or if there is none it starts the battle
 * for the current map and NPC directly.
 */
using UnityEngine;

public class ExpeditionArmyLessPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Shared by Show and Hide. Close sets it to null, so the next Show instantiates a fresh copy.
	/// </summary>
	private static ExpeditionArmyLessPopup mInstance;
	private VoidEventHandler voidEventHandler;
	private ExpeditionModel mModel;
	private BattleModel mBattleModel;
	private UIButton mBtnYes;
	private UIButton mBtnGoArmy;
	private UIButton mBtnClose;
	private UILabel mLblYes;
	private UILabel mLblGoArmy;
	private UILabel mLblTitle;
	private UILabel mLblDesc;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<ExpeditionModel>();
		mBattleModel = ModelManager.GetModel<BattleModel> ();
		
		mBtnYes = UnityHelper.GetButton(transform, "YES");
		mBtnGoArmy = UnityHelper.GetButton(transform, "GO");
		mBtnClose = UnityHelper.GetButton(transform, "Close");
		
		EventDelegate.Add(mBtnYes.onClick, OnClickYES);
		EventDelegate.Add(mBtnGoArmy.onClick, OnClickGoArmy);
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		
		mLblYes = UnityHelper.GetLabel(transform, "YES/Label");
		mLblYes.text = XmlModel.GetLanguage("com_confirm");
		
		mLblGoArmy = UnityHelper.GetLabel(transform, "GO/Label");
		mLblGoArmy.text = XmlModel.GetLanguage("expedition_gotoArmy");

		mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblTitle.text = XmlModel.GetLanguage("com_tips");

		mLblDesc = UnityHelper.GetLabel(transform, "Text");
		mLblDesc.text = XmlModel.GetLanguage("expedition_noEnoughArmy");
		
		base.Start();
	}

	protected override void CommitData()
	{
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject, true, true, parent);
	}

	private void Close()
	{
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	public static void Show(VoidEventHandler handler = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExpeditionArmyLessPopup", "Expedition");
			GameObject go = GameObject.Instantiate<GameObject>(prefab);

			mInstance = go.GetComponent<ExpeditionArmyLessPopup>();
			mInstance.Open();
		}

		// This is set on every call, even when the popup already exists, so a later Show with no
		// handler drops an earlier callback.
		mInstance.voidEventHandler = handler;
		mInstance.InvalidNow();
	}

	private void OnClickYES()
	{
		AudioManager.PlayButtonSound();

		if(voidEventHandler != null)
		{
			voidEventHandler();
		}
		else
		{
			// Fights the current NPC at the model's difficulty. The third argument is false only
			// when the NPC has show == 1 and is_beat == 0, and true otherwise.
			mBattleModel.RequestBattleFight("battlemap", new object[] { mModel.nowMapID, mModel.nowNpcValue.npc_id, mModel.Difficulty, string.Empty }, !(mModel.nowNpcValue.show == 1 && mModel.nowNpcValue.is_beat == 0),true, true);
		}
		Hide();
	}
	
	private void OnClickGoArmy()
	{
		AudioManager.PlayButtonSound();

		Window.Show("Training", 1);
		
		Hide ();
	}
	
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		
		Hide ();
	}
	
	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
	protected void OnDestroy()
	{
	}
}
