/*
 * Lets the user type map coordinates and jump there. Each edit is clamped to 0–400, and Goto sends
 * both values as "GotoPosition" through onTrigger before hiding the popup.
 */
using UnityEngine;

public class BigMapSearchPopup : UIScriptBehaviour
{
	//================================================================================
	// UIScript
	//================================================================================
	UIInput mXPos;
	UIInput mYPos;
	//================================================================================
	protected override void Start ()
	{
		mXPos = UnityHelper.Get<UIInput> (transform, "XPos/Input");
		mYPos = UnityHelper.Get<UIInput> (transform, "YPos/Input");
		
		UIButton gotoButton = UnityHelper.GetButton (transform, "Goto");
		UIButton closeButton = UnityHelper.GetButton (transform, "Close");

		EventDelegate.Add (gotoButton.onClick, OnClickGoto);
		EventDelegate.Add (mXPos.onChange, OnChangeValue);
		EventDelegate.Add (mYPos.onChange, OnChangeValue);
		EventDelegate.Add (closeButton.onClick, OnClickClose);
		
		UnityHelper.SetLabelText (transform, "Title", "bigmap_souxun");
		UnityHelper.SetLabelText (transform, "Position", "bigmap_shuruzuobiao");
		UnityHelper.SetLabelText (transform, "Title", "bigmap_souxun");
		UnityHelper.SetLabelText (gotoButton.transform, "Label", "bigmap_qianwang");
		
		base.Start ();
	}
	
	//================================================================================
	// UIEvent
	//================================================================================
	void OnClickGoto ()
	{
		AudioManager.PlayButtonSound ();

		// Listeners receive the values in an ASObject under the keys "xpos" and "ypos".
		var value = new ASObject ();
		value["xpos"] = int.Parse (mXPos.value);
		value["ypos"] = int.Parse (mYPos.value);
		onTrigger ("GotoPosition", value);
		OnClickClose ();
	}
	
	void OnChangeValue ()
	{
		// UIInput.current is the field that raised onChange, so one handler serves both inputs.
		// Text that fails to parse becomes 0, and the result is clamped, so "523" becomes "400"
		// and "-5" becomes "0".
		var input = UIInput.current;
		int value = 0;
		int.TryParse (input.value, out value);
		input.value = Mathf.Max (0, Mathf.Min (400, value)).ToString ();
	}
	
	void OnClickClose ()
	{
		gameObject.SetActive (false);
	}
} // BigMapSearchPopup
