// Stand-in for the Unity engine: the base of every engine object, with its life rules (a destroyed
// object compares equal to null), Instantiate and the searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;

		public Object() {}

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Called once when the object is destroyed; assets drop their data here.
		/// </summary>
		protected internal virtual void OnObjectDestroyed() {}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(other, null) || !ReferenceEquals(o, null)) {
				return this == o;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			Engine.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// The flag is ignored, so assets are destroyed either way, whereas Unity refuses to
			// destroy an asset unless it is true.
			Engine.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			ArrayList found = new ArrayList();
			foreach (GameObject go in Engine.SceneObjects()) {
				foreach (Component c in go.components) {
					// There are no inactive objects here; Unity leaves components on inactive
					// objects out of this search.
					if (type.IsInstanceOfType(c) && !c.destroyed) {
						found.Add(c);
					}
				}
			}
			return (Object[])found.ToArray(type);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) {}
	}
}
