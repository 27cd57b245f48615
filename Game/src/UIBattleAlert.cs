/*
 * Shows a short battle alert of type Miss, Back, Add, Sub, Crit, Skill or Talent, animates it, and
 * destroys it when the animation ends. SetData chooses the colour, text and tween from the type,
 * and each tween chain ends by destroying the object. A shared static counter stacks the draw
 * depths of alerts that are alive at the same time, so newer ones draw above older ones.
 */
using UnityEngine;

public class UIBattleAlert : MonoBehaviour
{
	/// <summary>
	/// Shared depth counter. Each alert puts its background at count-1 and its labels at count,
	/// then increments it: the first alert uses 51 and 52, the next uses 52 and 53. OnDestroy
	/// decrements it.
	/// </summary>
	private static int count = 52;
	
	public enum Type
	{
		Miss,
		Add,
		Sub,
		Crit,
		Skill,
		Talent,
        Back
	}
	

	
	public UISprite background;
	
	public UILabel lbTitle;
	
	public UILabel lbName;
	
	private UIBattleAlert.Type mType = UIBattleAlert.Type.Sub; 
	
	
	protected void Start()
	{
		background.depth = count - 1;
		lbTitle.depth = count;
		lbName.depth = count;
		count++;
	}
	
	protected void OnDestroy ()
	{
		count--;
	}
	
	/// <summary>
	/// Miss, Back and Crit take their text from XmlModel.GetLanguage, with Crit appending "-" and
	/// the given text. Add and Sub put "+" or "-" before the text. Skill and Talent show the
	/// background and title, copy the title gradient onto the name, place the name 30 units lower,
	/// and hold for 2 seconds.
	/// </summary>
	public void SetData(UIBattleAlert.Type type,string text)
	{
		mType = type;

          switch (mType)
          {
                case Type.Miss:

                    lbName.color = Color.red;
                    lbName.text = XmlModel.GetLanguage("battle_miss");
                    StartNormalTween();

                     break;

                case Type.Back:

                    lbName.color = Color.yellow;
                    lbName.text = XmlModel.GetLanguage("battle_fanji");
                    StartNormalTween();

                    break;

                case Type.Add:

                    lbName.color = Color.green;
                    lbName.text = "+" + text;
                    StartNormalTween();

                    break;

                case Type.Sub:

                    lbName.color = Color.red;
                    lbName.text = "-" + text;
                    StartNormalTween();

                    break;

                case Type.Crit:

                    lbName.color = Color.yellow;
                    lbName.text = XmlModel.GetLanguage("battle_baoji") + "-" + text;
                    StartNormalTween();

                    break;

                case Type.Skill:

                    background.gameObject.SetActive(true);

                    lbTitle.gameObject.SetActive(true);

                    lbTitle.gradientTop = ColorConfig.HexToRgb("67efff");

                    lbTitle.gradientBottom = ColorConfig.HexToRgb("0070ef");

                    lbTitle.text = XmlModel.GetLanguage("battle_skill");

                    lbName.gradientTop = lbTitle.gradientTop;

                    lbName.gradientBottom = lbTitle.gradientBottom;

                    lbName.transform.localPosition = new Vector3(0,-30);

                    lbName.text = text;

                    StartSkillTween(2f);

                    break;

                case Type.Talent:

                    background.gameObject.SetActive(true);

                    lbTitle.gameObject.SetActive(true);

                    lbTitle.gradientTop = ColorConfig.HexToRgb("ffef40");

                    lbTitle.gradientBottom = ColorConfig.HexToRgb("ed7500");

                    lbTitle.text = XmlModel.GetLanguage("battle_talent");

                    lbName.gradientTop = lbTitle.gradientTop;

                    lbName.gradientBottom = lbTitle.gradientBottom;

                    lbName.transform.localPosition = new Vector3(0, -30);

                    lbName.text = text;

                    StartSkillTween(2f);

                    break;
          }
	}


