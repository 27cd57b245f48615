/*
 * Protobuf-net message of seventeen integer bonuses: attack and lifts values for infantry,
 * cavalry, archer and magic types and for all types together, plus army amount and tech and design
 * burden, speed and resource values.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapAdditionValue {
	[ProtoMember (1)]
	public int infantryAttacks;
	[ProtoMember (2)]
	public int infantryLifts;
	[ProtoMember (3)]
	public int cavalryAttack;
	[ProtoMember (4)]
	public int cavalryLifts;
	[ProtoMember (5)]
	public int archerAttack;
	[ProtoMember (6)]
	public int archerLifts;
	[ProtoMember (7)]
	public int magicAttack;
	[ProtoMember (8)]
	public int magicLifts;
	/// <summary>
	/// Tags 9 and 10 sit between the per-type pairs and the all-type pair; tag numbers, not field
	/// order or names, define the wire layout.
	/// </summary>
	[ProtoMember (9)]
	public int techBurden;
	[ProtoMember (10)]
	public int techSpeed;
	[ProtoMember (11)]
	public int allArmyTypeAttack;
	[ProtoMember (12)]
	public int allArmyTypeLifts;
	[ProtoMember (13)]
	public int amountArmy;
	[ProtoMember (14)]
	public int techResource;
	[ProtoMember (15)]
	public int designSpeed;
	[ProtoMember (16)]
	public int designBurden;
	[ProtoMember (17)]
	public int designResource;
}
