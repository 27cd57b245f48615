/*
 * Setting config row holding a key, id, open state, name and type.
 */
using UnityEngine;

[TConfigPath("XMLTsetconfig")]
public class XmlSetConfig
{
	public string key;

	public int id;

	public int open_state;

	public string name;

	public int type;
}
