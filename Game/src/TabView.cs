/*
 * Base for a tab page: holds the TabData given by SetTabData and loads module prefabs from "view/"
 * or "item/" subpaths.
 */
using UnityEngine;

public class TabView : Popup
{
	protected TabData mTabData;

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public void SetTabData(TabData data)
	{
		mTabData = data;
	}

	public TabData TabData()
	{
		return mTabData;
	}

	/// <summary>
	/// Reads and writes the window's index through mTabData, so SetTabData must be called first.
	/// </summary>
	public int selectIndex { get { return mTabData.window.selectIndex; } set { mTabData.window.selectIndex = value; } }

	protected GameObject LoadViewAtModule(string name, string module)
	{
		return LoadPartAtModule(name, "view", module);
	}

	public GameObject LoadItemAtModule(string name, string module)
	{
		return LoadPartAtModule(name, "item", module);
	}

	protected GameObject LoadPartAtModule(string name, string part, string module)
	{
		// Example: LoadItemAtModule("X", "M") loads "item/X" from module M.
		return AssetManager.LoadAtModule(part + "/" + name, module);
	}
}
