/*
 * List row for one region page: it shows the city's build name with the page number, turns three
 * highlight objects on or off with isSelected, and reports clicks as "onChangeMap" with its
 * PlacePageData.
 */
using UnityEngine;

public class UIPlacePageItemRenderer : UIItemRenderer
{
	UILabel mLblName;
	GameObject back;
	GameObject left;
	GameObject right;

	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Label");
		back = UnityHelper.GetObject(transform, "BackGround");
		left = UnityHelper.GetObject(transform, "Left");
		right = UnityHelper.GetObject(transform, "Right");
		
		UIEventListener.Get(gameObject).onClick = OnClickChangeMap;

		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			PlacePageData data = mData as PlacePageData;
			// cityId holds the place_id, which is used here as the XmlBuild key to get the
			// displayed name.
			XmlBuild cityData = XmlModel.Get<XmlBuild>(data.cityId);
			mLblName.text = cityData.name + "    " + data.page.ToString() + XmlModel.GetLanguage("place_qu");
			if (data.isSelected)
			{
				back.SetActive(true);
				left.SetActive(true);
				right.SetActive(true);
			}
			else
			{
				back.SetActive(false);
				left.SetActive(false);
				right.SetActive(false);
			}
		}
	}

	void OnClickChangeMap(GameObject go)
	{
		eventHandler("onChangeMap", mData);
	}
}
