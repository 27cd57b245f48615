/*
 * Runs the rune strengthening popup: it shows the rune's main attribute, a preview of the next
 * level, secondary attributes, the upgrade cost and the player's silver. Show creates it and zooms
 * it in from a button, and Start wires up the widgets and observers. CommitData redraws everything
 * from mRunesData. A click on the strengthen button sends a request through GeneralsModel. The
 * "Strengthen_runes_success" notification then starts a 20-tick progress animation, which ends by
 * reporting success or failure and, on success, redrawing with the new attributes. Closing and
 * strengthening are both blocked while the effect animation is playing.
 */
using System;
using UnityEngine;
using Message = LitJson.JsonData;

public class GeneralsRunesStringthenPopup : UIAutoCommitBehaviour
{

	/// <summary>
	/// Slider value for each of the 20 animation ticks after a successful strengthen, indexed by
	/// mEffectTime from 0 to 19.
	/// </summary>
	public static float[] Success = new float[]
	{
		0.2f,0.4f,0.6f,0.7f,0.75f,0.77f,0.78f,0.79f,0.8f,0.82f,0.8f,0.82f,0.8f,0.82f,0.8f,0.9f,0.95f,1.8f,1.0f,0
	};
	/// <summary>
	/// Slider values for a failed strengthen, which fall back to 0 for the final ticks.
	/// </summary>
	public static float[] NoSuccess = new float[]
	{
		0.2f,0.4f,0.6f,0.7f,0.75f,0.77f,0.78f,0.79f,0.8f,0.82f,0.8f,0.82f,0.8f,0.82f,0.7f,0.2f,0.0f,0.0f,0.0f,0.0f
	};
	private StoneFuInfoVOListValue mRunesData;
	/// <summary>
	/// Screen position of the button the popup opened from, used by Close to shrink the popup back
	/// to it.
	/// </summary>
	private Vector3 mPosition;
	private UILabel mLblTitle;
	private UIItemItemRenderer mItemRenderer;
	private UIButton mButtonStringthen;
	private UILabel mLblButtonInfo;
	private UILabel mLblButtonCostNum;
	private UISprite mSprBtnIcon;
	private UILabel mLblMax;
	private UILabel mLblRunesName;
	private UILabel mLblRunesAttributeName;
	private UILabel mLblRunesAttributeNum;
	private UILabel mLblRunesAttributeAdd;
	private UISprite mSprArrow;
	private UILabel mLblUpLevelAttritubeNum;
	private UILabel mLblGoldNum;
	private UILabel mLblGoldUnit;
	private UIButton mBtnClose;
	private UILabel mLblStringthenPreviewTitle;
	private UIAnimation mEffect;
	private UISlider mSprEffect;
	public UIButton mBtnBgClose;
	public GeneralsModel mModel;
	private GlobalModel mGlobalModel;
	public StoneFuIntensifyInfoValue mStrengInfo;
	private UIListContent mListContent;
	private ListCollection mList;
	/// <summary>
	/// True only after a successful strengthen, so that CommitData marks changed secondary
	/// attributes only in the redraw that follows a success.
	/// </summary>
	private bool mIsAfterStrengthen = false;
	/// <summary>
	/// Secondary attributes from the previous CommitData, compared against the current ones to
	/// detect a new or increased attribute.
	/// </summary>
	StoneFuAttributeInfoListValue[] mOldAttribute;
	/// <summary>
	/// Tick counter for UpdateEffect; it is set to -1 so that the first increment gives index 0.
	/// </summary>
	private int mEffectTime = 0;
	private GameObject mLabelPrefab;
	private UIPanel mTextPanel;

