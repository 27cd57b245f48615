/*
 * Describes one server channel with its host and port; untagged plain fields, and isSelected is a
 * client-side flag.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

public class ChannelValue
{
	public int id;
	
	public string name;
	
	public string host;
	
	public int port;

	public int flag;
	
	public int state;
	
	public int hour;
	
	public int hot;
	
	public bool isSelected;
}
