using UnityEngine;
/// <summary>
/// Recycling list that uses only a few child cells. When a cell drifts more than half the
/// children's span from the view centre, it jumps by the full span and is rebound to the data index
/// of its new slot.
/// </summary>
public class UIListLayoutHorizontal : UIListLayout {
	public int cellWidth;
	protected override void UpdateContent() {
		// Half the width covered by all children. For example, 5 cells of 100 give 250, so a cell
		// more than 250 left of centre moves right by 500.
		float delta = cellWidth * mChildren.size * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) {
			Vector3 v = corners [i];
			v = transform.InverseTransformPoint (v);
			corners [i] = v;
		}
		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);

		float relative;
		float absolute;

		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			relative = t.localPosition.x - center.x;
			absolute = 0;
			if (relative < -delta) {
				absolute = t.localPosition.x + delta * 2;
				// The cell moves only if its new slot is still inside the data, at x < Count *
				// cellWidth.
				if (absolute < mDataProvider.Count * cellWidth) {
					t.localPosition += new Vector3 ((delta * 2), 0f, 0f);
					relative = t.localPosition.x - center.x;

					// The slot x maps to a data index. For example, 700 / 100 gives item 7.
					UpdateItem (t, (int)absolute / cellWidth, true);
				}
			} else if (relative > delta) {
				absolute = t.localPosition.x - delta * 2;
				if (absolute >= 0) {
					t.localPosition -= new Vector3 ((delta * 2), 0f, 0f);
					relative = t.localPosition.x - center.x;

					UpdateItem (t, (int)absolute / cellWidth, true);
				}
			}
		}
	}
	protected override void ResetPosition () {
		mRenderMap.Clear ();
		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			// Cells start side by side at x = i * cellWidth, showing data items 0 to n-1.
			t.localPosition = new Vector3 (i * cellWidth, 0f, 0f);
			UpdateItem (t, i, false);
		}

		mScroll.ResetPosition ();
	}

	protected override void CalculateBounds() {
		if (mDataProvider == null || !(mScroll is UIListScrollView))
			return;
		Vector3 size = new Vector3 ();
		Vector3 center = new Vector3 ();
		// The bounds cover every data item, not just the live cells, so the scroll view can travel
		// the whole list. They start at x = 0, which is why the centre is half the size.
		size.x = cellWidth * mDataProvider.Count;
		size.y = mPanel.baseClipRegion.w;
		center.x = size.x / 2f;
		(mScroll as UIListScrollView).CustomBounds = new Bounds (center, size);
	}
}
/// <summary>
/// Vertical form of the same recycling. Items run downward, so slot y values are zero or negative.
/// </summary>
public class UIListLayoutVertical : UIListLayout {
	public int cellHeight;
	protected override void UpdateContent() {
		float delta = cellHeight * mChildren.size * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) {
			Vector3 v = corners [i];
			v = transform.InverseTransformPoint (v);
			corners [i] = v;
		}
		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);

		float relative;
		float absolute;

		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			relative = t.localPosition.y - center.y;
			absolute = 0;
			if (relative < -delta) {
				absolute = t.localPosition.y + delta * 2;
				// The cell cannot wrap above the first item at y = 0.
				if (absolute <= 0) {
					t.localPosition += new Vector3 (0f, (delta * 2), 0f);
					relative = t.localPosition.y - center.y;

					// Negative slot y becomes a positive index. For example, -300 / 100 is -3,
					// which gives item 3.
					UpdateItem (t, Mathf.Abs ((int)absolute / cellHeight), true);
				}
			} else if (relative > delta) {
				absolute = t.localPosition.y - delta * 2;
				// The cell cannot wrap below the last item, at y = -Count * cellHeight.
				if (absolute > -mDataProvider.Count * cellHeight) {
					t.localPosition -= new Vector3 (0f, (delta * 2), 0f);
					relative = t.localPosition.y - center.y;

					UpdateItem (t, Mathf.Abs ((int)absolute / cellHeight), true);
				}
			}
		}
	}
	protected override void ResetPosition () {
		mRenderMap.Clear ();
		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			t.localPosition = new Vector3 (0f, -i * cellHeight, 0f);
			UpdateItem (t, i, false);
		}

		mScroll.ResetPosition ();
	}

	protected override void CalculateBounds() {
		if (mDataProvider == null || !(mScroll is UIListScrollView))
			return;
		Vector3 size = new Vector3 ();
		Vector3 center = new Vector3 ();
		size.x = mPanel.baseClipRegion.z;
		size.y = cellHeight * mDataProvider.Count;
		// The content grows downward from 0, so the bounds centre lies below the origin.
		center.y = -size.y / 2f;
		(mScroll as UIListScrollView).CustomBounds = new Bounds (center, size);
	}
}
