// Stand-in for the Unity engine: a Java object on the Android side of the app. There is no Java
// here; the host stands in for it by printing each call, as "android: CLASS.METHOD(ARGS)".
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string javaClass;

		public AndroidJavaObject(string className, params object[] args)
		{
			javaClass = className;
		}

		public void Call(string methodName, params object[] args)
		{
			string[] shown = new string[args == null ? 0 : args.Length];
			for (int i = 0; i < shown.Length; i++) {
				shown[i] = args[i] == null ? "null" : Convert.ToString(args[i], CultureInfo.InvariantCulture);
			}
			Console.WriteLine("android: " + javaClass + "." + methodName + "(" + string.Join(", ", shown) + ")");
		}
	}
}
