/*
 * Destroys its own GameObject lifeTime seconds after Start, as long as isAuto is set.
 */
using UnityEngine;

public class UIAutoDestroy : MonoBehaviour {
	public bool isAuto = true;
	public float lifeTime = 2;

	protected virtual void Start()
	{
		if (isAuto)
		{
			GameObject.Destroy(gameObject, lifeTime);
		}
	}
}
