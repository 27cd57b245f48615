/*
 * Shows the server's active events as tabs, each paired with a view prefab chosen by event id.
 * Start wires the close button and tab list, indexes every XmlActiveConfig row by activity_id,
 * then passes the ActivityModel's stored list to GetAllActivity. That method loads a view for each
 * active event. AddActView turns each event into an ActTabData with formatted text, stores the
 * prefab under the next tab index and appends the tab. Show creates the popup once at zero scale,
 * and GetAllActivity restores full scale after the tabs exist and one is opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class LoginActivityShowPopup : Window
{
	private static LoginActivityShowPopup mInstance;
	private ActivityModel mModel;
	/// <summary>
	/// Config rows keyed by activity_id, where AddActView looks up titles and text. Dictionary.Add
	/// in Start throws if two rows share an id.
	/// </summary>
	private Dictionary<int, XmlActiveConfig> mDicAtyCon;
	private List<XmlActiveConfig> mAtyCon;
	protected override void Start()
	{
		// The tab collection and both view dictionaries are created here, before any AddActView
		// call writes to them.
		base.mTabCollection = new ListCollection();
		base.mViewPrefabs = new Dictionary<int, GameObject>();
		base.mViewGos = new Dictionary<int, GameObject>();
		UIButton button = UnityHelper.GetButton(base.transform, "Top/Close");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClose));
		base.mTabList = UnityHelper.GetObject(base.transform, "ScrollView/ListContent").GetComponent<UIListContent>();
		base.mTabList.ItemRenderer = AssetManager.LoadAtModule("LoginActivityShowItemRender", "Activity");
		base.mTabList.eventHandler = new TypeEventHandler(this.OnSelectTab);
		List<XmlActiveConfig> all = XmlModel.GetAll<XmlActiveConfig>();
		this.mDicAtyCon = new Dictionary<int, XmlActiveConfig>();
		foreach (XmlActiveConfig current in all)
		{
			this.mDicAtyCon.Add(current.activity_id, current);
		}
		all = XmlModel.GetAll<XmlActiveConfig>();
		this.mModel = ModelManager.GetModel<ActivityModel>();
		// The list already held by the model is used directly, so the popup shows whatever the
		// model last received.
		this.GetAllActivity(this.mModel.mResultAllActivityListValue.listValue);
	}
	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GetAll", new NotificationObserver(this.GetAllActivity));
		}
		base.OnDestroy();
	}
	/// <summary>
	/// Public entry point that discards the tab data AddActView returns.
	/// </summary>
	public void AddActivityView(AllActivityListValue act, GameObject go)
	{
		this.AddActView(act, go);
	}
	/// <summary>
	/// Returns null and adds nothing when the event id has no config row; otherwise builds,
	/// registers and returns the tab data.
	/// </summary>
	protected ActTabData AddActView(AllActivityListValue act, GameObject go)
	{
		ActTabData actTabData = new ActTabData();
		if (!this.mDicAtyCon.ContainsKey(act.id))
		{
			Logger.Log("不包含活动ID");
			return null;
		}
		string desc = string.Empty;
		// An empty active_desc uses the config text unchanged.
		if (act.active_desc.Equals(string.Empty))
		{
			desc = this.mDicAtyCon[act.id].desc;
		}
		else
		{
			// Each '|' segment of the config text is formatted with the active_desc segment at the
			// same position, and the results are joined with no separator. For example, config
			// 'Pay {0}|get {0}' with '60|10' gives 'Pay 60get 10'. active_desc needs at least as
			// many segments as the config text, or args[i] is out of range.
			string[] args = act.active_desc.Split(new char[]
			{
				'|'
			});
			string[] formats = this.mDicAtyCon[act.id].desc.Split(new char[]
			{
				'|'
			});
			for (int i = 0; i < formats.Length; i++)
			{
				formats[i] = string.Format(formats[i], args[i]);
				desc += formats[i];
			}
		}
		actTabData.desc = desc;
		// The tab index is the number of prefabs added so far, so indices run 0, 1, 2 in add order
		// and a skipped id uses none. The prefab is stored under the same index below.
		actTabData.index = base.mViewPrefabs.Count;
		actTabData.isSelect = false;
		actTabData.isDestroy = false;
		actTabData.id = act.id;
		actTabData.title = this.mDicAtyCon[act.id].name;
		// Only active == 1 sets the flag, while GetAllActivity adds a tab for every nonzero
		// active.
		actTabData.isFlag = (act.active == 1);
		actTabData.stime = act.stime;
		actTabData.etime = act.etime;
		actTabData.window = this;
		actTabData.scale = new Vector3(0.9f, 0.9f, 1f);
		actTabData.position = new Vector3(0f, 20f, 0f);
		base.mViewPrefabs.Add(actTabData.index, go);
		base.mTabCollection.Add(actTabData);
		return actTabData;
	}
	private void GetAllActivity(object data)
	{
		// data must be an AllActivityListValue array; the as cast yields null for anything else.
		AllActivityListValue[] activities = data as AllActivityListValue[];
		for (int i = 0; i < activities.Length; i++)
		{
			AllActivityListValue allActivityListValue = activities[i];
			// Events with active 0 get no tab.
			if (allActivityListValue.active != 0)
			{
				// The config row is read only by the fallback branches below, and is looked up
				// through XmlModel rather than mDicAtyCon.
				XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(allActivityListValue.id);
				// Fixed ids pick dedicated views; ids 28, 30 and 31 share the ranking view.
				if (allActivityListValue.id == 1)
				{
					this.AddActivityView(allActivityListValue, this.LoadView("ActivityDaySignView"));
				}
				else
				{
					if (allActivityListValue.id == 2)
					{
						this.AddActivityView(allActivityListValue, this.LoadView("ActivityCumulativePayView"));
					}
					else
					{
						if (allActivityListValue.id == 3)
						{
							this.AddActivityView(allActivityListValue, this.LoadView("ActivityCumulativeBuyView"));
						}
						else
						{
							if (allActivityListValue.id == 4)
							{
								this.AddActivityView(allActivityListValue, this.LoadView("ActivityMonthCardView"));
							}
							else
							{
								if (allActivityListValue.id == 5)
								{
									this.AddActivityView(allActivityListValue, this.LoadView("ActivityFirstView"));
								}
								else
								{
									if (allActivityListValue.id == 6)
									{
										this.AddActivityView(allActivityListValue, this.LoadView("ActivityWishingWellView"));
									}
									else
									{
										if (allActivityListValue.id == 7)
										{
											this.AddActivityView(allActivityListValue, this.LoadView("ActivitySlotMachineView"));
										}
										else
										{
											if (allActivityListValue.id == 8)
											{
												this.AddActivityView(allActivityListValue, this.LoadView("ActivityPaysView"));
											}
											else
											{
												if (allActivityListValue.id == 9)
												{
													this.AddActivityView(allActivityListValue, this.LoadView("ActivityContinuePayView"));
												}
												else
												{
													if (allActivityListValue.id == 10)
													{
														this.AddActivityView(allActivityListValue, this.LoadView("ActivityDayFirstView"));
													}
													else
													{
														if (allActivityListValue.id == 11)
														{
															this.AddActivityView(allActivityListValue, this.LoadView("ActivityBoundSaleView"));
														}
														else
														{
															if (allActivityListValue.id == 12)
															{
																this.AddActivityView(allActivityListValue, this.LoadView("ActivityLvPackageView"));
															}
															else
															{
																if (allActivityListValue.id == 13)
																{
																	this.AddActivityView(allActivityListValue, this.LoadView("ActivitySpecialExchangeView"));
																}
																else
																{
																	if (allActivityListValue.id == 28)
																	{
																		this.AddActivityView(allActivityListValue, this.LoadView("ActivityRankingView"));
																	}
																	else
																	{
																		if (allActivityListValue.id == 30)
																		{
																			this.AddActivityView(allActivityListValue, this.LoadView("ActivityRankingView"));
																		}
																		else
																		{
																			if (allActivityListValue.id == 31)
																			{
																				this.AddActivityView(allActivityListValue, this.LoadView("ActivityRankingView"));
																			}
																			else
																			{
																				if (allActivityListValue.id == 32)
																				{
																					this.AddActivityView(allActivityListValue, this.LoadView("ActivitySevenView"));
																				}
																				else
																				{
																					if (allActivityListValue.id == 33)
																					{
																						this.AddActivityView(allActivityListValue, this.LoadView("ActivityEatChickenView"));
																					}
																					else
																					{
																						if (allActivityListValue.id == 34)
																						{
																							this.AddActivityView(allActivityListValue, this.LoadView("ActivityFamilyRankingView"));
																						}
																						else
																						{
																							if (allActivityListValue.id == 36)
																							{
																								this.AddActivityView(allActivityListValue, this.LoadView("ActivityUpGeneralView"));
																							}
																							else
																							{
																								if (allActivityListValue.id == 47)
																								{
																									this.AddActivityView(allActivityListValue, this.LoadView("ActivityPerDayPayView"));
																								}
																								else
																								{
																									// Other ids fall back on their config row.
																									// active_type 5 uses the hero-package prefab from
																									// the Shop module, any other positive type uses the
																									// package view, and a missing row or a type of 0 or
																									// below uses the plain description view.
																									if (xmlActiveConfig != null && xmlActiveConfig.active_type == 5)
																									{
																										this.AddActivityView(allActivityListValue, AssetManager.LoadAtModule<GameObject>("ShopPackageViewHeroPackageMod01", "Shop"));
																									}
																									else
																									{
																										if (xmlActiveConfig != null && xmlActiveConfig.active_type > 0)
																										{
																											this.AddActivityView(allActivityListValue, this.LoadView("ActivityPackageView"));
																										}
																										else
																										{
																											this.AddActivityView(allActivityListValue, this.LoadView("ActivityDescView"));
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		base.gameObject.SetActive(true);
		// OpenType names an event id to open first. Example: active ids 5 and 2 with an inactive 9
		// between them, and OpenType 2. Id 5 raises the index to 1, id 9 is skipped, and id 2
		// matches, so tab 1 opens.
		if (this.mModel.OpenType > 0)
		{
			int index = 0;
			for (int j = 0; j < activities.Length; j++)
			{
				AllActivityListValue allActivityListValue = activities[j];
				if (allActivityListValue.id == this.mModel.OpenType)
				{
					this.RefreshView(index);
					// Clearing OpenType stops the later check from also opening tab 0.
					this.mModel.OpenType = 0;
				}
				// Only events with a config row count toward the tab index, matching how
				// AddActView skips unknown ids. Inactive events are not counted either, since
				// they got no tab.
				if (allActivityListValue.active != 0 && this.mDicAtyCon.ContainsKey(allActivityListValue.id))
				{
					index++;
				}
			}
			// No event matched the requested one, so the first tab opens.
			if (this.mModel.OpenType > 0)
			{
				this.RefreshView(0);
			}
		}
		else
		{
			this.RefreshView(0);
		}
		// Full scale is restored only here, since Show creates the popup at zero scale.
		base.gameObject.transform.localScale = Vector3.one;
	}
	public static void Show()
	{
		// One instance is created and kept; later calls reuse it.
		if (LoginActivityShowPopup.mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("LoginActivityShowPopup", "Activity");
			GameObject go = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
			go.name = "Activity";
			// Zero scale keeps the popup hidden until GetAllActivity finishes.
			go.transform.localScale = Vector3.zero;
			LoginActivityShowPopup.mInstance = go.GetComponent<LoginActivityShowPopup>();
		}
		LoginActivityShowPopup.mInstance.InvalidNow();
	}
	protected override void CommitData()
	{
	}
}
