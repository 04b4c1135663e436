// Stand-in for the Unity engine: curves, clips and the Animation component that plays them. A
// playing clip writes its curves' values, each frame, to the fields they name, until the clip's
// length has passed in Time.time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationCurve
	{
		private float timeStart, valueStart, timeEnd, valueEnd;

		/// <summary>
		/// A straight line from valueStart at timeStart to valueEnd at timeEnd.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.timeStart = timeStart;
			curve.valueStart = valueStart;
			curve.timeEnd = timeEnd;
			curve.valueEnd = valueEnd;
			return curve;
		}

		/// <summary>
		/// The value at time, held at the end keys outside them.
		/// </summary>
		public float Evaluate(float time)
		{
			float t = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
			return valueStart + (valueEnd - valueStart) * t;
		}

		internal float end {
			get { return timeEnd; }
		}
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<Tuple<string, Type, string, AnimationCurve>> curves = new List<Tuple<string, Type, string, AnimationCurve>>();

		/// <summary>
		/// Animates the field named by propertyName (a dotted path such as "position.x") of the
		/// component of that type on the child at relativePath.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(Tuple.Create(relativePath, type, propertyName, curve));
		}

		public float length {
			get {
				float longest = 0f;
				foreach (Tuple<string, Type, string, AnimationCurve> c in curves) {
					longest = Math.Max(longest, c.Item4.end);
				}
				return longest;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		private AnimationClip playing;
		private float playStart;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public void Play(string animation)
		{
			playing = clips[animation];
			playStart = Time.time;
		}

		public bool isPlaying {
			get { return playing != null && Time.time - playStart < playing.length; }
		}

		void Update()
		{
			if (playing == null) {
				return;
			}
			AnimationClip clip = playing;
			float elapsed = Time.time - playStart;
			if (elapsed >= clip.length) {
				// The end: the final values, once.
				playing = null;
			}
			foreach (Tuple<string, Type, string, AnimationCurve> c in clip.curves) {
				Transform target = transform.Find(c.Item1);
				if (target != null) {
					set(target.GetComponent(c.Item2), c.Item3.Split('.'), 0, c.Item4.Evaluate(elapsed));
				}
			}
		}

		/// <summary>
		/// Sets the field at path[index..] inside obj and gives obj back; a struct on the way is a
		/// copy, so it is written back.
		/// </summary>
		private static object set(object obj, string[] path, int index, float value)
		{
			FieldInfo field = obj.GetType().GetField(path[index]);
			field.SetValue(obj, index == path.Length - 1 ? value : set(field.GetValue(obj), path, index + 1, value));
			return obj;
		}
	}
}
