/*
 * Plays a skill banner: hero body art and decorative strips slide in, the skill icon and name
 * appear, and after a hold everything slides out and the object is destroyed. Each tween's
 * duration is moveTime divided by timeScale, so a timeScale of 2 turns the 0.5s moves into 0.25s.
 */
using UnityEngine;

public class UIBattleFeiPing : MonoBehaviour
{

	/// <summary>
	/// Counts the banners that are alive, so each new panel gets depth 220 plus count and its body
	/// one more. That puts newer banners above older ones.
	/// </summary>
	private static int count = 0;

	

    private static Vector3 START = new Vector3(0, -300);
	
	private static Vector3 STADY = new Vector3(0, -100);
	
	private static Vector3 END = new Vector3(0, 100);
	
	public UIPanel panel;
	
	public UIPanel body;
	
	public UITexture texture;
	
	public GameObject top;
	
	public GameObject bottom;
	 
	public GameObject iconBg;
	
	public UISprite skill;
	
	public UISprite skillBorder;
	
	public UILabel skillName;
	
	public float stayTime = 1.5f;
	
	public float moveTime = 0.5f;




	protected void Start()
	{
		panel.depth = 220 + count;
		body.depth = panel.depth + 1;
		count++;
    }
	
	protected void OnDestroy()
	{
		count--;
	}
	
	/// <summary>
	/// The skill sprite comes from source_id, the border from "item_" plus quality_lv, and the body
	/// texture path from "b" plus heroId. The body moves from START to STADY, the icon strip from x
	/// -1280 to 0, and top and bottom come in from opposite corners while fading in.
	/// </summary>
	public void PlayTween(int heroId,XmlSkill xml,float timeScale)
	{
		skill.spriteName = xml.source_id.ToString();
		
		skillName.text = xml.name;
		
		skillBorder.spriteName = "item_"+xml.quality_lv;
		
		texture.mainTexture = AssetManager.LoadTexture(AssetURI.GetHeroBodyPath("b"+heroId));
		
		TweenPosition enter = TweenPosition.Begin(body.gameObject,moveTime/timeScale,STADY);
		
		TweenPosition.Begin(iconBg,moveTime/timeScale,new Vector3(0,-180)).from = new Vector3(-1280,-180);
		
		enter.from = START;
		
		enter.method = UITweener.Method.EaseOut;
		
		TweenAlpha.Begin(body.gameObject,moveTime/timeScale,1).from = 0;
		
		TweenPosition _top = TweenPosition.Begin(top,moveTime/timeScale,new Vector3(250,200));
		
		_top.from = new Vector3(-750,-800);
		
		_top.method = UITweener.Method.EaseOut;
		
		TweenAlpha.Begin(top,moveTime/timeScale,1).from = 0;
		
		TweenPosition _bottom = TweenPosition.Begin(bottom,moveTime/timeScale,new Vector3(-250,-200));
		
		_bottom.from = new Vector3(750,800);
		
		_bottom.method = UITweener.Method.EaseOut;
		
		TweenAlpha.Begin(bottom,moveTime/timeScale,1).from = 0;
		
		
		
		
		// Runs when the bottom strip arrives. It shows the skill icon and name, then after the
		// stay delay sends the body, icon strip, top and bottom out. The object is destroyed when
		// the bottom's exit ends.
		EventDelegate.Add(_bottom.onFinished,()=>{
			
			TweenPosition exit = TweenPosition.Begin(body.gameObject,moveTime/timeScale,END);
			
			exit.method = UITweener.Method.EaseIn;
			
			exit.delay = stayTime/timeScale;
			
			TweenPosition.Begin(iconBg,moveTime/timeScale,new Vector3(1280,-180)).delay = stayTime/timeScale;

			skill.gameObject.SetActive(true);

			skillName.gameObject.SetActive(true);

			TweenAlpha.Begin(body.gameObject,moveTime/timeScale,0).delay = stayTime;
			
			TweenPosition __top = TweenPosition.Begin(top,moveTime/timeScale,new Vector3(900,850));
			
			__top.method = UITweener.Method.EaseIn;
			
			__top.delay = stayTime/timeScale;
			
			TweenAlpha.Begin(top,moveTime/timeScale,0).delay = stayTime;
			
			TweenPosition __bottom = TweenPosition.Begin(bottom,moveTime/timeScale,new Vector3(-900,-850));
			
			__bottom.method = UITweener.Method.EaseIn;
			
			__bottom.delay = stayTime/timeScale;
			
			TweenAlpha.Begin(bottom,moveTime/timeScale,0).delay = stayTime;
			
			EventDelegate.Add(__bottom.onFinished,()=>{
				
				Destroy(this.gameObject);
				
			},true);
			
		},true);
	}
	
}
