/*
 * Plain, non-serialized pairing of a heroes string with a soldier array.
 */
using UnityEngine;

public class BigMapUserDetailValue
{
	public string heroes;
	public BigMapSoldierInfoValue[] soldiers;
}
