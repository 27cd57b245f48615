/*
 * Shows one row of a building's level table, either a header row or one level's data. The data's
 * build string picks both a child object and a case in CommitData. Start turns on the child with
 * that name and caches its Background sprite and every label under its Desc object. CommitData
 * then writes into those labels by index, so the number and order of labels in each child must
 * match the indices used for that building. Header rows use language keys. Level rows cast xmlData
 * to the config type that matches the building and show its values.
 */
using System;
using UnityEngine;

/// <summary>
/// 城内建筑描述列表项
/// </summary>
public class UIBuildDescItemRenderer : UIItemRenderer
{
	/// <summary>
	/// 建筑类型
	/// </summary>
	private GameObject mGoType;
	
	/// <summary>
	/// 背景
	/// </summary>
	private UISprite mSprBackground;
	
	/// <summary>
	/// 描述
	/// </summary>
	private GameObject mGoDesc;
	
	/// <summary>
	/// 所有描述
	/// </summary>
	private UILabel[] mLabels;

	/// <summary>
	/// 开始
	/// </summary>
	protected override void Start()
	{
		// The cache is built only here. If mData is not a BuildDetailValue when Start runs,
		// mGoType, mSprBackground and mLabels stay unset.
		BuildDetailValue data = mData as BuildDetailValue;
		if (data != null)
		{
			// The build string is used as a child name, so "Camp" turns on the child called
			// "Camp". Other children stay as the prefab left them.
			mGoType = UnityHelper.GetObject(transform, data.build);
			mGoType.SetActive(true);
			
			mSprBackground = UnityHelper.GetSprite(mGoType, "Background");
			mGoDesc = UnityHelper.GetObject(mGoType, "Desc");
			// GetComponentsInChildren returns labels in hierarchy order. The indices below depend
			// on that order: Camp, Meeting and Smithy use 2 labels; Storage, Training and Wall use
			// 3; Town, House and WarHall use 4.
			mLabels = mGoDesc.GetComponentsInChildren<UILabel>();
		}
		
		base.Start();
	}
	
