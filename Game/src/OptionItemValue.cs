/*
 * Plain data for one ranking tab: type index, own rank and highlight flag.
 */
using UnityEngine;



public class OptionItemValue 
{
	public int type;
	public int ranking;
	public bool isLight;
}