	/// <summary>
	/// 显示详细面板 
	/// </summary>
	/// <param name="position">从那个按钮的位置弹出</param>
	/// <param name="parent">如果parent不为空，则在第parent下显示</param>
	///	
	public static void Show(StoneFuInfoVOListValue RunesData, Vector3 position, Transform parent = null)
	{
		// The popup starts at a tenth of its size at the source position and tweens for 0.2 s; the
		// background close button, hidden in Start, is enabled only when the position tween
		// finishes.
		GameObject detailInfo = AssetManager.LoadAtModule("GeneralsRunesStringthenPopup", "Generals");
		GameObject go = GameObject.Instantiate(detailInfo) as GameObject;
		PopupManager.AddPopup(go, true, false, parent);
		GeneralsRunesStringthenPopup popup = go.GetComponent<GeneralsRunesStringthenPopup>();
		popup.mPosition = position;
		popup.mRunesData = RunesData;
		popup.InvalidNow();
		go.transform.localScale = new Vector3(0.1f, 0.1f);
		go.transform.position = position;
		TweenPosition tp = TweenPosition.Begin(go, 0.2f, Vector3.one);
		TweenScale.Begin(go, 0.2f, Vector3.one);
		EventDelegate.Add(tp.onFinished, delegate()
		{
			popup.mBtnBgClose.gameObject.SetActive(true);
		});
	}

	protected override void Start()
	{
		mModel = ModelManager.GetModel<GeneralsModel>();
		// Both observers are removed in Close's tween callback, just before the popup is removed.
		mModel.AddObserver("Strengthen_runes_success", new NotificationObserver(StrengthenSuccess));
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateResource", new NotificationObserver(OnUpdateUser));
		mLblTitle = UnityHelper.GetLabel(transform, "LabelTitle");
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_runes_stringthen_popup_title");
		mItemRenderer = UnityHelper.GetObject(transform, "Left/ItemItemRender").GetComponent<UIItemItemRenderer>();
		mButtonStringthen = UnityHelper.GetButton(transform, "Left/Button");
		EventDelegate.Add(mButtonStringthen.onClick, Stringthen);
		mLblButtonInfo = UnityHelper.GetLabel(mButtonStringthen.transform, "Label");
		mLblButtonCostNum = UnityHelper.GetLabel(mButtonStringthen.transform, "LabelGoldNrm");
		mSprBtnIcon = UnityHelper.GetSprite(mButtonStringthen.transform, "Sprite");
		mLblMax = UnityHelper.GetLabel(mButtonStringthen.transform, "LabelMax");
		mLblMax.text = XmlModel.GetLanguage("smithy_max");
		mLblRunesName = UnityHelper.GetLabel(transform, "Left/LabelRunesName");
		mLblStringthenPreviewTitle = UnityHelper.GetLabel(transform, "Info/LabelTitle"); ;
		mLblStringthenPreviewTitle.text = XmlModel.GetLanguage("generalsHeroPopu_runes_stringthen_preview_title");
		mLblRunesAttributeName = UnityHelper.GetLabel(transform, "Info/LabelRunesAttributeName");
		mLblRunesAttributeNum = UnityHelper.GetLabel(transform, "Info/LabelRunesAttributeNum");
		mLblRunesAttributeAdd = UnityHelper.GetLabel(transform, "Info/LabelRunesAttributeAdd");
		mLblUpLevelAttritubeNum = UnityHelper.GetLabel(transform, "Info/LabelAttributeUpLevelNum");
		mSprArrow = UnityHelper.GetSprite(transform, "Info/Sprite");
		mLblGoldNum = UnityHelper.GetLabel(transform, "GoldNumBox/Label");
		mLblGoldUnit = UnityHelper.GetLabel(transform, "GoldNumBox/LabelUnit");
		mBtnClose = UnityHelper.GetButton(transform, "btnClose");
		EventDelegate.Add(mBtnClose.onClick, Close);
		mBtnBgClose = UnityHelper.GetButton(transform, "BgClose");
		EventDelegate.Add(mBtnBgClose.onClick, Close);
		mBtnBgClose.gameObject.SetActive(false);
		mEffect = UnityHelper.GetObject(transform, "Left/Sprite").GetComponent<UIAnimation>();
		mEffect.gameObject.SetActive(false);
		mSprEffect = UnityHelper.GetObject(transform, "Left/Slider").GetComponent<UISlider>();
		mSprEffect.gameObject.SetActive(false);
		mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
		mTextPanel = UnityHelper.GetObject(transform, "Panel").GetComponent<UIPanel>();
		mListContent = UnityHelper.Get<UIListContent>(transform, "Info/Attribute/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsRunesAttributeStringthenItemRender", "Generals");

		base.Start();
	}

