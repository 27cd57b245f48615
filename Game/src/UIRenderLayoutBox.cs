/*
 * Stacks the layout box's children one after another, down a column or along a row. It reverses
 * their order for Sequence.Up. Each child is placed past the previous one by that child's actual
 * size times its scale, plus the gap. Afterwards it asks a parent UIAutoSize to resize and calls
 * onFinished.
 */
using UnityEngine;

public class UIRenderLayoutBox : UILayoutBox {
	public Sequence sequence = Sequence.Down;
	public override void Layout ()
	{
		mChildren.Clear();
		var AddTrans = children;
		if (sequence == Sequence.Up) {
			AddTrans.Reverse ();
		}
		if (style == Direction.Vertical)
		{
			for (int i = 0; i < AddTrans.Count; i++)
			{
				Vector3 pos = AddTrans[i].localPosition;
				if (i > 0)
				{
					Transform trans = AddTrans [i - 1];
					UIActualSizeItemRenderer w = trans.GetComponent<UIActualSizeItemRenderer> ();
					// If the previous child has no UIActualSizeItemRenderer, this child keeps its
					// own position.
					if(w != null) {
						// For example, a previous child at y = -10 with ActualHeight 50, scale 1
						// and gap 4 puts this child at y = -64.
						pos.y = trans.localPosition.y - (w.ActualHeight * trans.localScale.y) - gap;
						AddTrans[i].localPosition = pos;
					}
				}
				else
				{
					// The first child starts at padding along the stacking axis; its other
					// coordinate is left unchanged.
					pos.y = padding;
					AddTrans[i].localPosition = pos;
				}
			}
		}
		else
		{
			for (int i = 0; i < AddTrans.Count; i++)
			{
				Vector3 pos = AddTrans[i].localPosition;
				
				if (i > 0)
				{
					Transform trans = AddTrans [i - 1];
					UIActualSizeItemRenderer w = trans.GetComponent<UIActualSizeItemRenderer> ();
					if(w != null) {
						pos.x = trans.localPosition.x + (w.ActualWidth * trans.localScale.x) + gap;
						AddTrans [i].localPosition = pos;
					}
				}
				else
				{
					pos.x = padding;
					AddTrans[i].localPosition = pos;
				}
			}
		}
		
		mRelayout = false;
		mCalculatedBounds = false;
		
		if (autoSize)
		{
			UIAutoSize w2 = NGUITools.FindInParents<UIAutoSize>(gameObject);
			if (w2 == null)
			{
				autoSize = false;
				// Without a parent UIAutoSize, autoSize is switched off and the method returns
				// before onFinished is called.
				return;
			}
			else
			{
				w2.resizeNow = true;
			}
		}
		
		if (onFinished != null)
			onFinished();
	}

	public void DeleteByIndex(int index)
	{
		mChildren.RemoveAt (index);
	}
	public void addTrans(Transform trans){
		mChildren.Add (trans);
	}
	public Transform GetChild (int index) {
		return children [index];
	}
	public enum Sequence {
		Up,
		Down
	}
}
