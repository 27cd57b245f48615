/*
 * Plain, non-serialized wrapper adding a selection flag and a power value to a HeroValue.
 */
using UnityEngine;

public class BigMapHeroValue
{
	public HeroValue hero;
	
	public bool isSelected;
	
	public int power;
}
