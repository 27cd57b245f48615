/*
 * Plays the reward fly-in effect: each reward entry spawns one or more pooled icons that move from
 * a start position to the matching resource counter on the HUD, and the popup destroys itself once
 * all icons complete. Show keeps one shared instance while it exists and creates it on demand,
 * reading the HUD target positions and the icon prefab. ListPos is always set before Data, because
 * Data starts coroutines that read the start positions. Data routes each entry to
 * RepeatCreateAnimItemRender, which decides the icon count and delays. CreateAnimItemRender then
 * spawns each icon, and AnimEventHandler recycles it and counts completions through the shared
 * Count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RewardAnimationPopup : MonoBehaviour
{
	private static RewardAnimationPopup mInstance;

	/// <summary>
	/// Multiplies each icon's delay in its wait, so an icon with delay 2.2 waits 1.1 seconds.
	/// </summary>
	private float Speed = 0.5f;//粒子移动速度

	/// <summary>
	/// Delay added for each extra icon when one large reward is split into several.
	/// </summary>
	private float MultiSpeed = 0.1f;//大奖励拆分间隔

	private Vector3 DefaultSpeed = new Vector3(1.5f, 0.75f);//粒子移动参数

	/// <summary>
	/// Icons started but not yet completed; when it returns to zero the popup destroys itself.
	/// </summary>
	private int Count;//粒子计数

	private GameObject mPreItem;//传入的预设体

	private List<Vector3> mListPos;//出发点集合

	private Queue<GameObject> mObjectPools;

	/// <summary>
	/// Next index into mListPos; each icon claims one index when start positions are set.
	/// </summary>
	private int PosCount;
	/// <summary>
	/// 传入出发点
	/// </summary>
	/// <value>The position.</value>
	private List<Vector3> ListPos
	{
		// A null value means icons start at the world origin. Otherwise the positions are appended
		// to the existing list rather than replacing it.
		set
		{
			if (value == null)
			{
				isSetOriginPos = false;
				return;
			}
			isSetOriginPos = true;
			foreach (var item in value)
			{
				mListPos.Add(item);
			}
		}
	}

	private bool isSetOriginPos = false;//是否自己设置出发点了

	/// <summary>
	/// Static and rebuilt by each new instance. Key is the world position of the HUD counter; Value
	/// tells whether large amounts split into several icons.
	/// </summary>
	private static Dictionary<EResourceType, KeyValuePair<Vector3, bool>> mDicPos;//结束点数据集

	/// <summary>
	/// Must run before Data, since RepeatCreateAnimItemRender reads mDicPos and
	/// CreateAnimItemRender uses the pool.
	/// </summary>
	private void InitPositionData()
	{
		mListPos = new List<Vector3>();

		// Paths are resolved under ModuleManager.UIPanel; true marks the splitting types (coin,
		// grain, wood, iron, mithril).
		Dictionary<EResourceType, KeyValuePair<String, bool>> DictionaryPath = new Dictionary<EResourceType, KeyValuePair<string, bool>>(){
			{EResourceType.GEM,new KeyValuePair<string, bool>("AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Sprite",false)},
			{EResourceType.COIN,new KeyValuePair<string, bool>("AnchorTopRight/InfoGrid/Gold/Sprite",true)},
			{EResourceType.ITEM,new KeyValuePair<string, bool>("AnchorBottomRight/Navigations/Bag",false)},
			{EResourceType.EXP,new KeyValuePair<string, bool>("AnchorTopLeft/UserInfoControl/UserPanel/Exp/Sprite",false)},
			{EResourceType.STRENGTH,new KeyValuePair<string, bool>("AnchorTopLeft/UserInfoControl/UserPanel/Orders/Sprite",false)},
			{ EResourceType.FOODSTUFF_ID,new KeyValuePair<string, bool>("AnchorTopRight/InfoGrid/Grain/Sprite", true)},
			{ EResourceType.WOOD_ID,new KeyValuePair<string, bool>("AnchorTopRight/InfoGrid/Wood/Sprite",true)},
			{ EResourceType.IRON_ID,new KeyValuePair<string,bool>("AnchorTopRight/InfoGrid/Iron/Sprite",true)},
			{ EResourceType.MITHRIL_ID,new KeyValuePair<string,bool>("AnchorTopRight/InfoGrid/Mithral/Sprite",true)}
		};//编辑器写死资源父节点路径和动画类型


		mObjectPools = new Queue<GameObject>();
		mDicPos = new Dictionary<EResourceType, KeyValuePair<Vector3, bool>>();

		foreach (EResourceType each in Enum.GetValues(typeof(EResourceType)))
		{
			// Positions are read once here, so a HUD counter that moves later keeps its old
			// target. The ContainsKey check stops aliased enum values from adding a key twice.
			if (!mDicPos.ContainsKey(each) && DictionaryPath.ContainsKey(each)) mDicPos.Add(each, new KeyValuePair<Vector3, bool>(UnityHelper.GetObject(ModuleManager.UIPanel, DictionaryPath[each].Key).transform.position, DictionaryPath[each].Value));
		}
	}

	/// <summary>
	/// 创建图标，播放动画
	/// </summary>
	/// <value>The data.</value>
	private object Data
	{
		// Strings are comma-separated with field 0 the resource type and field 2 the amount. An
		// int is a mission id whose drop_1 holds '|'-separated entries in that format. The index i
		// becomes the delay, so the third entry starts 2 × 0.5 = 1 second later.
		set
		{
			if (value == null) return;

			if (value is CommonRewardValue[])
			{
				CommonRewardValue[] list = value as CommonRewardValue[];

				for (int i = 0; i < list.Length; i++)
				{
					RepeatCreateAnimItemRender(list[i].num, list[i], (EResourceType)list[i].bid, i);
				}
			}
			else if (value is List<CommonRewardValue>)
			{
				List<CommonRewardValue> list = value as List<CommonRewardValue>;
				for (int i = 0; i < list.Count; i++)
				{
					RepeatCreateAnimItemRender(list[i].num, list[i], (EResourceType)list[i].bid, i);
				}
			}
			else if (value is CommonRewardValue)
			{
				CommonRewardValue reward = value as CommonRewardValue;
				// A single reward gets no index, so it starts without delay.
				RepeatCreateAnimItemRender(reward.num, reward, (EResourceType)reward.bid);
			}
			else if (value is string)
			{
				string[] str = (value as string).Split(',');
				RepeatCreateAnimItemRender(int.Parse(str[2]), value, (EResourceType)int.Parse(str[0]));
			}
			else if (value is string[])
			{
				string[] list = value as string[];
				for (int i = 0; i < list.Length; i++)
				{
					string[] str = list[i].Split(',');
					RepeatCreateAnimItemRender(int.Parse(str[2]), list[i], (EResourceType)int.Parse(str[0]), i);
				}
			}
			else if (value is int)
			{
				int Id = (int)value;
				XmlMission mission = XmlModel.Get<XmlMission>(Id);
				string[] list = mission.drop_1.Split('|');
				for (int i = 0; i < list.Length; i++)
				{
					string[] str = list[i].Split(',');
					RepeatCreateAnimItemRender(int.Parse(str[2]), list[i], (EResourceType)int.Parse(str[0]), i);
				}
			}
		}
	}

	/// <summary>
	/// 重复创建
	/// </summary>
	/// <returns>The animated item renders.</returns>
	/// <param name="resourceNum">Resource number.</param>
	/// <param name="data">Data.</param>
	/// <param name="type">Type.</param>
	/// <param name="delaySecond">Delay second.</param>
	private void RepeatCreateAnimItemRender(int resourceNum, object data, EResourceType type, int delaySecond = 0)
	{
		// Types without a HUD target are silently skipped.
		if (mDicPos.ContainsKey(type))
		{
			// Example: 3000 coins at index 1 give RepeatTime 2, so the delays are 1 and 1.1 and
			// the waits are 0.5 and 0.55 s. The second icon is flagged as a repeat.
			if (mDicPos[type].Value == true)
			{
				for (int i = 0; i < RepeatTime(resourceNum); i++)
				{
					StartCoroutine(CreateAnimItemRender(data, type, delaySecond + i * MultiSpeed, (i == 0 ? false : true)));
				}
			}
			else
			{
				StartCoroutine(CreateAnimItemRender(data, type, delaySecond, false));
			}
		}
	}

	/// <summary>
	/// 展示个数折算
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="resourceNum">Resource number.</param>

	private int RepeatTime(int resourceNum)
	{
		// Maps an amount to an icon count: up to 1000 → 1, 5000 → 2, 25000 → 3, 100000 → 4, 500000
		// → 5, 1000000 → 6, above → 7. Zero or negative amounts give 1.
		int Unit = 1000;
		if (resourceNum <= Unit) return 1;
		if (resourceNum <= 5 * Unit) return 2;
		if (resourceNum <= 25 * Unit) return 3;
		if (resourceNum <= 100 * Unit) return 4;
		if (resourceNum <= 500 * Unit) return 5;
		if (resourceNum <= Unit * Unit) return 6;
		return 7;
	}

	/// <summary>
	/// 创建和获取icon，icon飞行动画
	/// </summary>
	/// <returns>The item render.</returns>
	/// <param name="data">Data.</param>
	/// <param name="type">Type.</param>
	/// <param name="delaySecond">Delay second.</param>
	/// <param name="isRepeat">If set to <c>true</c> is repeat.</param>
	private IEnumerator CreateAnimItemRender(object data, EResourceType type, float delaySecond = 0, bool isRepeat = false)
	{
		// Runs before the first yield, so counting and index claims happen in the order the
		// coroutines were started.
		Count++;
		int posIndex = 0;
		//设置了出发点就按设置来显示
		if (isSetOriginPos)
		{
			// A repeat copies the previous start position into its own slot and shifts later
			// entries, so later rewards still line up. Example: [A,B] with the first reward split
			// in two becomes [A,A,B], and the next reward takes index 2, which is B.
			if (isRepeat)
				mListPos.Insert(PosCount, mListPos[PosCount - 1]);
			posIndex = PosCount++;
		}

		yield return new WaitForSeconds(delaySecond * Speed);

		GameObject itemrender = null;
		UIRewardMiniItemRenderer scrip;
		if (mObjectPools.Count > 0)
		{
			itemrender = mObjectPools.Dequeue();
			itemrender.SetActive(true);
			scrip = itemrender.GetComponent<UIRewardMiniItemRenderer>();
		}
		else
		{
			// New icons are parented under this popup, so destroying the popup also destroys
			// pooled icons.
			itemrender = GameObject.Instantiate(mPreItem);
			itemrender.transform.parent = transform;
			itemrender.transform.localScale = Vector3.one;
			scrip = itemrender.AddComponent<UIRewardMiniItemRenderer>();
		}

		itemrender.transform.position = (isSetOriginPos == true ? mListPos[posIndex] : Vector3.zero);

		scrip.Data = data;
		// AnimEventHandler receives this icon's events.
		scrip.Move(mDicPos[type].Key, DefaultSpeed, AnimEventHandler);
	}

	/// <summary>
	/// 粒子回收或销毁
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	void AnimEventHandler(string type, object data)
	{
		// Each event pools the icon, but only a "Complete" event lowers Count.
		var item = data as GameObject;
		item.SetActive(false);
		mObjectPools.Enqueue(item);

		if ("Complete" == type && --Count == 0)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 展示调用接口
	/// </summary>
	/// <param name="data"></param>
	/// <param name="posData"></param>
	public static void Show(object data, List<Vector3> posData = null)
	{
		// Unity's null check turns true after Destroy, so a finished popup is replaced by a new
		// one.
		if (null != mInstance)
		{
			mInstance.ListPos = posData;
			mInstance.Data = data;
			return;
		}
		GameObject prefb = AssetManager.LoadAtModule("RewardAnimationPopup", "Controls");
		if (null == prefb)
		{
			return;
		}
		GameObject go = GameObject.Instantiate(prefb) as GameObject;
		if (UIRoot.list.Count > 0)
		{
			go.transform.parent = UIRoot.list[0].transform;
		}
		go.transform.localScale = Vector3.one;
		mInstance = go.AddComponent<RewardAnimationPopup>();

		// Positions and the icon prefab must be ready before Data starts the coroutines that
		// instantiate mPreItem after their wait.
		mInstance.InitPositionData();

		mInstance.mPreItem = AssetManager.LoadAtModule("RewardMiniItemRenderer", "Controls");//初始化飞行粒子预设体
		mInstance.ListPos = posData;
		mInstance.Data = data;
	}
}
