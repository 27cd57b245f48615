/*
 * Wraps a Model passed to InitLSharp and forwards every observer and notification call, and
 * Destroy, straight to it, so InitLSharp must run before any of them.
 */
using System;
using UnityEngine;


namespace SLGLibrary
{
	class LSharpModel
	{
		protected Model mModel;
		/// <summary>
		/// Data that is not a Model leaves mModel null, and each forwarding method then throws when
		/// used.
		/// </summary>
		protected virtual void InitLSharp(object data)
		{
			mModel = data as Model;
		}

		public void AddObserver(string name, NotificationObserver observer)
		{
			mModel.AddObserver(name,observer);
		}

		public void RemoveObserver(string name, NotificationObserver observer)
		{
			mModel.RemoveObserver(name, observer);
		}
		
		public void RemoveObserver(string name)
		{
			mModel.RemoveObserver(name);
		}
		
		public void RemoveAllObserver()
		{
			mModel.RemoveAllObserver();
		}
		
		public void AddOnceObserver(string name, NotificationObserver observer)
		{
			mModel.AddOnceObserver(name, observer);
		}
		
		public void RemoveOnceObserver(string name)
		{
			mModel.RemoveOnceObserver(name);
		}
		
		public void NotifyAnObserver(string name, System.Object data = null)
		{
			mModel.NotifyAnObserver(name, data);
		}
		
		public bool HasObserver(string name)
		{
			return mModel.HasObserver(name);
		}
		
		public bool HasOnceObserver(string name)
		{
			return mModel.HasOnceObserver(name);
		}
		
		public virtual void Destroy()
		{
			mModel.Destroy();
		}
	}
}
