/*
 * Shows an off-screen pointer toward the player's main city on the big map. It is visible only
 * when the city lies outside the viewport around the current cell, and clicking it asks the map to
 * scroll back to the city.
 */
using UnityEngine;

public class UIBigMapHomeButton : UIScriptBehaviour
{
	private UILabel mLabel;
	private GameObject mArrow;
	private BigMapModel.Point mViewport;
	
	private BigMapModel mModel;
	
	protected override void Start()
	{
		mLabel = UnityHelper.GetLabel(transform, "Label");
		mArrow = UnityHelper.GetObject(transform, "Sprite");
		mViewport = new BigMapModel.Point();
		// Viewport size in map cells, using 120×100-pixel cells and rounding up. A 1280×720 screen
		// gives 11×8 cells.
		mViewport.x = Mathf.CeilToInt(Config.RealWidth / 120f);
		mViewport.y = Mathf.CeilToInt(Config.RealHeight / 100f);
		mModel = ModelManager.GetModel<BigMapModel>();
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapModel.Point pos = (BigMapModel.Point)mData;
		BigMapMainCityInfoListValue mainCity = mModel.GetMainCity();
				
		// Rows grow downward on the map, so y is negated to make "up" positive for the angle math.
		Vector3 from = new Vector3(pos.x, -(float)pos.y);
		Vector3 to = new Vector3(mainCity.x, -(float)mainCity.y);
		float deltaX = Mathf.Abs(to.x - from.x);
		float deltaY = Mathf.Abs(to.y - from.y);
		
		// The button is shown when the city is more than half a viewport away on either axis,
		// which puts it off screen.
		if (deltaX > (float)mViewport.x / 2 || deltaY > (float)mViewport.y / 2)
		{
			gameObject.SetActive(true);
			
			Vector3 direction = (to - from).normalized;
			float distance = Vector3.Distance(from, to);
			Vector3 euler = mArrow.transform.localEulerAngles;
			// Atan2(x, y) measures the angle from straight up. Negating it turns it into a
			// clockwise z rotation, so a city due right gives -90 degrees.
			float rotation = Mathf.Atan2(direction.x, direction.y);
			euler.z = -rotation * 180.0f / Mathf.PI;
			mArrow.transform.localEulerAngles = euler;
			
			mArrow.transform.localPosition = direction * 45;
			// Distance is in cells, with one decimal.
			mLabel.text = distance.ToString("F1") + "m";
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	private void OnClick()
	{
		AudioManager.PlayButtonSound();
		BigMapMainCityInfoListValue main = mModel.GetMainCity();
		BigMapModel.Point pos = new BigMapModel.Point(main.x, main.y);
		// The map listens for "MoveToCell" and gets the main city cell as the target.
		mModel.NotifyAnObserver("MoveToCell", pos);
	}
}
