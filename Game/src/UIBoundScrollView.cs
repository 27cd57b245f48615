/*
 * Computes its scroll bounds once through CalculateRelativeWidgetBoundsWithoutChild with the
 * content transform, and caches them until mCalculatedBounds is cleared.
 */
using UnityEngine;

internal class UIBoundScrollView : UIScrollView {
	
	public Transform content;

	public override Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
                mBounds = NGUIMath.CalculateRelativeWidgetBoundsWithoutChild(mTrans, content, false, true);
            }
			return mBounds;
		}
	}
}
