/*
 * Runs the bottom-right expedition controls: a toggle that shows and hides the Black overlay, and
 * a City button that reports "backToCity" through the public handler.
 */
using UnityEngine;

public class ExpeditionBottomRightController : UIAutoCommitBehaviour
{
	public TypeEventHandler handler;
	private GameObject toggle;
	private GameObject black;
	private UIButton mBtnCity;
	private bool blackState = false;
	
	protected override void Start()
	{
		toggle = UnityHelper.GetObject(transform, "Toggle");
		UIEventListener.Get(toggle).onClick = OnClickToggle;
	
		black = UnityHelper.GetObject(transform, "Black");
		
		mBtnCity = UnityHelper.GetButton(transform, "RightNavigations/City");
		EventDelegate.Add(mBtnCity.onClick, OnClickCity);
		
		base.Start();
		
		InvalidNow();
	}
	
	private void OnClickToggle(GameObject go)
	{
		if(blackState)
		{
			blackState = false;
			black.SetActive(blackState);	
		}
		else
		{
			blackState = true;
			black.SetActive(blackState);	
		}
	}

	private void OnClickCity()
	{
		// The handler is called without a null check, so it must be assigned before the City
		// button can be clicked.
		handler("backToCity", null);
	}

	public void OnDestroy()
	{
	}

	protected override void CommitData()
	{
	}
}
