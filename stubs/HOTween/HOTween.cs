// Stand-in for the HOTween tween library (not served by any package registry): HOTween.To changes a
// named field or property of its target over some seconds as the engine's frames pass (a string is
// typed in character by character), then calls the OnStepComplete callback. Not the library's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback ();
	}

	public class TweenParms
	{
		internal string property;
		internal object endValue;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop (string name, object endValue)
		{
			property = name;
			this.endValue = endValue;
			return this;
		}

		public TweenParms OnStepComplete (TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public class Tweener
	{
		internal object target;
		internal float duration, elapsed;
		internal TweenParms parms;
		internal object start;

		MemberInfo Member { get { return (MemberInfo)target.GetType ().GetField (parms.property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? target.GetType ().GetProperty (parms.property); } }

		internal object Get ()
		{
			MemberInfo m = Member;
			return m is FieldInfo ? ((FieldInfo)m).GetValue (target) : ((PropertyInfo)m).GetValue (target);
		}

		void Set (object value)
		{
			MemberInfo m = Member;
			if (m is FieldInfo)
				((FieldInfo)m).SetValue (target, value);
			else
				((PropertyInfo)m).SetValue (target, value);
		}

		// true once the tween has reached its end
		internal bool Advance (float dt)
		{
			elapsed += dt;
			float t = elapsed + 1e-4f >= duration ? 1 : elapsed / duration;
			object end = parms.endValue;
			if (t >= 1)
				Set (end);
			else if (end is string)
				Set (((string)end).Substring (0, (int)(((string)end).Length * t)));
			else if (end is float)
				Set ((float)start + ((float)end - (float)start) * t);
			return t >= 1;
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener> ();

		public static Tweener To (object target, float seconds, TweenParms parms)
		{
			if (!GameObject.Find ("HOTween")) {
				tweens.Clear ();
				new GameObject ("HOTween").AddComponent<HOTweenRunner> ();
			}
			Tweener tween = new Tweener { target = target, duration = seconds, parms = parms };
			tween.start = tween.Get ();
			tweens.Add (tween);
			return tween;
		}

		public static bool IsTweening (object target)
		{
			return tweens.Exists (t => ReferenceEquals (t.target, target));
		}

		internal static void Step (float dt)
		{
			foreach (Tweener t in tweens.ToArray ()) {
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (!ReferenceEquals (o, null) && !o) {
					tweens.Remove (t);
					continue;
				}
				if (t.Advance (dt)) {
					tweens.Remove (t);
					if (t.parms.onComplete != null)
						t.parms.onComplete ();
				}
			}
		}
	}

	// the hidden object whose Update steps the tweens each frame
	public class HOTweenRunner : MonoBehaviour
	{
		void Awake () { DontDestroyOnLoad (gameObject); }
		void Update () { HOTween.Step (Time.deltaTime); }
	}
}
