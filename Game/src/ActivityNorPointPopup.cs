/*
 * Shows a point-source text popup. Show loads the prefab and returns quietly if it is missing.
 * Otherwise it adds the popup, shifts the label by wordPos and sets the text. A click anywhere on
 * the popup root closes it with the close sound.
 */
using System;
using UnityEngine;

public class ActivityNorPointPopup : Popup
{
	/// <summary>
	/// Assigned in the prefab; Show reads it from the new instance.
	/// </summary>
	[SerializeField]
	[Tooltip("积分来源标签")]
	private UILabel mLbPointSource;

	protected override void Start()
	{
		UIEventListener.Get(gameObject).onClick = (go)=>
		{
			OnClose();
		};
	}

	protected override void OnClose()
	{
		base.OnClose();
		AudioManager.PlayCloseSound();
	}

	public static void Show(string text, Vector3 wordPos)
	{
		GameObject res = AssetManager.LoadAtModule("view/ActivityNorPointPopup", "Activity");
		if (null == res)
		{
			return;
		}

		GameObject go = Instantiate(res) as GameObject;
		PopupManager.AddPopup(go, true, true);

		UILabel lbPointSource = go.GetComponent<ActivityNorPointPopup>().mLbPointSource;
		// wordPos is added to the label's world position from the prefab, so the prefab placement
		// acts as the base.
		lbPointSource.transform.position += wordPos;
		lbPointSource.text = text.Replace("\\n", "\n");
	}
}
