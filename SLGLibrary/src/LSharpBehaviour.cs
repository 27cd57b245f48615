/*
 * Base for script-side behaviours that take their Unity object access from a hosting
 * MonoBehaviour, passed in through InitLSharp.
 */
using UnityEngine;

namespace SLGLibrary
{
	internal class LSharpBehaviour {
		protected MonoBehaviour mScript;
		protected virtual void InitLSharp(object data) {
			mScript = data as MonoBehaviour;
		}

		protected virtual void Start() {

		}

		protected virtual void OnDestroy() {
			
		}

		
		/// <summary>
		/// Valid only after InitLSharp has stored a MonoBehaviour.
		/// </summary>
		protected GameObject gameObject {
			get {
				return mScript.gameObject;
			}
		}

		protected Transform transform {
			get {
				return mScript.transform;
			}
		}
	}
}
