using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主城士兵: a soldier walking the home map through its steps (XmlSoliderAI, by index): each step
/// walks to (posX, posY) at speed, stays there for time seconds, showing the step's talk if it has
/// one, then goes on to the step named by next. It starts at the lowest index and stops at a next
/// that names no step.
/// </summary>
public class UISolider : MonoBehaviour
{
    private Dictionary<int, XmlSoliderAI> mData;
    private XmlSoliderAI mStep;
    private float mWait;
    private UILabel mLbTalk;

    public Dictionary<int, XmlSoliderAI> data
    {
        get { return mData; }
        set
        {
            mData = value;
            mStep = null;
            mWait = 0;
            if (mData != null)
            {
                foreach (var item in mData)
                {
                    if (mStep == null || item.Key < mStep.index)
                    {
                        mStep = item.Value;
                    }
                }
            }
        }
    }

    protected void Start()
    {
        mLbTalk = UnityHelper.GetLabel(transform, "Talk");
        mLbTalk.gameObject.SetActive(false);
    }

    protected void Update()
    {
        if (mStep == null)
        {
            return;
        }

        Vector3 target = new Vector3(mStep.posX, mStep.posY);
        Vector3 offset = target - transform.localPosition;
        float step = mStep.speed * Time.deltaTime;
        if (offset.magnitude > step)
        {
            transform.localPosition += offset.normalized * step;
            return;
        }
        transform.localPosition = target;

        if (mWait == 0 && !string.IsNullOrEmpty(mStep.talk))
        {
            mLbTalk.text = XmlModel.GetLanguage(mStep.talk);
            mLbTalk.gameObject.SetActive(true);
        }
        mWait += Time.deltaTime;
        if (mWait >= mStep.time)
        {
            mWait = 0;
            mLbTalk.gameObject.SetActive(false);
            mStep = mData.ContainsKey(mStep.next) ? mData[mStep.next] : null;
        }
    }
}