	protected override void CommitData()
	{
		// Silver above 1000 is shown in thousands with a "k" unit; for example, 25300 shows as
		// "25" with "k", while exactly 1000 shows as "1000" without the unit.
		int versionNumber = ModelManager.GetModel<GlobalModel>().User.silver;
		if (versionNumber > 1000)
		{
			mLblGoldNum.text = (ModelManager.GetModel<GlobalModel>().User.silver / 1000).ToString();

		}
		else
		{
			mLblGoldNum.text = (ModelManager.GetModel<GlobalModel>().User.silver).ToString();
		}

		mLblGoldUnit.text = "k";
		mLblGoldUnit.gameObject.SetActive(versionNumber > 1000);

		XmlRunesEquip rs = XmlModel.Get("XmlRunesEquip", mRunesData.itemid) as XmlRunesEquip;

		mLblRunesName.text = ColorConfig.QulityStr[rs.quality_id] + rs.item_name + "+";
		mLblRunesName.text += mRunesData.level + "[-]";

		mLblButtonInfo.text = XmlModel.GetLanguage("generalsHeroPopu_runes_strengthen");

		mItemRenderer.Data = mRunesData;

		// Attribute values are divided by 10 with integer division and shown as percents; for
		// example, attribute_val 125 shows as "+ 12%".
		XmlRunesAttribute runesAttribute = XmlModel.Get("XmlRunesAttribute", mRunesData.att.main.attribute_type) as XmlRunesAttribute;
		mLblRunesAttributeName.text = "[f6e27d]" + XmlModel.GetLanguage(runesAttribute.name) + "[-]\n";
		mLblRunesAttributeNum.text = "[f6e27d]+ " + (mRunesData.att.main.attribute_val / 10) + "%[-]\n";

		// Below level 15 the button shows the cost and a next-level preview; from level 15 the
		// popup shows the max label and disables the button.
		if (mRunesData.level < 15)
		{
			mLblButtonCostNum.text = GetStrengthenCost(mRunesData).ToString();
			mLblMax.gameObject.SetActive(false);
			mSprArrow.gameObject.SetActive(true);

			XmlRunesAttributePreview runesAttributePreview =
				XmlModel.Get("XmlRunesAttributePreview", mRunesData.att.main.attribute_type) as XmlRunesAttributePreview;

			// lvup holds one '|'-separated entry per star, and each entry has '_'-separated
			// increments. At level 14 the second increment is used, otherwise the first. For
			// example, with attribute_val 125 and a first increment of "30", the preview is 12 + 3
			// = "+ 15%".
			string[] lvup = runesAttributePreview.lvup.Split('|');

			string[] lvupStr = lvup[mRunesData.star - 1].Split('_');

			mLblUpLevelAttritubeNum.text = "[f6e27d]+ " + ((mRunesData.level >= 14) ?
				mRunesData.att.main.attribute_val / 10 + int.Parse(lvupStr[1]) / 10 : mRunesData.att.main.attribute_val / 10 + int.Parse(lvupStr[0]) / 10) + "%[-]";
		}
		else
		{
			mSprArrow.gameObject.SetActive(false);
			mLblUpLevelAttritubeNum.gameObject.SetActive(false);
			mSprEffect.gameObject.SetActive(false);
			mButtonStringthen.isEnabled = false;
			mSprBtnIcon.gameObject.SetActive(false);
			mLblButtonInfo.gameObject.SetActive(false);
			mLblMax.gameObject.SetActive(true);
			mLblButtonCostNum.gameObject.SetActive(false);
		}


		// Each row is flagged as changed if it is a newly appended slot (i equals the old array
		// length) or its value rose. On the first draw, mOldAttribute is set to the current array,
		// so nothing is flagged.
		if (mRunesData.att.two != null)
		{
			if (mOldAttribute == null)
			{
				mOldAttribute = mRunesData.att.two;
			}
			for (int j = 0; j < 4; j++)
			{
				if (mRunesData.att.two.Length > j)
				{
					if (mList == null)
					{
						mList = new ListCollection();
					}
					mList.Clear();
					for (int i = 0; i < mRunesData.att.two.Length; i++)
					{
						bool isChange = false;
						GeneralsRunesAttributeStringthenItemValue value = new GeneralsRunesAttributeStringthenItemValue();
						value.attribute = mRunesData.att.two[i];

						if (mOldAttribute == null)
						{
							isChange = true;
						}
						else
						{
							if (mRunesData.att.two.Length > mOldAttribute.Length && i == mOldAttribute.Length)
							{
								isChange = true;
							}
							else if (mRunesData.att.two[i].attribute_val > (mOldAttribute[i].attribute_val))
							{
								isChange = true;
							}
						}

						// The changed flag is kept only when the rune is now at level 3, 6, 9 or
						// 12 and this redraw follows a successful strengthen.
						value.isChange = (mRunesData.level == 3 ||
							mRunesData.level == 6 ||
							mRunesData.level == 9 ||
							mRunesData.level == 12) && mIsAfterStrengthen ? isChange : false;

						mList.Add(value);
					}
					mListContent.DataProvider = mList;
				}

			}
			// The snapshot is taken after building the rows, so the next redraw compares against
			// this one.
			mOldAttribute = mRunesData.att.two;
		}


		// When the next level is 3, 6, 9 or 12, a hint is placed below the existing secondary rows
		// at y = 30 - count × 25; for example, 2 attributes place it at y = -20. The hint is
		// hidden once 4 attributes exist.
		if ((mRunesData.level + 1 == 3) ||
			(mRunesData.level + 1 == 6) ||
			(mRunesData.level + 1 == 9) ||
			(mRunesData.level + 1 == 12))
		{
			mLblRunesAttributeAdd.gameObject.SetActive(true);
			mLblRunesAttributeAdd.text = XmlModel.GetLanguage("generalsHeroPopu_runes_add_attribute");
			mLblRunesAttributeAdd.transform.localPosition = new Vector3(mLblRunesAttributeName.transform.localPosition.x, 30 - ((mRunesData.att.two != null ? mRunesData.att.two.Length : 0) * 25));
			if (mRunesData.att.two != null && mRunesData.att.two.Length == 4)
			{
				mLblRunesAttributeAdd.gameObject.SetActive(false);
			}
		}
		else
		{
			mLblRunesAttributeAdd.gameObject.SetActive(false);
		}

	}

