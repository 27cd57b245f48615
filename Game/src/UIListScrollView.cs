/*
 * Substitutes a fixed box for the scroll view's bounds when one is set. Otherwise it computes
 * widget bounds once, caches them, and lets nonzero max/min overrides replace the computed
 * corners.
 */
using UnityEngine;

public class UIListScrollView : UIScrollView {
	Bounds mCustomBounds;
	public Bounds CustomBounds { set { mCustomBounds = value; } }

	Vector3 mBoundsMax;
	public Vector3 BoundsMax { set { mBoundsMax = value; } }
	
	Vector3 mBoundsMin;
	public Vector3 BoundsMin { set { mBoundsMin = value; } }

	public override Bounds bounds
	{
		get
		{
			// A custom box counts as set only when its size is nonzero. Overrides apply only when
			// the cache is computed, so setting them after the first read has no effect while the
			// cached flag stays true.
			if(!mCustomBounds.size.Equals(Vector3.zero))
				return mCustomBounds;
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);

				if(mBoundsMax != Vector3.zero) mBounds.max = mBoundsMax;
				if(mBoundsMin != Vector3.zero) mBounds.min = mBoundsMin;
			}
			return mBounds;
		}
	}
}
