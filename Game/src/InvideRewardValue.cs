/*
 * Wraps config rows for reward list entries and settings toggles, keeping each row next to its
 * per-entry state.
 */
using UnityEngine;

public class InvideRewardValue {
	/// <summary>
	/// Static, so one value is shared by every instance.
	/// </summary>
	public static int cur = 0;

	public int state; // 0--　不可领取　1--可以领取    2--已领取
	public XmlInvideNum xml;	
		
	/// <summary>
	/// A null row is logged but still stored, and state stays 0.
	/// </summary>
	public InvideRewardValue(XmlInvideNum xml = null){
		this.xml = xml;
		if(xml == null){
			Logger.Log("XmlInvideNum 数据类型为 null");
			
		}
	}
}

public class SetToggleValue {
	public int index;// 游戏音效语言的index值
	public XmlSetConfig xml;
		
	public SetToggleValue(XmlSetConfig xml, int index = 0){
		this.xml = xml;
		this.index = index;
	}
}
