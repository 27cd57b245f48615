using UnityEngine;

public class FamilyMinePlacePopup : UIScriptBehaviour
{
	protected override void Start()
	{
		GameObject object1 = UnityHelper.GetObject(this.transform, "Background");
		UILabel label1 = UnityHelper.GetLabel(this.transform, "Title");
		UISprite sprite1 = UnityHelper.GetSprite(this.transform, "Range");
		UILabel label2 = UnityHelper.GetLabel(this.transform, "Label");
		UIButton button1 = UnityHelper.GetButton(this.transform, "Close");
		label1.text = XmlModel.GetLanguage("family_boss_fangzhifanwei");
		label2.text = XmlModel.GetLanguage("family_boss_dianjitiaozhuan");
		// Expects at least two comma-separated integers, min then max; fewer parts or non-numeric
		// text throws here.
		string[] text1 = XmlModel.GetLanguage("family_mine_range").Split(',');
		int num1 = int.Parse(text1[0]);
		// The same 1.59601 factor turns map cells into square pixels here and pixels back into
		// cells in OnClickRange, so both must change together. Example: a range of "10,60" gives
		// (int)(1.59601 * 50) = 79 pixels.
		int num2 = (int)(1.59601f * (int.Parse(text1[1]) - num1));
		sprite1.width = num2;
		sprite1.height = num2;
		UIEventListener.Get(object1).onClick = new UIEventListener.VoidDelegate(this.OnClickBackground);
		UIEventListener.Get(sprite1.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickRange);
		EventDelegate.Add(button1.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	private void OnClickRange(GameObject go)
	{
		Vector3 vector;
		vector = default(Vector3);
		int cellX;
		// Converts the screen tap to popup space with a 320 offset, so cells count from that
		// corner and are floored.
		vector.x = Input.mousePosition.x * Config.ScreenScale - Config.RealWidth / 2f + 320f;
		vector.y = -Input.mousePosition.y * Config.ScreenScale + Config.RealHeight / 2f + 320f;
		cellX = Mathf.FloorToInt(vector.x / 1.59601f);
		int cellY = Mathf.FloorToInt(vector.y / 1.59601f);
		if (this.onTrigger != null)
		{
			// The caller gets the cell before the popup is destroyed.
			this.onTrigger("Place", new Vector2(cellX, cellY));
		}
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
