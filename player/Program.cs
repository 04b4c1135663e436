// The player: does the engine host's part for the app's scripts. It builds each scene in code
// (Scenes.cs), runs the frame loop at 60 frames a second and turns the commands typed on standard
// input into touches and keys (the commands the README lists).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The main thread runs both commands and frames; only the standard-input reader runs on another
/// thread, so no frame ever runs while a command is still waiting in the queue.
/// </summary>
public static class Program
{
	private const double frameSeconds = 1.0 / 60.0;
	private static readonly System.Diagnostics.Stopwatch pace = System.Diagnostics.Stopwatch.StartNew();
	/// <summary>
	/// Deadline of the next frame, in seconds on the pace stopwatch; it starts at zero, so the
	/// first frame runs at once.
	/// </summary>
	private static double nextFrame;

	public static int Main(string[] args)
	{
		// Numbers parsed or printed without an explicit culture then read the same on every
		// machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
		// Arguments are read in pairs: an unknown flag skips its value, and a lone trailing
		// argument is ignored. For example, --screen 800x600 sets width 800 and height 600.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") {
				data = Path.GetFullPath(args[i + 1]);
			} else if (args[i] == "--screen") {
				string[] size = args[i + 1].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}
		}
		Application.persistentDataPath = data;
		Application.temporaryCachePath = Path.Combine(data, "cache");
		Directory.CreateDirectory(Application.temporaryCachePath);

		Scenes.RegisterResources();
		// The builder is set before LoadScene(0), so scene 0 is also built through it and printed
		// as "scene 0 loaded".
		Engine.SceneBuilder = index => {
			Console.WriteLine("scene " + index + " loaded");
			Scenes.Build(index);
		};
		Engine.LoadScene(0);

		BlockingCollection<string> commands = new BlockingCollection<string>();
		// ReadLine blocks, so the reader feeds the queue from its own thread. CompleteAdding at
		// end of input lets IsCompleted turn true once the queue is drained.
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null) {
				commands.Add(line);
			}
			commands.CompleteAdding();
		});
		// A background thread does not keep the process alive while it waits on input.
		reader.IsBackground = true;
		reader.Start();

		// Pending commands always go first, and idle frames run only on an empty queue. The loop
		// ends on a quit request, on the quit command, or at end of input.
		while (!Application.quitRequested) {
			string command;
			if (commands.TryTake(out command)) {
				if (!run(command.Trim())) {
					break;
				}
			} else if (commands.IsCompleted) {
				break;
			} else {
				frame();
			}
		}
		PlayerPrefs.Save();
		Console.Out.Flush();
		return 0;
	}

	private static void frame()
	{
		double now = pace.Elapsed.TotalSeconds;
		if (nextFrame > now) {
			Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
		}
		// Math.Max stops a late frame from pulling the schedule back. If a frame starts 0.1 s
		// late, the next is due 1/60 s after it, with no burst of catch-up frames.
		nextFrame = Math.Max(nextFrame, now) + frameSeconds;
		Engine.Frame();
		// Touches are cleared after each frame, so each injected touch is seen by one frame only.
		Input.touches = new Touch[0];
	}

	private static void frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++) {
			frame();
		}
	}

	private static Touch touch(int finger, Vector2 position, Vector2 delta, TouchPhase phase)
	{
		Touch t = new Touch();
		t.fingerId = finger;
		t.position = position;
		t.deltaPosition = delta;
		t.deltaTime = (float)frameSeconds;
		t.phase = phase;
		return t;
	}

	private static void input(params Touch[] touches)
	{
		Input.touches = touches;
		if (touches.Length > 0) {
			// The mouse position follows the first touch for scripts that read the mouse.
			Input.mousePosition = touches[0].position;
		}
		frame();
	}

	/// <summary>
	/// One finger moved from a to b in steps of at most maxStep pixels a frame.
	/// </summary>
	private static void move(Vector2 a, Vector2 b, float maxStep)
	{
		input(touch(0, a, Vector2.zero, TouchPhase.Began));
		// From (0,0) to (100,0) with maxStep 20, this gives 5 moves of 20 px. Math.Max gives one
		// Moved frame even when a equals b.
		int steps = Math.Max(1, (int)Math.Ceiling((b - a).magnitude / maxStep));
		Vector2 last = a;
		for (int i = 1; i <= steps; i++) {
			Vector2 p = a + (b - a) * ((float)i / steps);
			input(touch(0, p, p - last, TouchPhase.Moved));
			last = p;
		}
		input(touch(0, b, Vector2.zero, TouchPhase.Ended));
	}

	private static bool run(string command)
	{
		// Repeated spaces are ignored, and a blank line runs no frame.
		string[] w = command.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return true;
		}
		try {
			switch (w[0]) {
			case "tap": {
				// "tap 100 200" taps that point. Any other form takes the rest of the line as an
				// element name, which may hold spaces.
				Vector2 p = w.Length == 3 && isNumber(w[1]) ? new Vector2(f(w[1]), f(w[2])) : target(rest(command));
				input(touch(0, p, Vector2.zero, TouchPhase.Began));
				input(touch(0, p, Vector2.zero, TouchPhase.Ended));
				break;
			}
			case "hold": {
				// The last word is the frame count and the words between are the name. "hold home
				// 30" gives Began, 30 Stationary frames, then Ended.
				Vector2 p = target(string.Join(" ", w, 1, w.Length - 2));
				input(touch(0, p, Vector2.zero, TouchPhase.Began));
				for (int i = 0; i < int.Parse(w[w.Length - 1]); i++) {
					input(touch(0, p, Vector2.zero, TouchPhase.Stationary));
				}
				input(touch(0, p, Vector2.zero, TouchPhase.Ended));
				break;
			}
			case "drag":
				move(new Vector2(f(w[1]), f(w[2])), new Vector2(f(w[3]), f(w[4])), 20f);
				break;
			case "swipe": {
				Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
				// Any direction word other than "left" swipes right; the whole 120 px move lands
				// in one Moved frame.
				Vector2 offset = new Vector2(w[1] == "left" ? -120f : 120f, 0);
				input(touch(0, centre, Vector2.zero, TouchPhase.Began));
				input(touch(0, centre + offset, offset, TouchPhase.Moved));
				input(touch(0, centre + offset, Vector2.zero, TouchPhase.Ended));
				break;
			}
			case "pinch": {
				Vector2 c = new Vector2(f(w[1]), f(w[2]));
				float from = f(w[3]);
				float to = f(w[4]);
				int steps = 10;
				// i runs 0 to 11: Began, ten Moved, then Ended at the final spacing. d is half the
				// finger gap: from 100 to 300, i = 5 gives d = 100, so the fingers are 200 apart.
				for (int i = 0; i <= steps + 1; i++) {
					float d = (from + (to - from) * Math.Min(i, steps) / steps) / 2f;
					TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
					input(touch(0, c - new Vector2(d, 0), Vector2.zero, phase), touch(1, c + new Vector2(d, 0), Vector2.zero, phase));
				}
				break;
			}
			case "back":
				Input.keysDown.Add(KeyCode.Escape);
				frame();
				break;
			case "track": {
				// An unknown mark name throws here, and the catch reports it. Any word other than
				// "on" reports the mark lost.
				GameObject mark = GameObject.Find(w[1]);
				mark.GetComponent<TrackableBehaviour>().SetTracked(w[2] == "on");
				frame();
				break;
			}
			case "share-done":
				shareDone();
				frame();
				break;
			case "frames":
				frames(int.Parse(w[1]));
				break;
			case "wait":
				// Two frames first: a scene that has just loaded starts its work in its first Start.
				frames(2);
				// This waits at most 1800 frames (30 s at 60 fps) while busy, and one more frame
				// always runs afterwards.
				for (int i = 0; i < 1800 && busy(); i++) {
					frame();
				}
				frame();
				break;
			case "screen":
				Scenes.Print();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + command);
				break;
			}
		} catch (Exception e) {
			Console.WriteLine("command failed: " + command + ": " + e.Message);
		}
		// Output is flushed per command, so a reader of standard output sees each reply in turn.
		Console.Out.Flush();
		return true;
	}

	private static string rest(string command)
	{
		// With no space, IndexOf gives -1 and the whole command comes back, so a bare "tap" looks
		// for an element named "tap".
		return command.Substring(command.IndexOf(' ') + 1).Trim();
	}

	private static bool isNumber(string s)
	{
		float v;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	private static float f(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static bool busy()
	{
		bool loading = false;
		// An exception from Loading.isEnabled counts as not loading.
		try {
			loading = Loading.isEnabled();
		} catch (Exception) {
		}
		return Engine.Busy || loading;
	}

	/// <summary>
	/// The centre of the visible touchable element of that name, or whose own or label child's
	/// text is that name; the nearest when several.
	/// </summary>
	private static Vector2 target(string name)
	{
		GUIWrapper found = null;
		GUIWrapper[] elements = GUIManager.GetGUIElements;
		foreach (GUIWrapper e in elements ?? new GUIWrapper[0]) {
			// The !e test skips destroyed elements.
			if (!e || !e.touchable || !e.Visible) {
				continue;
			}
			// "(Clone)" matches copies made by Instantiate from a prefab of that name.
			bool match = e.name == name || e.name == name + "(Clone)" || e.text == name;
			// Child labels are searched only until a match, so a Kit button can be tapped by its
			// label text.
			for (int i = 0; i < e.transform.childCount && !match; i++) {
				GUIWrapper label = e.transform.GetChild(i).GetComponent<GUIWrapper>();
				match = label != null && label.text == name;
			}
			if (match) {
				// A later match overwrites an earlier one, so the last match in GetGUIElements
				// order wins.
				found = e;
			}
		}
		if (found == null) {
			throw new Exception("nothing to tap named " + name);
		}
		Rect r = found.ScreenRect;
		return new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
	}

	/// <summary>
	/// The share sheet closes: shareReturn("") goes to the object that started the share, as
	/// UnitySendMessage would.
	/// </summary>
	private static void shareDone()
	{
		foreach (GameObject go in Engine.SceneObjects()) {
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) {
				// Only components on the scene object itself count, not those on its children. The
				// first such object gets the message, and if none has a public shareReturn nothing
				// is sent.
				if (b.gameObject == go && b.GetType().GetMethod("shareReturn", BindingFlags.Public | BindingFlags.Instance) != null) {
					Engine.SendMessage(go, "shareReturn", "");
					return;
				}
			}
		}
	}
}
