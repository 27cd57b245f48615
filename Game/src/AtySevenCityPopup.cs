/*
 * Shows a popup that fills its title and three panel tips from localized strings and loads hero
 * body textures onto the first two panels. Start fills the labels, wires the close handlers and
 * sets the textures, then hands off to the base popup. Closing runs the base close and then plays
 * the close sound.
 */
using UnityEngine;

public class AtySevenCityPopup : Popup
{
	const int SEVEN = 7;
	protected override void Start()
	{
		UnityHelper.GetLabel(this.transform, "lbTitle").text = XmlModel.GetLanguage("activity_seven_city_title");
		UILabel panelOne = UnityHelper.GetLabel(this.transform, "panelOne/lbTitle");
		// The localized tip strings hold line breaks as a literal backslash-n pair, so each is
		// converted to a real newline before display.
		panelOne.text = XmlModel.GetLanguage("activity_seven_city_tip1").Replace("\\n", "\n");
		UILabel panelTwo = UnityHelper.GetLabel(this.transform, "panelTwo/lbTitle");
		panelTwo.text = XmlModel.GetLanguage("activity_seven_city_tip2").Replace("\\n", "\n");
		UILabel panelThr = UnityHelper.GetLabel(this.transform, "panelThr/lbTitle");
		panelThr.text = XmlModel.GetLanguage("activity_seven_city_tip3").Replace("\\n", "\n");
		EventDelegate.Add(UnityHelper.GetButton(this.transform, "btnClose").onClick, OnClose);
		// A click anywhere on the popup's own object also closes it, not only the close button.
		UIEventListener.Get(this.gameObject).onClick = delegate (GameObject go)
		{
			OnClose();
		};
		SetPanel();
		// The base Start runs last, after all labels, handlers and textures are in place.
		base.Start();
	}

	private void SetPanel()
	{
		UITexture panelone = UnityHelper.GetComponent(this.transform, "panelOne", "UITexture") as UITexture;
		panelone.mainTexture = AssetManager.LoadTexture(AssetURI.GetHeroBodyPath(XmlModel.GetLanguage("activity_seven_city_panel1")));

		UITexture paneltwo = UnityHelper.GetComponent(this.transform, "panelTwo", "UITexture") as UITexture;
		paneltwo.mainTexture = AssetManager.LoadTexture(AssetURI.GetHeroBodyPath(XmlModel.GetLanguage("activity_seven_city_panel2")));
	}

	protected override void OnClose()
	{
		base.OnClose();
		AudioManager.PlayCloseSound();
	}

	public static void Show()
	{
	}

}
