// Stand-in for the Unity engine: time, screen, input, the application and the log. The host sets
// the screen size and the input of each frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static float frameTime;
		private static float lastFrameTime;
		private static int frames;

		public static float fixedDeltaTime = 0.02f;

		internal static void beginFrame()
		{
			lastFrameTime = frameTime;
			frameTime = realtimeSinceStartup;
			frames++;
		}

		public static float time {
			get { return frameTime; }
		}

		public static float deltaTime {
			get { return frames <= 1 ? 0f : frameTime - lastFrameTime; }
		}

		public static float realtimeSinceStartup {
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		public static int frameCount {
			get { return frames; }
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		public static string persistentDataPath = string.Empty;
		public static string temporaryCachePath = string.Empty;
		public static int loadedLevel;
		public static int targetFrameRate;
		public static bool quitRequested;

		public static RuntimePlatform platform {
			// Always reports Android, whatever the host runs on; Unity returns the platform the
			// player actually runs on.
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return Engine.RequestLevel(index);
		}

		/// <summary>
		/// There is no browser: the host prints the address.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("open url: " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("application quit");
			quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void LogException(Exception exception)
		{
			// Prints only the type name and message, with no stack trace, which Unity's console
			// log includes.
			Console.WriteLine("exception: " + exception.GetType().Name + ": " + exception.Message);
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		/// <summary>
		/// Set by the host for the coming frame.
		/// </summary>
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition = Vector3.zero;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount {
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButtonDown(int button)
		{
			// Always false because no mouse state is kept here; Unity reports whether the button
			// went down or up this frame.
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		internal static void endFrame()
		{
			keysDown.Clear();
		}
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		public static Camera main {
			get {
				foreach (Camera c in allCameras) {
					if (c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		public static Camera[] allCameras {
			get {
				List<Camera> found = new List<Camera>();
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera))) {
					if (c.enabled) {
						found.Add(c);
					}
				}
				return found.ToArray();
			}
		}

		public Matrix4x4 cameraToWorldMatrix {
			get { return transform.localToWorldMatrix; }
		}
	}
}
