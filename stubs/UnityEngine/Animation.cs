// Stand-in for the Unity engine: curves, clips and the Animation component that plays them. A
// playing clip writes its curves' values, each frame, to the members they name, until the clip's
// length has passed in Time.time.
using System;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationCurve
	{
		// Key times, ascending, and the value at each.
		private float[] times = new float[0];
		private float[] values = new float[0];

		public AnimationCurve() {}

		/// <summary>
		/// A straight line from valueStart at timeStart to valueEnd at timeEnd.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve curve = new AnimationCurve();
			if (timeEnd < timeStart) {
				curve.times = new float[] { timeEnd, timeStart };
				curve.values = new float[] { valueEnd, valueStart };
			} else {
				curve.times = new float[] { timeStart, timeEnd };
				curve.values = new float[] { valueStart, valueEnd };
			}
			return curve;
		}

		/// <summary>
		/// The value at time: linear between the keys around it, the first or last key's value
		/// outside them, 0 for a curve without keys.
		/// </summary>
		public float Evaluate(float time)
		{
			int count = times.Length;
			if (count == 0) {
				return 0f;
			}
			if (time <= times[0]) {
				return values[0];
			}
			if (time >= times[count - 1]) {
				return values[count - 1];
			}
			int i = 1;
			while (times[i] < time) {
				i++;
			}
			float span = times[i] - times[i - 1];
			if (span <= 0f) {
				return values[i];
			}
			float t = (time - times[i - 1]) / span;
			return values[i - 1] + (values[i] - values[i - 1]) * t;
		}

		/// <summary>
		/// The time of the last key (0 without keys).
		/// </summary>
		internal float endTime {
			get { return times.Length == 0 ? 0f : times[times.Length - 1]; }
		}
	}

	public sealed class AnimationClip : Object
	{
		internal sealed class Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		internal Binding[] bindings = new Binding[0];

		public AnimationClip() {}

		/// <summary>
		/// Animates the member named by propertyName (a dotted path such as "position.x") of the
		/// component of that type on the object at relativePath. A second curve for the same
		/// member replaces the first; a null curve removes it.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			string path = relativePath ?? string.Empty;
			int found = -1;
			for (int i = 0; i < bindings.Length; i++) {
				Binding b = bindings[i];
				if (b.path == path && b.type == type && b.property == propertyName) {
					found = i;
				}
			}
			Binding made = new Binding { path = path, type = type, property = propertyName, curve = curve };
			if (curve == null) {
				if (found >= 0) {
					Binding[] fewer = new Binding[bindings.Length - 1];
					Array.Copy(bindings, 0, fewer, 0, found);
					Array.Copy(bindings, found + 1, fewer, found, bindings.Length - found - 1);
					bindings = fewer;
				}
			} else if (found >= 0) {
				bindings[found] = made;
			} else {
				Array.Resize(ref bindings, bindings.Length + 1);
				bindings[bindings.Length - 1] = made;
			}
		}

		/// <summary>
		/// Seconds: the end of its longest curve.
		/// </summary>
		public float length {
			get {
				float longest = 0f;
				foreach (Binding b in bindings) {
					longest = Math.Max(longest, b.curve.endTime);
				}
				return longest;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		private AnimationClip[] clips = new AnimationClip[0];
		private string[] clipNames = new string[0];
		private AnimationClip playingClip;
		private float playStart;

		/// <summary>
		/// Adds clip under newName, replacing a clip of that name.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			int i = Array.IndexOf(clipNames, newName);
			if (i < 0) {
				i = clips.Length;
				Array.Resize(ref clips, i + 1);
				Array.Resize(ref clipNames, i + 1);
				clipNames[i] = newName;
			}
			clips[i] = clip;
		}

		/// <summary>
		/// Plays the clip of that name from its start, stopping the one playing. False when there
		/// is no such clip.
		/// </summary>
		public bool Play(string animation)
		{
			int i = Array.IndexOf(clipNames, animation);
			if (i < 0 || clips[i] == null) {
				return false;
			}
			playingClip = clips[i];
			playStart = Time.time;
			return true;
		}

		/// <summary>
		/// True while the played clip's length has not yet passed.
		/// </summary>
		public bool isPlaying {
			get { return playingClip != null && Time.time - playStart < playingClip.length; }
		}

		void Update()
		{
			if (playingClip == null) {
				return;
			}
			AnimationClip clip = playingClip;
			float elapsed = Time.time - playStart;
			if (elapsed >= clip.length) {
				// The end: the final values, once.
				elapsed = clip.length;
				playingClip = null;
			}
			foreach (AnimationClip.Binding b in clip.bindings) {
				apply(b, b.curve.Evaluate(elapsed));
			}
		}

		private void apply(AnimationClip.Binding binding, float value)
		{
			Transform target = null;
			if (binding.path.Length > 0) {
				target = transform.Find(binding.path);
			}
			if (target == null && (binding.path.Length == 0 || binding.path == gameObject.name)) {
				target = transform;
			}
			if (target == null || binding.type == null) {
				return;
			}
			object owner;
			if (binding.type == typeof(GameObject)) {
				owner = target.gameObject;
			} else {
				owner = target.GetComponent(binding.type);
			}
			if (owner == null || binding.property == null) {
				return;
			}
			setMember(owner, binding.property.Split('.'), 0, value);
		}

		/// <summary>
		/// Sets the member at path[index..] inside obj to value and returns obj. A struct on the
		/// way is read, changed and written back, since it is a copy.
		/// </summary>
		private static object setMember(object obj, string[] path, int index, float value)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			Type type = obj.GetType();
			FieldInfo field = type.GetField(path[index], flags);
			PropertyInfo property = field == null ? type.GetProperty(path[index], flags) : null;
			if (field == null && (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)) {
				return obj;
			}
			Type memberType = field != null ? field.FieldType : property.PropertyType;
			object member;
			if (index == path.Length - 1) {
				member = convert(value, memberType);
				if (member == null) {
					return obj;
				}
			} else {
				member = field != null ? field.GetValue(obj) : property.GetValue(obj);
				if (member == null) {
					return obj;
				}
				member = setMember(member, path, index + 1, value);
				if (!memberType.IsValueType) {
					return obj;
				}
			}
			if (field != null) {
				field.SetValue(obj, member);
			} else if (property.CanWrite) {
				property.SetValue(obj, member);
			}
			return obj;
		}

		private static object convert(float value, Type type)
		{
			if (type == typeof(float)) {
				return value;
			}
			if (type == typeof(double)) {
				return (double)value;
			}
			if (type == typeof(int)) {
				return (int)Math.Round(value);
			}
			if (type == typeof(bool)) {
				return value != 0f;
			}
			return null;
		}
	}
}
