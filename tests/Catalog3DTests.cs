/*
 * Drives the app through the test Harness: each test starts the content server, plays a script of
 * host commands and checks the screen dumps that Harness.Screens pulls from the output. open
 * reaches the 3D catalogue with a fixed prefix of commands ahead of the test's own, and objects
 * cuts a dump down to its scene-object lines.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class Catalog3DTests
{
	private static string[] open(Harness h, params string[] commands)
	{
		h.StartServer();
		// The fixed prefix runs before the caller's commands, so a test's first screen comes with
		// the catalogue already open; callers index the result in the order of their own screen
		// commands.
		return Harness.Screens(h.Play(new[] { "wait", "tap catalog3d", "wait", "wait" }.Concat(commands).ToArray()));
	}

	private static string objects(string screen)
	{
		// A screen with no object lines gives the empty string, which the picture-wheel test uses
		// to show that no model was loaded.
		return string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("object ")));
	}

	[Fact]
	public void TheFirstWheelShowsWithItsInfoAndDiameters()
	{
		using (Harness h = new Harness()) {
			string s = open(h, "frames 60", "screen").Last();
			Assert.Equal(5, Harness.Lines(s, "wheelButton").Length);
			Assert.Contains("gui model info \"Apex 8x17 Plata\"", s);
			string[] diameters = Harness.Lines(s, "diameterButton(");
			Assert.Equal(2, diameters.Length);
			// The regex spans the newline, so the icon line with that colour must come right after
			// the "17" diameter line.
			Assert.Matches("\"17\"[^\n]*\ngui icon tex 48x48 #FFC800", s);
			Assert.Empty(Harness.Lines(s, "switchPosition"));
			Assert.Equal("object Apex_8x17_5_ANT_1(Clone) pos (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) material wheel", objects(s));
			Assert.DoesNotContain("camera Main Camera pos (0.00, 0.00, -5.00)", s);
		}
	}

	[Fact]
	public void APictureWheelShowsItsPictureAndEveryDiameter()
	{
		using (Harness h = new Harness()) {
			string scrolled = open(h, "drag 75 100 75 700", "frames 30", "screen").Last();
			// Harness.TapOn turns the thumbnail's place on the first run's scrolled screen into a
			// tap; the second run repeats the same steps and taps there.
			string s = Harness.Screens(h.Play("wait", "tap catalog3d", "wait", "wait", "drag 75 100 75 700", "frames 30", Harness.TapOn(scrolled, Harness.Colour("THUMB_Classic_5_1")), "wait", "frames 30", "screen")).Last();
			Assert.Contains("gui wheelPicture(Clone) tex 128x128 " + Harness.Colour("VIEW_Classic_5_1"), s);
			Assert.Contains("gui diameters \"15\", 16\"\"", s);
			Assert.Empty(Harness.Lines(s, "diameterButton("));
			Assert.Empty(Harness.Lines(s, "forward"));
			Assert.Equal(string.Empty, objects(s));
		}
	}

	[Fact]
	public void DiametersPositionsAndModelsChangeTheProduct()
	{
		using (Harness h = new Harness()) {
			// Four screen commands give s[0] to s[3]; the third is taken only four frames after
			// the model tap, while the new model's scale is still below one.
			string[] s = open(h, "frames 60", "tap 18", "wait", "screen", "tap Trasera", "wait", "screen", "tap 75 561", "frames 4", "screen", "wait", "frames 60", "screen");
			// Another size of the model comes in at once; another model after the old one leaves.
			Assert.Equal("object Apex_8x18_5_ANT_1(Clone) pos (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) material wheel", objects(s[0]));
			Assert.Contains("gui positionLabel \"Trasera\"", s[0]);
			Assert.Contains("gui model info \"Apex 9x18 (POS) Plata\"", s[1]);
			Assert.Contains("gui positionLabel \"Delantera\"", s[1]);
			Assert.StartsWith("object Apex_9x18_5_POS_1(Clone) pos (0.00, 0.00, 0.00) scale (0.", objects(s[2]));
			// The rear position chosen stays chosen.
			Assert.Equal("object Apex_9x18_5_POS_2(Clone) pos (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) material wheel", objects(s[3]));
			Assert.Contains("gui positionLabel \"Delantera\"", s[3]);
		}
	}

	private static float distance(string screen)
	{
		Match m = Regex.Match(screen, @"camera Main Camera pos \((\S+), (\S+), (\S+)\)");
		float[] p = { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value) };
		// The camera's distance from the origin: pos (0.00, 0.00, -5.00) gives 5.
		return (float)System.Math.Sqrt(p[0] * p[0] + p[1] * p[1] + p[2] * p[2]);
	}

	[Fact]
	public void TheCameraButtonsTurnAndZoomWithinLimitsAndReset()
	{
		using (Harness h = new Harness()) {
			string[] s = open(h, "hold zoomIn 200", "screen", "hold zoomOut 500", "screen", "hold forward 60", "screen", "tap reset", "frames 400", "screen", "pinch 500 400 100 300", "screen");
			// The third argument is xUnit's precision in decimal places, so 0.45 up to 0.55
			// passes; holding zoom in or zoom out long enough must stop at 0.5 and at 15.
			Assert.Equal(0.5f, distance(s[0]), 1);
			Assert.Equal(15f, distance(s[1]), 1);
			Assert.Matches(@"camera Main Camera pos \(-?\d+\.\d+, [1-9]", s[2]);
			Assert.Matches(@"camera Main Camera pos \(-?0\.0\d, -?0\.\d\d, -5\.00\)", s[3]);
			Assert.Equal(0.5f, distance(s[4]), 1);
		}
	}

	[Fact]
	public void ABundleMissingFromTheCacheComesDownOrFailsToTheSync()
	{
		using (Harness h = new Harness()) {
			h.StartServer();
			h.Play("wait");
			// With the cache deleted, LoadFromCacheOrDownload finds no file, so the bundle has to
			// come from the server, which the request log then shows.
			Directory.Delete(Path.Combine(h.Data, "bundlecache"), true);
			h.Requests.Clear();
			Assert.Contains("object Apex_8x17_5_ANT_1(Clone)", h.Play("wait", "tap catalog3d", "wait", "wait", "screen"));
			Assert.Contains("GET /data/app/bundles/Apex_8x17_5_ANT_1.unity3d 200", h.Requests);
			h.StopServer();
			Directory.Delete(Path.Combine(h.Data, "bundlecache"), true);
			string output = h.Play("wait", "tap catalog3d", "frames 60", "screen", "tap Reintentar", "frames 60", "screen");
			string[] s = Harness.Screens(output);
			Assert.StartsWith("3\n", s[0]);
			Assert.Contains("gui popupTitle \"Error de conexión\"", s[0]);
			// Forced, the sync does not go on to the menu without the server.
			Assert.StartsWith("0\n", s[1]);
			Assert.Contains("gui popupTitle \"Error de conexión\"", s[1]);
		}
	}
}
