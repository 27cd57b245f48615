using UnityEngine;

/// <summary>
/// 导航的辅助
/// </summary>
public class NavigationHelper {

	/// <summary>
	/// The constructor takes no arguments and sets no state, so instances carry no data.
	/// </summary>
	public NavigationHelper() {
		
	}
}
