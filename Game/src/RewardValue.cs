/*
 * Pairs an XmlSevenTasks row with progress, claimability and an enabled flag.
 */
using UnityEngine;

public class RewardValue {
	public int ratio; // 比率 分子
	public int finish; // 是否可领取 1--可领取  0---不可领取
	public bool isEnable;

	public XmlSevenTasks xml;

	public RewardValue(XmlSevenTasks xml, bool isEnable = true){
		this.xml = xml;
		this.isEnable = isEnable;
	}
}
