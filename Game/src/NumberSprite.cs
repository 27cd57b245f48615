/*
 * Draws a digit string as a row of atlas sprites, each named prefix plus the character. CommitData
 * reuses the existing child sprites, creates any extra that are needed, and hides the spares. It
 * then names and sizes each sprite while summing their widths, and Layout places them left to
 * right. Create builds a fresh object with its own UIPanel at the given depth and commits the
 * number at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberSprite : MonoBehaviour
{
	public UIAtlas atlas;

	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

	public string prefix = string.Empty;

	public string num = string.Empty;

	private List<UISprite> mSprites;

	private float mActualWidth;

	private void CommitData()
	{
		UISprite[] componentsInChildren = GetComponentsInChildren<UISprite>(includeInactive: true);
		mSprites = new List<UISprite>(componentsInChildren);
		// The width is reset before SetNumberSprite adds to it, so Layout centers on the current
		// digits only.
		mActualWidth = 0f;
		// Only missing sprites are created. Two existing children and "1234" add two more.
		for (int i = mSprites.Count; i < num.Length; i++)
		{
			mSprites.Add(CreateSprite());
		}
		for (int j = 0; j < mSprites.Count; j++)
		{
			// Spare sprites are hidden but stay in the list, so Layout still positions them after
			// the visible digits.
			mSprites[j].gameObject.SetActive(j < num.Length);
		}
		for (int k = 0; k < num.Length; k++)
		{
			SetNumberSprite(mSprites[k], num[k]);
		}
		Layout();
	}

	private void Layout()
	{
		for (int i = 0; i < mSprites.Count; i++)
		{
			Transform transform = mSprites[i].transform;
			if (i == 0)
			{
				if (pivot == UIWidget.Pivot.Center)
				{
					// Centered rows start at minus half the total width. Three digits 20 wide sit
					// at -30, -10 and 10. Pivots other than Center and Left leave the first sprite
					// where it is.
					transform.localPosition = new Vector3((0f - mActualWidth) / 2f, 0f, 0f);
				}
				else if (pivot == UIWidget.Pivot.Left)
				{
					transform.localPosition = new Vector3(0f, 0f, 0f);
				}
			}
			else if (i != 0)
			{
				Vector3 localPosition = mSprites[i - 1].transform.localPosition;
				float x = localPosition.x + mSprites[i - 1].width;
				transform.localPosition = new Vector3(x, 0f, 0f);
			}
		}
	}

	private UISprite CreateSprite()
	{
		GameObject gameObject = new GameObject();
		gameObject.layer = LayerMask.NameToLayer("Module");
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.name = "NumberSprite";
		UISprite uISprite = gameObject.AddComponent<UISprite>();
		uISprite.atlas = atlas;
		// A Left pivot makes each sprite's position its left edge, which the width-based chaining
		// in Layout relies on.
		uISprite.pivot = UIWidget.Pivot.Left;
		return uISprite;
	}

	private void SetNumberSprite(UISprite sp, char digit)
	{
		sp.spriteName = prefix + digit;
		// MakePixelPerfect sizes the sprite to its atlas image, so its width is ready to add to
		// the total.
		sp.MakePixelPerfect();
		mActualWidth += sp.width;
	}

	/// <summary>
	/// ContextMenu exposes Execute in the Unity inspector so the layout can be rebuilt from the
	/// editor.
	/// </summary>
	[ContextMenu("Execute")]
	public void Execute()
	{
		CommitData();
	}

	/// <summary>
	/// The property is write-only. Each assignment rebuilds the sprites immediately.
	/// </summary>
	public string Number
	{
		set
		{
			num = value;
			CommitData();
		}
	}

	public static GameObject Create(Transform parent, UIAtlas atlas, string prefix, Vector3 position, int depth, string number)
	{
		GameObject gameObject = new GameObject();
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = position;
		gameObject.name = "NumberSprite";
		UIPanel uIPanel = gameObject.AddComponent<UIPanel>();
		uIPanel.depth = depth;
		NumberSprite numberSprite = gameObject.AddComponent<NumberSprite>();
		numberSprite.atlas = atlas;
		numberSprite.prefix = prefix;
		numberSprite.num = number;
		numberSprite.CommitData();
		return gameObject;
	}
}
