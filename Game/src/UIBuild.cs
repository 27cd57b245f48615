using System;
using UnityEngine;

/// <summary>
/// 城池建筑
/// </summary>
public class UIBuild : UIScriptBehaviour
{
    /// <summary>
    /// 数据
    /// </summary>
	public new object data { get { return mData; } }
	
	/// <summary>
	/// 信息框
	/// </summary>
	protected GameObject mInfo;
	
	/// <summary>
	/// 名称
	/// </summary>
	protected UILabel mLbName;
	
	/// <summary>
	/// 等级
	/// </summary>
	protected UILabel mLbLevel;
	
	/// <summary>
	/// 建筑
	/// </summary>
	protected UISprite mBuild;
	
	/// <summary>
	/// 金色渐变
	/// </summary>
	protected TweenColor mTweenColor;
	
	/// <summary>
	/// 按钮效果
	/// </summary>
	protected UIButtonColor mButtonColor;
	
	/// <summary>
	/// 建筑配置信息
	/// </summary>
	protected XmlBuild mXml;
	
	/// <summary>
	/// 启动
	/// </summary>
	protected override void Start() {
		mInfo = UnityHelper.GetObject(transform, "Info");
		mLbName = UnityHelper.GetLabel(mInfo.transform, "lbName");
		mLbLevel = UnityHelper.GetLabel(mInfo.transform, "lbLevel");
		mBuild = UnityHelper.GetSprite(transform, "Sprite");
		
		mButtonColor = GetComponent<UIButtonColor>();
		if (mButtonColor == null)
		    mButtonColor = gameObject.AddComponent<UIButtonColor>();
		
		UIEventListener.Get(gameObject).onClick = OnClickBuild;
		
		base.Start();
	}
	
	/// <summary>
	/// 建筑信息
	/// </summary>
	public XmlBuild xml { get { return mXml; } set { mXml = value; InvalidNow(); } }
	
	/// <summary>
	/// 点击建筑
	/// </summary>
	/// <param name='go'>
	/// 点击对象
	/// </param>
	protected virtual void OnClickBuild(GameObject go) {
		AudioManager.PlayButtonSound();
	}
	
	/// <summary>
	/// 设置渐变颜色
	/// </summary>
	/// <param name='visable'>
	/// 是否显示
	/// </param>
	public void SetTweenColor(bool visable)
	{
		// The button's own hover/press tint is switched off while the glow tween drives the sprite
		// colour, so the two don't fight.
		mButtonColor.enabled = !visable;
		
		if (visable)
		{
			mTweenColor = TweenColor.Begin(mBuild.gameObject,
			    0.7f, new Color(0.5f, 0.5f, 0.5f));
		    mTweenColor.method = UITweener.Method.EaseInOut;
		    mTweenColor.style = UITweener.Style.PingPong;
		}
		else
		{
			// This branch uses the tween made by an earlier call with true. The sprite is reset to
			// white so it doesn't stay mid-fade.
			mTweenColor.enabled = visable;
			mBuild.color = Color.white;
		}
	}
	
	/// <summary>
	/// 获取建筑图片
	/// </summary>
	/// <param name='skin'>
	/// 图片配置
	/// </param>
	/// <param name='level'>
	/// 等级
	/// </param>
	protected string GetBuildSprite(string skin, int level)
	{
		// skin is a comma list of "minLevel|sprite" pairs. The last pair whose minLevel is at or
		// below level wins. With the sample below, level 4 gives Ba_3_01_1_05, and a level under
		// the first threshold gives an empty string.
		string sp = string.Empty;
		
		//0|Ba_3_01_3_05,3|Ba_3_01_1_05,5|Ba_3_01_3_05
		if (skin != string.Empty)
		{
			string[] skins = skin.Split(',');
			for (int i = 0; i < skins.Length; i++)
			{
				if (skins[i] == string.Empty) continue;
				
				string[] lvAndSp = skins[i].Split('|');
				// Stopping at the first larger threshold assumes the pairs are in ascending level
				// order.
				if (level < int.Parse(lvAndSp[0])) 
				    break;
				else 
				    sp = lvAndSp[1];
			}
		}

		return sp;
	}
}
