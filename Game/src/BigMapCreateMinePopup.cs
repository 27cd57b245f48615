/*
 * A popup that lets the player pick a supermine type from the XmlSupermine config and place it on
 * the map cell passed in as mData. Start fills the selector's labels from the config and wires up
 * the buttons. It also subscribes to the model's BuildMineSucceed event. CommitData and
 * OnSelectType keep the shown name and duration in step with mSelectTypeID. Confirming asks for a
 * yes/no answer, and on yes calls DoBuildMine with the chosen id and the cell's coordinates. When
 * the build succeeds, the popup refreshes that one cell and destroys itself.
 */
using System;
using UnityEngine;

public class BigMapCreateMinePopup : UIScriptBehaviour
{
	private UILabel mSelectType;
	private GameObject mTypeSelector;
	private UILabel mValue;

	private BigMapModel mModel;

	/// <summary>
	/// Id of the chosen XmlSupermine record; OnSelectType changes it, and CommitData and
	/// OnClickConfirm read it.
	/// </summary>
	private int mSelectTypeID = 1;
	
	protected override void Start()
	{
		mSelectType = UnityHelper.GetLabel(transform, "View/Type/Label");
		mTypeSelector = UnityHelper.GetObject(transform, "TypeSelector");
		mValue = UnityHelper.GetLabel(transform, "View/Value");

		GameObject go = UnityHelper.GetObject(mTypeSelector, "Grid");
		UILabel[] labels = go.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < labels.Length; ++i)
		{
			// Label i is filled from record id i+1, so the first label shows id 1; a label with no
			// matching record keeps its prefab text and gets no click handler.
			XmlSupermine xml = XmlModel.Get<XmlSupermine>(i + 1);
			if (xml == null)
			{
				continue;
			}
			labels[i].text = xml.name;
			// The GameObject name is set to the id so OnSelectType can read it back with
			// int.Parse.
			labels[i].name = xml.id.ToString();
			UIEventListener.Get(labels[i].gameObject).onClick = OnSelectType;
		}

		UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_fangzhichaojikuang");
		UnityHelper.SetLabelText(transform, "View/TypeLabel", "bigmap_chaojikuangleixing");
		UnityHelper.SetLabelText(transform, "View/Label", "bigmap_chaojikuanglabel");
		UnityHelper.SetLabelText(transform, "Confirm/Label", "bigmap_queding");
		UnityHelper.SetLabelText(transform, "Label", "bigmap_chaojikuangtips");

		UIButton create = UnityHelper.GetButton(transform, "Confirm");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(create.onClick, OnClickConfirm);
		EventDelegate.Add(close.onClick, OnClickClose);

		UIEventListener.Get(mTypeSelector).onClick = OnClickTypeSelector;
		// Clicking the parent of the type label toggles the selector open or closed.
		UIEventListener.Get(mSelectType.transform.parent.gameObject).onClick = OnClickType;

		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("BuildMineSucceed", OnBuildMineSucceed);

		base.Start();
	}

	protected override void CommitData()
	{
		XmlSupermine xml = XmlModel.Get<XmlSupermine>(mSelectTypeID);
		if (xml != null)
		{
			// Integer division gives whole hours: for example exist_time 5400 shows as "1h"
			// followed by the localized text.
			mValue.text = xml.exist_time / 3600 + "h" + XmlModel.GetLanguage("bigmap_chaojikuangvalue");
			mSelectType.text = xml.name;
		}
	}

	void OnDestroy()
	{
		// mModel is assigned only in Start, so the observer is removed only when mIsStart is set.
		if (mIsStart)
		{
			mModel.RemoveObserver("BuildMineSucceed", OnBuildMineSucceed);
		}
	}

	void OnClickType(GameObject go)
	{
		AudioManager.PlayButtonSound();
		mTypeSelector.SetActive(!mTypeSelector.activeSelf);
	}

	void OnClickTypeSelector(GameObject go)
	{
		AudioManager.PlayButtonSound();
		OnClickType(null);
	}
	
	void OnSelectType(GameObject go)
	{
		AudioManager.PlayButtonSound();
		UILabel label = go.GetComponent<UILabel>();
		mSelectType.text = label.text;
		mSelectTypeID = int.Parse(go.name);
		CommitData();
		// The selector was open to receive this click, so toggling it here closes it.
		OnClickType(null);
	}

	void OnClickConfirm()
	{
		XmlSupermine xml = XmlModel.Get<XmlSupermine>(mSelectTypeID);
		
		Alert alert = Alert.Show(string.Format(XmlModel.GetLanguage("bigmap_fangzhiqueren"), xml.name),
		   XmlModel.GetLanguage("com_tips"), CloseAlertType.CAT_YES_NO, null, (int detail) =>
		   {
			   // Only answer 1 builds; mData must be a BigMapInfoListValue for its coordinates to
			   // be read.
			   if (detail == 1)
			   {
				   BigMapInfoListValue val = mData as BigMapInfoListValue;
				   mModel.DoBuildMine(mSelectTypeID, val.x, val.y);
			   }
		   });
		alert.text.color = ColorConfig.White;
		alert.text.effectStyle = UILabel.Effect.Both;
	}

	void OnClickClose()
	{
		Destroy(gameObject);
	}
	
	void OnBuildMineSucceed(object data)
	{
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// The start and end coordinates are the same cell, so only this cell is fetched again to
		// show the new mine before the popup is destroyed.
		mModel.DoGetMap(val.x, val.y, val.x, val.y);
		OnClickClose();
	}
}
