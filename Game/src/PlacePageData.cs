/*
 * Tracks a city id, current page and selection for paging.
 */
using UnityEngine;

public class PlacePageData {
	public int cityId;  // 心城id
	public int page;    // 当前页
	public bool isSelected; // 是否选择

    public PlacePageData() { }
}
