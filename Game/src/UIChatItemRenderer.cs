/*
 * Renders one chat row. Refresh takes a ChatValue and sets the avatar, level, channel tag, sender
 * name and message text, plus an optional join button and title icons. It then derives the row
 * height from the message label. The message comes either from showinfo, a '*'-separated record
 * whose first field picks a format, or from the plain msg. Refresh also stores mType and mArgs for
 * the join button. Clicks on links in the message open the map, a battle report or an item
 * description, while name and translate clicks are passed on through eventHandler.
 */
using UnityEngine;

public class UIChatItemRenderer : MonoBehaviour
{
	public UISprite background;
	public UISprite head;
	public UILabel lbChannel;
	public UILabel lbName;
	public UILabel lbLevel;
	public UILabel lbMsg;
	public UIButton translate;
	public UILabel translateLabel;
	public UIGrid mTitleGrid;
	public UISprite[] mTitle;
	public TypeEventHandler eventHandler;
	/// <summary>
	/// Color tags indexed by channelId and closed with "[-]" when used, so channelId must be
	/// between 0 and 6.
	/// </summary>
	private static string[] CL = new string[] { "[ffffff]", "[00ff00]", "[0088ff]", "[ff00ff]", "[ff0000]", "[ff0000]", "[666666]" };
	/// <summary>
	/// 高度
	/// </summary>
	/// <value>The height.</value>
	public int height { get { return mHeight; } }

	/// <summary>
	/// 数据
	/// </summary>
	protected ChatValue mData;
	/// <summary>
	/// 高度
	/// </summary>
	protected int mHeight;