	/// <summary>
	/// 刷新数据
	/// </summary>
	protected override void CommitData()
	{
		BuildDetailValue data = mData as BuildDetailValue;
		if (data != null)
		{
			// A build string with no matching case goes to default and leaves the row unchanged.
			switch (data.build)
            {
                //兵营
                case "Camp":
					if (!data.isTitle)
					{
						XmlBarracks camp = data.xmlData as XmlBarracks;
                        // The current level gets the "rect" sprite and a gold tint. Other levels
                        // keep their sprite and alternate shades by parity: level 4 gets the
                        // lighter (0.89, 0.815, 0.6) and level 5 the darker (0.788, 0.717, 0.525).
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = camp.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = camp.level.ToString();
						// N0 groups thousands with no decimals, so 12500 shows as "12,500" (the
						// separator follows the current culture).
						mLabels[1].text = camp.training.ToString("N0");
					}
					else
					{
						// Header rows switch to the "title_orange" sprite and fill the column
						// titles from language keys. Unlike the other header rows, the Camp header
						// does not set alpha.
						mSprBackground.spriteName = "title_orange";

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_1");
					}
                    break;
                //城堡
                case "Town":	
                    if (!data.isTitle)
					{
						XmlCastle castle = data.xmlData as XmlCastle;
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = castle.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = castle.level.ToString();
						// The Town values for openhero, openqueue and explain are strings from
						// config and are shown as they are.
						mLabels[1].text = castle.openhero;
						mLabels[2].text = castle.openqueue;
						mLabels[3].text = castle.explain;
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_2");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_3");
						mLabels[3].text = XmlModel.GetLanguage("city_build_desc_4");
					}
                    break;
                //仓库
                case "Storage":
					if (!data.isTitle)
					{
						XmlWarehouse wh = data.xmlData as XmlWarehouse;
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = wh.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = wh.level.ToString();
						// Two capacities share one cell, written as vault/granary, for example
						// "50,000/30,000".
						mLabels[1].text = wh.vault.ToString("N0") + "/" + wh.granary.ToString("N0");
						// protect is split on '|' and only the first two parts are used. From each
						// part, the number after '_' is taken, so "1_5000|2_3000" shows
						// "5,000/3,000". A part without '_' or a non-numeric value throws.
						mLabels[2].text = (int.Parse(wh.protect.Split('|')[0].Split('_')[1])).ToString("N0") + "/" + (int.Parse(wh.protect.Split('|')[1].Split('_')[1])).ToString("N0");
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_5");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_6");
					}
                    break;
                //住宅
                case "House":
					if (!data.isTitle)
					{
						XmlResidence residence = data.xmlData as XmlResidence;
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = residence.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = residence.level.ToString();
						// House rows show hourly gold output, the gold cap and the wounded value,
						// each with thousands grouping.
						mLabels[1].text = residence.gold_output_hour.ToString("N0");
						mLabels[2].text = residence.maxgold.ToString("N0");
						mLabels[3].text = residence.wounded.ToString("N0");
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_7");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_8");
						mLabels[3].text = XmlModel.GetLanguage("city_build_desc_16");
					}
                    break;
                //竞技场
                case "Training":
					if (!data.isTitle)
					{
						XmlArena arena = data.xmlData as XmlArena;
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = arena.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = arena.level.ToString();
						mLabels[1].text = arena.soldier.ToString("N0");
						// Arena columns read the soldier and Wounder fields of XmlArena, matching
						// the two Training header keys.
						mLabels[2].text = arena.Wounder.ToString("N0");
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_9");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_10");
					}
                    break;
                //集会所
                case "Meeting":	
                    if (!data.isTitle)
					{
						XmlMeeting meeting = data.xmlData as XmlMeeting;
                        if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = meeting.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = meeting.level.ToString();
						mLabels[1].text = meeting.explain;
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_12");
					}
                    break;
				//大堂
				case "WarHall":
					if (!data.isTitle)
					{
						XmlWarhall hall = data.xmlData as XmlWarhall;
						 if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = hall.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = hall.level.ToString();
						mLabels[1].text = hall.aggregation.ToString("N0");
						mLabels[2].text = hall.prison.ToString("N0");
						// buff_limit is divided by 10 to give a percent, so 125 shows as "12.5%".
						mLabels[3].text = string.Format("{0}%", hall.buff_limit / 10f);
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_17");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_18");
						mLabels[3].text = XmlModel.GetLanguage("city_build_desc_19");
					}
					break;
				//城墙
				case "Wall":
					if (!data.isTitle)
					{
						XmlWall wall = data.xmlData as XmlWall;
						 if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = wall.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = wall.level.ToString();
						// Wall rows show durability and the save_soldier value, both with N0
						// grouping.
						mLabels[1].text = wall.wall_durable.ToString("N0");
						mLabels[2].text = wall.save_soldier.ToString("N0");
					}
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_13");
						mLabels[2].text = XmlModel.GetLanguage("city_build_desc_14");
					}
					break;
                //装备加工厂
                case "Smithy":
					if (!data.isTitle)
					{
						XmlSmithy smithy = data.xmlData as XmlSmithy;
						 if (data.isNowLevel)
						{
                            mSprBackground.spriteName = "rect";
							mSprBackground.color = new Color(1f, 0.835f, 0.396f);
						}
						else
						    mSprBackground.color = smithy.level % 2 != 1 ? new Color(0.89f, 0.815f, 0.6f) : new Color(0.788f, 0.717f, 0.525f);
						
						mLabels[0].text = smithy.level.ToString();
						// strengthen_crit is also divided by 10, so 35 shows as "3.5%". It uses
						// plain float formatting with no grouping.
						mLabels[1].text = smithy.strengthen_crit / 10f + "%";
                    }
					else
					{
						mSprBackground.spriteName = "title_orange";
						mSprBackground.alpha = 1f;

						mLabels[0].text = XmlModel.GetLanguage("city_dengji");
						mLabels[1].text = XmlModel.GetLanguage("city_build_desc_15");
					}
                    break;
                default: break;
            }
		}
	}
}
