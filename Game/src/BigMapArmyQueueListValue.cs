/*
 * Client-side wrapper, not a protobuf contract, adding return, empty and lock flags and an open
 * level to one queue entry.
 */
using ProtoBuf;
using UnityEngine;

public class BigMapArmyQueueListValue{
	public BigMapArmyQueueValue queue;
	public bool isReturn;
	public bool isEmpty;
	public bool isLock;
	public int open_level;
}
