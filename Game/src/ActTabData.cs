/*
 * Tab entry that adds an id, start and end time text, and a description to the TabData fields.
 */
using UnityEngine;

public class ActTabData : TabData
{
	public int id;
	public string stime;
	public string etime;
	public string desc;
}
