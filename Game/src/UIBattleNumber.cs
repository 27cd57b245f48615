/*
 * Shows a floating number through a NumberSprite, raises it 100 units and fades it, then destroys
 * it. A live count stacks panel depths upward from 210.
 */
using UnityEngine;

public class UIBattleNumber : MonoBehaviour
{
	private static int count = 0;
	
	public UIPanel panel;
	
	public NumberSprite numberSprite;
	
	protected void Start()
	{
		panel.depth = 210 + count;
		
		count++;
	}

	protected void OnDestroy()
	{
		count--;
	}

	public void SetNumber(string value,string prefix)
	{
		numberSprite.prefix = prefix;
		
		numberSprite.Number = value;
	}

	public void StartTween(float timeScale)
	{
		Vector3 pos = this.transform.localPosition + new Vector3(0,100,0);
		
		// The rise target is relative to the current position, and its 1 second duration is not
		// divided by timeScale.
		TweenPosition move = TweenPosition.Begin(this.gameObject,1f,pos);
		
		move.delay = 0.1f/timeScale;
		
		TweenAlpha fadeout = TweenAlpha.Begin(this.gameObject,0.5f/timeScale,0);
		
		fadeout.delay = 0.5f/timeScale;
		
		EventDelegate.Add(fadeout.onFinished,()=>{
			
			Destroy(this.gameObject);
		},true);
	}
}
