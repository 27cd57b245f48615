/*
 * Batches named invalidations: each Invalidate enables the component, and the next Update after
 * Start runs CommitData once, disables the component again and forgets the names.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIVlidateBehaviour : MonoBehaviour {
    protected bool mIsStart = false;
    protected bool mInvalidate = false;
    protected Dictionary<string, bool> mValidateMap = new Dictionary<string, bool>();
    // Use this for initialization
    protected virtual void Start()
    {
        mIsStart = true;
        if (mInvalidate)
        {
            Validate();
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        Validate();
    }

    protected virtual void CommitData()
    {
    }

    public bool IsInvalid(string name)
    {
        return mValidateMap.ContainsKey(name);
    }

    public void Invalidate(string name)
    {
        // Repeated calls for one name keep a single entry.
        mValidateMap[name] = true;
        mInvalidate = true;
        this.enabled = true;
    }

    public void Validate()
    {
        if (mIsStart && mInvalidate)
        {
            mInvalidate = false;
            this.enabled = false;
            // CommitData runs before the map is cleared, so it can ask IsInvalid which names
            // changed.
            CommitData();
            mValidateMap.Clear();
        }
    }
}
