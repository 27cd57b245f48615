/*
 * Plain, non-serialized record holding an id, name, float value, type and power.
 */
using UnityEngine;

public class BigMapHeroAdditionValue
{
	public int id;
	public string name;
	public float value;
	public int type;
	public int power;
}
