/*
 * Holds a friend's name and whether that list entry is selected.
 */
using UnityEngine;

public class FBFriendValue {
	public bool isSelect;
	public string name;
	
	public FBFriendValue(){}
}