	/// <summary>
	/// Scales from 0 up to 1.5 in 0.2s, then settles to 1 in 0.1s. It then moves to local (0,100,0)
	/// over life after a 0.1s delay and fades during the second half of life; with life 1, the fade
	/// runs from 0.5s to 1s. The object is destroyed when the fade ends.
	/// </summary>
	public void StartNormalTween(float life = 1)
	{
		this.transform.localScale = Vector3.zero;

		TweenScale enlarge = TweenScale.Begin (this.gameObject,0.2f,new Vector3(1.5f,1.5f,1f));
		
		enlarge.method = UITweener.Method.EaseOut;
		EventDelegate.Add(enlarge.onFinished,delegate {

			TweenScale revert = TweenScale.Begin (this.gameObject,0.1f,Vector3.one);
			
			revert.method = UITweener.Method.EaseIn;
			
			EventDelegate.Add(revert.onFinished,()=>{
				
				TweenPosition move =TweenPosition.Begin(this.gameObject,life,new Vector3(0,100,0));
				
				
				move.delay = 0.1f;
				
				TweenAlpha fadeout = TweenAlpha.Begin(this.gameObject,life*0.5f,0f);
				
				fadeout.from = 1f;
				
				fadeout.delay = life*0.5f;
				
				EventDelegate.Add(fadeout.onFinished,()=>{
					
					Destroy(this.gameObject);
				},true);
				
			},true);
			
		},true);
	} 
	
	/// <summary>
	/// Fades in and moves to local (0,100,0) in 0.2s. It then waits stady seconds, fades out and
	/// moves to (0,200,0) over 0.5s, and is destroyed when that move ends.
	/// </summary>
	public void StartSkillTween(float stady = 1f)
	{
		
		TweenAlpha appear = TweenAlpha.Begin(this.gameObject,0.2f,1);
		
		appear.from = 0f;
		
		appear.method = UITweener.Method.EaseOut;
		
		TweenPosition move = TweenPosition.Begin(this.gameObject,0.2f,new Vector3(0,100,0));
		
		move.method = UITweener.Method.EaseOut;
		
		EventDelegate.Add(move.onFinished,()=>{
			
			TweenAlpha vanish = TweenAlpha.Begin(this.gameObject,0.5f,0);
			
			vanish.method = UITweener.Method.Linear;
			
			vanish.delay = stady;
			
			vanish.from = 1;
			
			TweenPosition position = TweenPosition.Begin(this.gameObject,0.5f,new Vector3(0,200,0));
			
			position.method = UITweener.Method.Linear;

			position.delay = stady;
			
			EventDelegate.Add(position.onFinished,()=>{
				
				Destroy(this.gameObject);
				
			},true);
			
		},true);
	}
	
	/// <summary>
	/// The title slides in from x 100 and the name from x -100, both to x 0, while the background
	/// fades in over 0.2s. Once the background is in, both slide out the opposite way after 1s and
	/// fade after 1.1s. The object is destroyed when the name's exit ends.
	/// </summary>
	public void StartEffectTween()
	{
		
		TweenAlpha.Begin(lbTitle.gameObject,0.1f,1).from = 0;
		
		TweenPosition begintitle = TweenPosition.Begin(lbTitle.gameObject,0.2f,new Vector3(0,20,0));
		
		begintitle.from = new Vector3(100,20,0);
		
		begintitle.method = UITweener.Method.EaseOut;
		
		lbTitle.gameObject.SetActive(true);
		
		TweenAlpha.Begin(lbName.gameObject,0.1f,1).from = 0;
		
		TweenPosition beginname = TweenPosition.Begin(lbName.gameObject,0.2f,new Vector3(0,-30,0));
		
		beginname.from = new Vector3(-100,-30,0);
		
		beginname.method = UITweener.Method.EaseOut;
		
		background.gameObject.SetActive(true);

		TweenAlpha appear = TweenAlpha.Begin(background.gameObject,0.2f,1);
		
		appear.from = 0f;
		
		appear.method = UITweener.Method.EaseOut;
		
		EventDelegate.Add(appear.onFinished,()=>{
			
			TweenAlpha.Begin(lbTitle.gameObject,0.1f,0).delay = 1.1f;
			
			TweenPosition endtitle = TweenPosition.Begin(lbTitle.gameObject,0.2f,new Vector3(-100,20,0));
			
			endtitle.from = new Vector3(0,20,0);
			
			endtitle.method = UITweener.Method.EaseIn;
			
			endtitle.delay = 1f;
			
			TweenAlpha.Begin(lbName.gameObject,0.1f,0).delay = 1.1f;
			
			TweenPosition endname = TweenPosition.Begin(lbName.gameObject,0.2f,new Vector3(100,-30,0));
			
			endname.from = new Vector3(0,-30,0);
			
			endname.method = UITweener.Method.EaseIn;
			
			endname.delay = 1f;
			
			EventDelegate.Add(endname.onFinished,()=>{
				
				Destroy(this.gameObject);
				
			},true);
			
		},true);
	}
	
}
