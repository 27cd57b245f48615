using UnityEngine;

public class FamilyMinePlacePopup : UIScriptBehaviour
{
	protected override void Start()
	{
		GameObject background = UnityHelper.GetObject(this.transform, "Background");
		UILabel title = UnityHelper.GetLabel(this.transform, "Title");
		UISprite range = UnityHelper.GetSprite(this.transform, "Range");
		UILabel tip = UnityHelper.GetLabel(this.transform, "Label");
		UIButton close = UnityHelper.GetButton(this.transform, "Close");
		title.text = XmlModel.GetLanguage("family_boss_fangzhifanwei");
		tip.text = XmlModel.GetLanguage("family_boss_dianjitiaozhuan");
		// Reads a comma-separated pair from the language table; only the first two parts are used,
		// and int.Parse throws if either is not an integer.
		string[] rangeParts = XmlModel.GetLanguage("family_mine_range").Split(',');
		int min = int.Parse(rangeParts[0]);
		// The square's side is the span between the two values times 1.59601, truncated; for
		// example parts 0 and 100 give (int)159.601 = 159.
		int size = (int)(1.59601f * (int.Parse(rangeParts[1]) - min));
		range.width = size;
		range.height = size;
		UIEventListener.Get(background).onClick = new UIEventListener.VoidDelegate(this.OnClickBackground);
		UIEventListener.Get(range.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickRange);
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	private void OnClickRange(GameObject go)
	{
		Vector3 point;
		point = default(Vector3);
		int cellX;
		// Shifts the mouse position by half the scaled screen size and then by 320; y is negated
		// so it grows downward.
		point.x = Input.mousePosition.x * Config.ScreenScale - Config.RealWidth / 2f + 320f;
		point.y = -Input.mousePosition.y * Config.ScreenScale + Config.RealHeight / 2f + 320f;
		// Dividing by the same 1.59601 factor used to size the sprite turns pixels back into whole
		// cells.
		cellX = Mathf.FloorToInt(point.x / 1.59601f);
		int cellY = Mathf.FloorToInt(point.y / 1.59601f);
		if (this.onTrigger != null)
		{
			this.onTrigger("Place", new Vector2(cellX, cellY));
		}
		// The popup closes after every click on the range, even when no listener is set.
		this.OnClickClose();
	}

	private void OnClickBackground(GameObject go)
	{
		this.OnClickClose();
	}

	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		Object.Destroy(base.gameObject);
	}
}
