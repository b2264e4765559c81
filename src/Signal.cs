/*
 * An event that calls methods by name. Each target is a GameObject plus a method name, added with
 * AddTarget and taken out with RemoveTarget or RemoveAllTargets. Invoke sends the method name to
 * every live target with SendMessage; Invoke(sender) hands the sender to the method, so a button's
 * handler looks like "void OnClick(UIButton b)". A target method without a parameter is called
 * without it. The same (GameObject, method) pair is held once. Targets may be removed from inside
 * a handler: Invoke walks a copy of the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SBS.Core
{
	[System.Serializable]
	public class Signal
	{
		[System.Serializable]
		public class Target
		{
			public GameObject gameObject;
			public string method;
		}

		public List<Target> targets = new List<Target>();

		public void AddTarget(GameObject kGameObject, string strMethod)
		{
			foreach (Target kTarget in targets)
			{
				if (kTarget.gameObject == kGameObject && kTarget.method == strMethod)
				{
					return;
				}
			}
			Target kNew = new Target();
			kNew.gameObject = kGameObject;
			kNew.method = strMethod;
			targets.Add(kNew);
		}

		public void RemoveTarget(GameObject kGameObject)
		{
			targets.RemoveAll(delegate(Target kTarget) { return kTarget.gameObject == kGameObject; });
		}

		public void RemoveAllTargets()
		{
			targets.Clear();
		}

		public void Invoke()
		{
			Invoke(null);
		}

		public void Invoke(object kSender)
		{
			Target[] aTargets = targets.ToArray();
			for (int i = 0; i < aTargets.Length; i++)
			{
				// a destroyed target compares equal to null and is skipped
				if (aTargets[i].gameObject != null)
				{
					aTargets[i].gameObject.SendMessage(aTargets[i].method, kSender, SendMessageOptions.RequireReceiver);
				}
			}
		}
	}
}
