/*
 * Shows floating battle text. Show builds a label from the BattleLabel prefab and sets its text,
 * colour and size. StartTween then pops, raises and fades the label, and destroys it at the end.
 */
using UnityEngine;

public class UIBattleLabel : MonoBehaviour
{
	/// <summary>
	/// Counts live labels. Each new label draws at depth count, so newer labels draw above older
	/// ones.
	/// </summary>
	private static int count = 0;
	
	public UILabel label;
	
	protected virtual void Start()
	{
		label.depth = count;
		
		count++;
	}

	protected virtual void OnDestroy()
	{
		count--;
	}

	/// <summary>
	/// Every duration and delay is divided by timeScale. With timeScale 2 and life 1, the pop takes
	/// 0.1s plus 0.05s, the 100 unit rise takes 0.5s, and the fade takes 0.25s after a 0.25s delay.
	/// The rise target is taken after the pop, relative to the current position.
	/// </summary>
	public virtual void StartTween(float  timeScale = 1,float life = 1)
	{
		this.transform.localScale = Vector3.zero;
		
		TweenScale enlarge = TweenScale.Begin (this.gameObject,0.2f/timeScale,new Vector3(1.5f,1.5f,1f));
		
		enlarge.method = UITweener.Method.EaseOut;
		
		EventDelegate.Add(enlarge.onFinished,delegate {
			
			TweenScale revert = TweenScale.Begin (this.gameObject,0.1f/timeScale,Vector3.one);
			
			revert.method = UITweener.Method.EaseIn;
			
			EventDelegate.Add(revert.onFinished,()=>{
				
				Vector3 pos = this.transform.localPosition + new Vector3(0,100,0);
				
				TweenPosition move = TweenPosition.Begin(this.gameObject,life/timeScale,pos);
				
				move.delay = 0.1f/timeScale;
				
				TweenAlpha fadeout = TweenAlpha.Begin(this.gameObject,life*0.5f/timeScale,0);
				
				fadeout.from = 1;
				
				fadeout.delay = life*0.5f/timeScale;
				
				EventDelegate.Add(fadeout.onFinished,()=>{
					
					Destroy(this.gameObject);
				},true);
				
			},true);
			
		},true);
	}

	/// <summary>
	/// Does the same rise and fade as StartTween with life 1, but without the pop.
	/// </summary>
	public void StartTweenNor(float timeScale)
	{
		Vector3 pos = this.transform.localPosition + new Vector3(0,100,0);
		
		TweenPosition move = TweenPosition.Begin(this.gameObject,1/timeScale,pos);
		
		move.delay = 0.1f/timeScale;
		
		TweenAlpha fadeout = TweenAlpha.Begin(this.gameObject,0.5f/timeScale,0);
		
		fadeout.from = 1;
		
		fadeout.delay = 0.5f/timeScale;
		
		EventDelegate.Add(fadeout.onFinished,()=>{
			
			Destroy(this.gameObject);
		},true);
	}

	public static void Show(string text,Color color,Transform parent,Vector3 pos, int fontSize = 45)
	{
		
		GameObject prefab = AssetManager.LoadAtModule("BattleLabel","Battle");
		
		// Does nothing if the prefab fails to load.
		if(prefab == null) return;
		
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		
		go.transform.parent = parent;
		
		// Setting parent keeps the world scale and position, so both are reset to local values
		// here.
		go.transform.localScale = Vector3.one;
		
		go.transform.localPosition = pos;
		
		UIBattleLabel battleLabel = go.GetComponent<UIBattleLabel>();
		
		battleLabel.label.color = color;
		
		battleLabel.label.text = text;

		battleLabel.label.fontSize = fontSize;
		
		battleLabel.StartTween();
	}
}
