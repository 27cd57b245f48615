/*
 * Plain holder, filled in full by its constructor, that links a toggle name and a selected flag to
 * a Unity page object.
 */
using ProtoBuf;
using UnityEngine;

public class TogglePageValue
{
	public TogglePageValue(string name,bool isSelect,GameObject page)
	{
		this.name = name;
		this.isSelect = isSelect;
		this.page = page;
	}
	public string name;
	public GameObject page;
	public bool isSelect;
}