	private void Stringthen()
	{
		if (mEffect.isPlay)
		{
			return;
		}
		// The second argument is whether heroid is 0.
		mModel.StrengthenRunes(mRunesData.id, mRunesData.heroid == 0);
	}

	public void StrengthenSuccess(object data)
	{
		mStrengInfo = data as StoneFuIntensifyInfoValue;

		// The timer calls UpdateEffect every 0.1 s, 20 times, so the result appears after about 2
		// seconds, on tick index 19.
		mEffect.gameObject.SetActive(true);
		mEffect.isPlay = true;
		mEffect.loop = true;

		mSprEffect.gameObject.SetActive(true);
		mEffectTime = -1;
		UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 0.1f, 20);

		// The silver display tweens to the current value, using the same thousands rule as
		// CommitData.
		int versionNumber = ModelManager.GetModel<GlobalModel>().User.silver;
		if (versionNumber > 1000)
		{
			UITweenNumber.Begin(mLblGoldNum, (versionNumber / 1000), 1, "", true, null);

		}
		else
		{
			UITweenNumber.Begin(mLblGoldNum, versionNumber, 1, "", true, null);
		}

		mLblGoldUnit.gameObject.SetActive(versionNumber > 1000);
	}

	public void UpdateEffect()
	{
		mEffectTime++;
		// On tick 19 the result label and sound play, and the effect stops looping and hides
		// itself when finished. Success copies the server's list_vo into the rune's attributes and
		// calls InvalidNow so CommitData redraws with changes flagged.
		if (mStrengInfo.intensifySuc == 1)
		{
			mSprEffect.value = Success[mEffectTime];
			if (mEffectTime == 19)
			{
				ShowLabel(XmlModel.GetLanguage("generalsHeroPopu_strengthen_success"), new Color(0f, 255f, 0f));
				mEffectTime = -1;
				AudioManager.PlaySound("rune_suc");
				gameObject.GetComponent<GeneralsRunesStringthenPopup>().mRunesData.att = mStrengInfo.list_vo;
				mEffect.loop = false;
				mEffect.onFinished = delegate()
				{
					mEffect.gameObject.SetActive(false);
				};
				mIsAfterStrengthen = true;
				InvalidNow();

			}
		}
		else
		{
			mSprEffect.value = NoSuccess[mEffectTime];
			if (mEffectTime == 19)
			{
				ShowLabel(XmlModel.GetLanguage("generalsHeroPopu_strengthen_failure"), new Color(255f, 0f, 0f));
				mEffectTime = -1;
				AudioManager.PlaySound("rune_lose");
				mEffect.loop = false;
				mEffect.onFinished = delegate()
				{
					mEffect.gameObject.SetActive(false);
				};
				mIsAfterStrengthen = false;
				// Failure clears every row's changed flag and refreshes each row in place.
				if (mListContent.DataProvider != null)
				{
					foreach (GeneralsRunesAttributeStringthenItemValue item in mListContent.DataProvider)
					{
						item.isChange = false;
						mListContent.DataProvider.UpdateItem(item);
					}
				}

			}
		}

	}

	public void Close()
	{
		if (mEffect.isPlay)
		{
			return;
		}
		mBtnBgClose.gameObject.SetActive(false);
		// Plays the opening animation in reverse: the popup moves back to mPosition and shrinks to
		// a tenth over 0.2 s, then unregisters observers and removes itself.
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, mPosition, true);
		TweenScale.Begin(gameObject, 0.2f, new Vector3(0.1f, 0.1f));
		EventDelegate.Add(tp.onFinished, delegate()
		{
			mModel.RemoveObserver("Strengthen_runes_success", new NotificationObserver(StrengthenSuccess));

			if (mGlobalModel != null)
			{
				mGlobalModel.RemoveObserver("UpdateResource", new NotificationObserver(OnUpdateUser));
			}
			AudioManager.PlayCloseSound();
			PopupManager.RemovePopup(gameObject, true);
		});
	}

	/// <summary>
	/// 得到符文强化的消耗
	/// </summary>
	/// <returns></returns>
	public int GetStrengthenCost(StoneFuInfoVOListValue value)
	{
		string[] cost;
		if (value.star == 1)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s1_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		else if (value.star == 2)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s2_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		else if (value.star == 3)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s3_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		else if (value.star == 4)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s4_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		else if (value.star == 5)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s5_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		else if (value.star == 6)
		{
			cost = (XmlModel.Get("XmlRunesStrengthenSell", value.level) as XmlRunesStrengthenSell).s6_upgrade.Split('_');
			return int.Parse(cost[1]);
		}
		return 0;
	}

	private void OnUpdateUser(object data)
	{
		// Same silver formatting as in CommitData, rerun whenever GlobalModel posts
		// "UpdateResource".
		int versionNumber = ModelManager.GetModel<GlobalModel>().User.silver;
		if (versionNumber > 1000)
		{
			mLblGoldNum.text = (ModelManager.GetModel<GlobalModel>().User.silver / 1000).ToString();

		}
		else
		{
			mLblGoldNum.text = (ModelManager.GetModel<GlobalModel>().User.silver).ToString();
		}

		mLblGoldUnit.text = "k";
		mLblGoldUnit.gameObject.SetActive(versionNumber > 1000);
	}

	protected void ShowLabel(string text, Color color)
	{
		// Floats a colored result text from the centre of mTextPanel, built from the battle label
		// prefab loaded in Start.
		GameObject labelDmg = GameObject.Instantiate(mLabelPrefab) as GameObject;
		labelDmg.transform.parent = mTextPanel.transform;
		labelDmg.transform.localScale = Vector3.one;
		labelDmg.transform.localPosition = Vector3.zero;
		UIBattleLabel label = labelDmg.GetComponent<UIBattleLabel>();
		label.label.color = color;
		label.label.text = text;
		label.StartTween(1.0f, 1.0f);
	}

}