	void Start()
	{
		// Title icons are wired once; Refresh later renames each icon to its title id, and
		// OnClickTitle uses that name.
		for (int i = 0; i < mTitle.Length; i++)
		{
			UIEventListener.Get(mTitle[i].gameObject).onClick = OnClickTitle;
		}
		if (translate != null)
		{
			EventDelegate.Add(translate.onClick, OnClickTranslate);
		}
	}
	/// <summary>
	/// 刷新
	/// </summary>
	public void Refresh(ChatValue data)
	{
		mData = data;
		UIEventListener.Get(lbMsg.gameObject).onClick = OnClickItem;
		// Rows alternate by index: odd rows get an almost invisible background. For example, index
		// 3 gives 0.01 and index 4 gives 1.
		background.alpha = (mData.index % 2) != 0 ? 0.01f : 1f;
		// Without player data, a fixed default head is shown and the level label is hidden.
		if (mData.data == null)
		{
			head.spriteName = "h11000046";
			lbLevel.gameObject.SetActive(false);
		}
		else
		{
			lbLevel.gameObject.SetActive(true);
			lbLevel.text = "Lv." + mData.data.level;
			head.spriteName = "h" + mData.data.avatarId;
		}
		if (lbChannel.gameObject.activeInHierarchy)
		{
			lbChannel.text = CL[mData.channelId] + ChatController.FM[mData.channelId] + "[-]";
		}
		// Channels 4 and 5 show no name. On channel 2, a non-positive playerId shows the localized
		// system name instead.
		if (mData.channelId == 4 || mData.channelId == 5)
		{
			lbName.text = string.Empty;
		}
		else if (mData.channelId == 2 && mData.playerId <= 0)
		{
			lbName.text = XmlModel.GetLanguage("city_system");
		}
		else
		{
			lbName.text = NGUIText.EscapeSymbols(mData.playerName);
		}
		// The renderer is refreshed with new data, so the join button is hidden first; only
		// showinfo types 4 and 5 below show it again.
		if (mJoinButton != null)
		{
			mJoinButton.gameObject.SetActive(false);
		}
		if (translate != null)
		{
			// Translate is offered only when both playerId and ischange are nonzero.
			translate.gameObject.SetActive(mData.playerId != 0 && mData.ischange != 0);
		}
		if (translateLabel != null)
		{
			translateLabel.text = XmlModel.GetLanguage("city_chat_translate" + mData.status);
		}
		if (mData.showinfo != null)
		{
			// showinfo is split on '*'. Type 2 with three fields is an equipment link: the whole
			// showinfo becomes the url, and OnClickItem later reads the item id from its third
			// field.
			string[] datas = mData.showinfo.Split('*');
			if (datas.Length == 3 && datas[0] == "2")
			{
				XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(datas[2]);
				lbMsg.text = ColorConfig.QulityStr[xmlEquip.quality_id] + "[url=" + mData.showinfo + "][" + xmlEquip.item_name + "][-][-]";
			}
			// Type 4 is a family invitation; datas[2] is kept as mArgs and parsed as the family id
			// when join is clicked.
			if (datas.Length == 4 && datas[0] == "4")
			{
				lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage("city_wellcomegh"), datas[1]) + "[-]";
				mType = datas[0];
				mArgs = datas[2];
				CreateJoinButton();
				if (translate != null)
				{
					translate.gameObject.SetActive(false);
				}
			}
			// This type 5 check starts its own if/else chain, separate from the type 2 and type 4
			// checks above. mArgs keeps the raw datas[2] for the treasure map join.
			if (datas[0] == "5")
			{
				XmlHoardReward xmlHoardReward = XmlModel.Get<XmlHoardReward>(datas[1]);
				lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage("treasuremap_join_tip"), xmlHoardReward.hoard_name) + "[-]";
				mType = datas[0];
				mArgs = datas[2];
				CreateJoinButton();
				if (translate != null)
				{
					translate.gameObject.SetActive(false);
				}
			}
			else if (datas[0] == "6")
			{
				lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage("city_no1_online"), datas[1]) + "[-]";
			}
			else if (datas[0] == "7")
			{
				lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage("city_no2_online"), datas[1]) + "[-]";
			}
			else if (datas[0] == "8")
			{
				// datas[2] must split on '_' into at least five parts. Parts 0 and 1 lead the
				// text, parts 2 and 3 are coordinates, and part 4 trails. For example,
				// "a_b_10_20_c" builds the link "[X:10 Y:20]" with url "bigmap*10*20".
				string[] mailbigmap = datas[2].Split('_');
				lbMsg.text = "[666666]" + mailbigmap[0] + mailbigmap[1] + " [009900][url=bigmap*" + mailbigmap[2] + "*" + mailbigmap[3] + "][X:" + mailbigmap[2] + " Y:" + mailbigmap[3] + "][/url][-] " + mailbigmap[4] + "[-]";
			}
			else if (datas[0] == "9")
			{
				// The link url carries the report id that OnClickItem parses when the link is
				// clicked.
				lbMsg.text = "[666666][url=report*" + datas[1] + "]" + datas[2].Replace("\\n", "\n") + "[/url]";
			}
			else if (datas[0] == "10")
			{
				// 超级矿被攻击消息格式
				if (datas[1] == "60_57")
				{
					// values[1] is the supermine id; values[2] and values[3] are coordinates
					// turned into a bigmap link.
					string[] values = datas[2].Split('#');
					XmlSupermine xml = XmlModel.Get<XmlSupermine>(values[1]);
					string args = "[url=bigmap*" + values[2] + "*" + values[3] + "][X:" + values[2] + " Y:" + values[3] + "][/url]";
					lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage(datas[1]), values[0], xml.name, args);
				}
				else if (datas[1].Equals("60_32"))
				{
					lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage(datas[1]), XmlModel.GetLanguage("bigmap_dajianzhu_" + datas[2].Split('#')[0]), datas[2].Split('#')[1]);
				}
				else if (datas[1].Equals("60_34"))
				{
					lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage(datas[1]), datas[2].Split('#')[0], XmlModel.GetLanguage("bigmap_dajianzhu_" + datas[2].Split('#')[1]));
				}
				else
				{
					// Any other key receives all '#' parts as the format argument array.
					lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage(datas[1]), datas[2].Split('#'));
				}
			}
		}
		else if (mData.ischange == 0)
		{
			string[] datas = mData.msg.Split('*');
			//S*1*XXXX 参与天下第一复活战剩余倒计时（通过发文字方法组装）
			if (datas.Length == 3 && datas[0] == "S" && datas[1] == "1")
			{
				lbMsg.text = "[666666]" + NGUIText.EscapeSymbols(datas[2]) + XmlModel.GetLanguage("family_tianxiaSelfInWar");
			}
			else if (datas.Length == 4 && datas[0] == "S" && datas[1] == "2")
			{
				lbMsg.text = "[666666]" + string.Format(XmlModel.GetLanguage("family_circleCallMemberToHelp"), NGUIText.EscapeSymbols(datas[2]), NGUIText.EscapeSymbols(datas[3]));
			}
			else
			{
				lbMsg.text = "[666666]" + NGUIText.EscapeSymbols(mData.msg) + "[-]";
			}
		}
		else
		{
			lbMsg.text = "[666666]" + NGUIText.EscapeSymbols(mData.msg) + "[-]";
		}
		lbMsg.MakePixelPerfect();
		lbMsg.GetComponent<UIAddSpriteAtLabel>().Refresh();
		// The row height is the label height plus 67, and the head is centered vertically. For
		// example, a label 40 high gives height 107 and a head y of -53.5 + 7.5 = -46.
		mHeight = lbMsg.height + 67;
		head.transform.localPosition = new Vector3(43, -mHeight / 2f + 7.5f);
		mTitleGrid.gameObject.SetActive(false);
		if (!string.IsNullOrEmpty(mData.tname))
		{
			mTitleGrid.gameObject.SetActive(true);
			// 有称号
			string[] tis = mData.tname.Split(',');
			for (int i = 0; i < mTitle.Length; i++)
			{
				mTitle[i].gameObject.SetActive(i < tis.Length);
				if (i < tis.Length)
				{
					XmlTitle title = XmlModel.Get<XmlTitle>(tis[i]);
					if (title == null)
					{
						mTitle[i].gameObject.SetActive(false);
						continue;
					}
					mTitle[i].spriteName = title.title_icon;
					// The icon is renamed to the title id so OnClickTitle can look the title up
					// from the clicked object.
					mTitle[i].name = title.title_id.ToString();
				}
			}
			mTitleGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// Created lazily on first need as a child of this row, then only shown or hidden on later
	/// refreshes.
	/// </summary>
	UIButton mJoinButton = null;
	void CreateJoinButton()
	{
		if (mJoinButton == null)
		{
			GameObject prefab = Resources.Load<GameObject>(AssetURI.GetControlPath("Button"));
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(820f, -45f);
			UnityHelper.GetLabel(go.transform, "Label").text = XmlModel.GetLanguage("city_join");
			mJoinButton = go.GetComponent<UIButton>();
			EventDelegate.Add(mJoinButton.onClick, OnClickJoin);
		}
		mJoinButton.gameObject.SetActive(true);
	}

	void OnClickTitle(GameObject go)
	{
		AudioManager.PlayButtonSound();
		// 点击称号
		if (go.name == "15000001")
		{
			LabelAlert.Show(XmlModel.GetLanguage("city_chat_title1"), null, 1.5f, 888);
			return;
		}
		XmlTitle xml = XmlModel.Get<XmlTitle>(go.name);
		if (xml != null)
		{
			LabelAlert.Show(string.Format(XmlModel.GetLanguage("city_chat_title2"), xml.name), null, 1.5f, 888);
		}
	}
	string mType = "";
	string mArgs = "";

	/// <summary>
	/// mType and mArgs come from the most recent Refresh that created or showed the join button.
	/// </summary>
	void OnClickJoin()
	{
		if (mType == "4")
		{
			ModelManager.GetModel<FamilyModel>().RequestJoinFamily(int.Parse(mArgs));
		}
		else if (mType == "5")
		{
			ModelManager.GetModel<TreasureMapModel>().JoinChatMap(mArgs);
		}
	}

	/// <summary>
	/// 点击到名字时
	/// </summary>
	public void OnClickName()
	{
		ChatValue data = mData;
		// Name clicks are ignored on channels 4 and 5 and on rows without player data.
		if (eventHandler != null && data.channelId != 4 && data.channelId != 5 && data.data != null)
		{
			eventHandler.Invoke("ClickName", data.data);
		}
	}


	/// <summary>
	/// 点击到信息时
	/// </summary>
	void OnClickItem(GameObject go)
	{
		// The result is null when the last touch did not hit a url in the label, and then nothing
		// happens.
		string url = lbMsg.GetUrlAtPosition(UICamera.lastWorldPosition);
		if (url != null)
		{
			string[] datas = url.Split('*');
			if (datas[0] == "bigmap")
			{
				BigMapModel viewModel = ModelManager.GetModel<BigMapModel>();
				viewModel.MoveToCell(int.Parse(datas[1]), int.Parse(datas[2]));
			}
			else if (datas[0] == "report")
			{
				int reprotId = int.Parse(datas[1]);
				MailModel model = ModelManager.GetModel<MailModel>();
				// 一键私信战报
				model.DoEmailShowBattleContent(reprotId);
				// The observer is added for one call, and the handler also removes itself.
				model.AddOnceObserver("EMAIL_SHOW_BATTLE_CONTENT_SUCCEED", EmailShowBattleContentSucceed);
			}
			else if (datas.Length == 3)
			{
				ItemDescPopup.Show(int.Parse(datas[2]), null, 1);
			}
		}
	}

	/// <summary>
	/// 点击翻译
	/// </summary>
	void OnClickTranslate()
	{
		if (eventHandler != null)
		{
			eventHandler.Invoke("ClickTranslate", mData);
		}
	}

	void EmailShowBattleContentSucceed(object data)
	{
		MailModel model = ModelManager.GetModel<MailModel>();
		model.RemoveObserver("EMAIL_SHOW_BATTLE_CONTENT_SUCCEED", EmailShowBattleContentSucceed);
		ResultEmailShowContentValue vo = data as ResultEmailShowContentValue;
		EmailData emailData = new EmailData();
		emailData.emailValue = vo.listvo;

		// Only the last argument differs: tid 36010031 passes true, and every other tid passes
		// false.
		if (emailData.emailValue.tid != 36010031)
		{
			// 显示查看
			MailBigMapDetailPopup.Show(emailData, null, null, true, false);
		}
		else
		{
			MailBigMapDetailPopup.Show(emailData, null, null, true, true);
		}
	}

	/// <summary>
	/// 数据
	/// </summary>
	/// <value>The data.</value>
	public ChatValue Data
	{
		get { return mData; }
	}

}
