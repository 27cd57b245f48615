/*
 * Shows the big-map buff list as a vertical stack of type renders and opens a detail popup for one
 * buff group. Start loads the render prefab, subscribes to the model's "GetBuffSucceed" and
 * "BuyBuffSucceed" notifications and then requests the buff list. Both notifications end in
 * OnGetBuffSucceed, which groups the returned values by the big_type and mid_type of their
 * XmlBigMapBuyBuff rows and hands each group to a pooled render. Renders call back into
 * OnRenderTrigger to restack themselves or to open the shared detail popup. OnDestroy removes both
 * observers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BigMapBuffController : Controller {

	public int defalutOpen = 0;

	private GameObject mLayout;
	private GameObject mRenderPrefab;

	/// <summary>
	/// Pool of renders that only grows; when a refresh has fewer groups than before, the extra
	/// renders are hidden instead of destroyed.
	/// </summary>
	private List<UIBigMapBuffTypeRender> mRenders;
	
	/// <summary>
	/// Created on the first "Detail" event and reused afterwards; closing it only deactivates it.
	/// </summary>
	private BigMapBuffDetailPopup mPopup;

	//---------------
	private BigMapModel mModel;

	protected override void Start()
	{
		mLayout = UnityHelper.GetObject(transform, "Canvas/ScrollView/Layout");
		mRenderPrefab = AssetManager.LoadAtModule("BigMapBuffTypeRender", "BigMap");
		mRenders = new List<UIBigMapBuffTypeRender>();

		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetBuffSucceed", OnGetBuffSucceed);
        mModel.AddObserver("BuyBuffSucceed", OnBuyBuffSucceed);
		mModel.DoGetBuff();

		UIButton mClose = UnityHelper.GetButton(transform, "Canvas/btnClose");
		EventDelegate.Add(mClose.onClick, OnClose);

		UnityHelper.SetLabelText(transform, "Canvas/Title/Label", "bigmap_title7");
		UnityHelper.SetLabelText(transform, "Canvas/Label", "bigmap_tips12");

		base.Start();
	}

	protected override void OnDestroy()
	{
        if (mModel != null)
        {
            mModel.RemoveObserver("GetBuffSucceed", OnGetBuffSucceed);
            mModel.RemoveObserver("BuyBuffSucceed", OnBuyBuffSucceed);
        }
	}

	protected override void OnClose()
	{
		ModuleManager.Hide(gameObject, true);
	}

	private void OnGetBuffSucceed(object data)
	{
		// Data that is not a BigMapBuffValue array leaves the current renders untouched.
		BigMapBuffValue[] values = data as BigMapBuffValue[];
		if(values != null)
		{
			// Keyed first by big_type and then by mid_type, so each big_type gets one render
			// holding its mid_type groups.
			Dictionary<int, Dictionary<int, List<BigMapBuffTypeValue>>> dic = 
				new Dictionary<int, Dictionary<int, List<BigMapBuffTypeValue>>>();
			// Entries with big_type 5 skip the outer level and are keyed by mid_type directly, so
			// all of them share a single render.
			Dictionary<int, List<BigMapBuffTypeValue>> head = new Dictionary<int, List<BigMapBuffTypeValue>>();

			for(int i = 0; i < values.Length; i++)
			{
				XmlBigMapBuyBuff buff = XmlModel.Get<XmlBigMapBuyBuff>(values[i].id);
				// Values whose id has no XmlBigMapBuyBuff row are dropped.
				if(buff != null)
				{
					BigMapBuffTypeValue val = new BigMapBuffTypeValue();
					val.value = values[i];
					val.xml = buff;

					if(buff.big_type == 5) // head
					{
						// Big_type 5 entries are listed only while their ctime is positive.
						if(values[i].ctime <= 0) continue;

						if(!head.ContainsKey(buff.mid_type))
						{
							head.Add(buff.mid_type, new List<BigMapBuffTypeValue>());
						}

						head[buff.mid_type].Add(val);
					}
					else
					{
						if(!dic.ContainsKey(buff.big_type))
						{
							dic.Add(buff.big_type, new Dictionary<int, List<BigMapBuffTypeValue>>());
						}

						if(!dic[buff.big_type].ContainsKey(buff.mid_type))
						{
							dic[buff.big_type].Add(buff.mid_type, new List<BigMapBuffTypeValue>());
						}

						dic[buff.big_type][buff.mid_type].Add(val);
					}
				}
			}

			// One render per big_type, plus one when the head group is non-empty. For example, two
			// head mid_types and big_types 1 and 2 give 2 + 1 = 3 renders.
			int count = head.Count <= 0 ? dic.Count : dic.Count + 1;
			// Only the missing renders are created, so a refresh after a purchase reuses the
			// existing ones.
			for(int i = mRenders.Count; i < count; i++)
			{
				GameObject go = NGUITools.AddChild(mLayout, mRenderPrefab);
				UIBigMapBuffTypeRender item = go.GetComponent<UIBigMapBuffTypeRender>();
				item.eventHandler = OnRenderTrigger;
				mRenders.Add(item);
			}

			// The head group always takes slot 0; the dic groups follow in its enumeration order.
			int idx = 0;
			if(head.Count > 0)
			{
				mRenders[idx].gameObject.SetActive(true);
				mRenders[idx].Data = head;
				idx++;
			}

			foreach(KeyValuePair<int, Dictionary<int, List<BigMapBuffTypeValue>>> item in dic)
			{
				mRenders[idx].gameObject.SetActive(true);
				mRenders[idx].Data = item.Value;
				idx++;
			}

			// Hides the renders left over from an earlier, larger result.
			for(int i = idx; i < mRenders.Count; i++)
			{
				mRenders[i].gameObject.SetActive(false);
			}

			// A preset DefaultBuff opens the detail popup for its group once and is then cleared,
			// so later refreshes do not reopen it. The group is read from dic by indexing.
			if(mModel.DefaultBuff != null)
			{
				XmlBigMapBuyBuff buff = mModel.DefaultBuff;
				OnRenderTrigger("Detail", dic[buff.big_type][buff.mid_type]);
				mModel.DefaultBuff = null;
			}
		}
	}

    private void OnBuyBuffSucceed(object data)
    {
        // Hides the popup and reuses the list handler, so the purchase result is expected to be
        // the same BigMapBuffValue array shape.
        if (mPopup != null ) mPopup.gameObject.SetActive(false);
        TextAlert.Show(XmlModel.GetLanguage("bigmap_buffchenggong"), Color.green, 45, null);
        OnGetBuffSucceed(data);
    }

	private void OnRenderTrigger(string type, object data)
	{
		// Stacks renders downward by their RealHeight. With heights 100 and 80, they sit at y 0
		// and y -100. The loop stops at the first render that has not started or is inactive,
		// because active renders are always filled from the front.
		if (type == "Reposition")
		{
			int h = 0;
			for (int i=0; i<mRenders.Count; i++)
			{
				if (mRenders[i].IsStart == false || mRenders[i].gameObject.activeSelf == false) break;
				
				mRenders[i].transform.localPosition = new Vector3(0, -h);
				h += mRenders[i].RealHeight;
			}
		}
		else if(type == "Detail")
		{
			if(mPopup == null)
			{
				GameObject popupPrefab = AssetManager.LoadAtModule("BigMapBuffDetailPopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, popupPrefab);
				mPopup = go.GetComponent<BigMapBuffDetailPopup>();
			}
			
			mPopup.gameObject.SetActive(true);
			mPopup.Data = data;
		}
	}
}
