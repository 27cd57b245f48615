/*
 * Holds a username and password string pair, with no protobuf contract attributes.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

public class AccountValue
{
	public string username;
	
	public string password;
}
