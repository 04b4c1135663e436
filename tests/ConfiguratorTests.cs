using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ConfiguratorTests
{
	/// <summary>
	/// From the menu: Volkswagen Golf GTI, 18 inches, Aceptar.
	/// </summary>
	private static readonly string[] toStrip = { "wait", "tap configurator", "wait", "tap Volkswagen", "tap Golf", "tap GTI", "tap 18", "wait", "tap Aceptar", "wait" };

	private static string play(Harness h, params string[] commands)
	{
		h.StartServer();
		return h.Play(toStrip.Concat(commands).ToArray());
	}

	/// <summary>
	/// The centre colour of a shipped picture, as `screen` prints it.
	/// </summary>
	private static string colour(string picture)
	{
		Texture2D t = new Texture2D(0, 0);
		t.LoadImage(File.ReadAllBytes(Path.Combine(Harness.Root, "stubs/server/content/data/app/images", picture + ".png")));
		Color32 c = t.GetPixel(t.width / 2, t.height / 2);
		return string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}

	private static string[] lines(string screen, string element)
	{
		return screen.Split('\n').Where(l => l.StartsWith("gui " + element)).ToArray();
	}

	private static string[] screens(string output)
	{
		return output.Split("\nscene ");
	}

	[Fact]
	public void ThePhotoShowsTheWheelsThatFitTheCar()
	{
		using (Harness h = new Harness()) {
			string output = play(h, "screen");
			string[] strip = lines(output, "buttonWheel");
			Assert.Equal(2, strip.Length);
			Assert.Contains(colour("THUMB_Apex_5_1"), strip[1]);
			Assert.Contains(colour("THUMB_Apex_5_2"), strip[0]);
			Assert.Contains(colour("CONF_Apex_5_1"), lines(output, "wheelAnt")[0]);
			Assert.Contains(colour("CONF_Apex_5_1"), lines(output, "wheelPos")[0]);
		}
	}

	[Fact]
	public void VolverUndoesOneStepAtATime()
	{
		using (Harness h = new Harness()) {
			string[] s = screens(play(h, "tap Volver", "screen", "tap Volver", "screen", "tap Volver", "tap Volver", "screen", "tap Volver", "screen", "back", "wait"));
			Assert.Contains("gui take(Clone)", s[s.Length - 5]);
			Assert.Contains("feed on", s[s.Length - 5]);
			Assert.Contains("\"Seleccione una medida\"", s[s.Length - 4]);
			Assert.DoesNotContain("feed on", s[s.Length - 4]);
			Assert.Contains("\"Seleccione un modelo\"", s[s.Length - 3]);
			Assert.Contains("\"Seleccione un automovil\"", s[s.Length - 2]);
			Assert.DoesNotContain("back(Clone)", s[s.Length - 2]);
			Assert.StartsWith("1 loaded", s[s.Length - 1]);
		}
	}

	[Fact]
	public void TheWheelsFollowTheChoiceTheFingerAndTheZoomWithinBounds()
	{
		using (Harness h = new Harness()) {
			string[] s = screens(play(h, "tap 207 75", "frames 2", "drag 338 310 1000 10", "pinch 500 400 100 300", "frames 2", "screen", "hold zoomOut 120", "screen", "pinch 500 400 100 1000", "frames 2", "screen"));
			Assert.Contains(colour("CONF_Apex_5_2"), lines(s[s.Length - 3], "wheelPos")[0]);
			// Dragged past the corner: its centre stays at x 874, y 185; pinched to three times 32.
			Assert.EndsWith("rect (826, 137, 96, 96) touchable", lines(s[s.Length - 3], "wheelAnt")[0]);
			Assert.EndsWith("rect (832, 304, 13, 13) touchable", lines(s[s.Length - 2], "wheelPos")[0]);
			Assert.EndsWith("rect (774, 246, 128, 128) touchable", lines(s[s.Length - 1], "wheelPos")[0]);
		}
	}

	[Fact]
	public void GuardarSharesTheComposedPictureAndComesBack()
	{
		using (Harness h = new Harness()) {
			string[] s = screens(play(h, "tap Guardar", "frames 3", "screen", "share-done", "frames 2", "screen"));
			string png = Path.Combine(h.Data, "cache/garlemex.png");
			Assert.Contains("android: com.brilevan.garlemex.ShareScreenshot.showDialog(" + png + ")", s[s.Length - 3]);
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
			Assert.Contains("gui logoWrapper", s[s.Length - 2]);
			Assert.Empty(lines(s[s.Length - 2], "buttonWheel"));
			Assert.Empty(lines(s[s.Length - 2], "shareAndroid"));
			Assert.Equal(2, lines(s[s.Length - 1], "buttonWheel").Length);
			Assert.Single(lines(s[s.Length - 1], "shareAndroid"));
		}
	}

	[Fact]
	public void TheCatalogueShowsOnlyTheFittingWheelsAndReturnsToTheStrip()
	{
		using (Harness h = new Harness()) {
			string[] s = screens(play(h, "tap Catálogo", "wait", "wait", "screen", "tap Volver", "wait", "screen"));
			string catalogue = s[s.Length - 3];
			Assert.Equal(2, lines(catalogue, "wheelButton").Length);
			// 17 and 18, only the chosen 18 (the second) touchable.
			string[] diameters = lines(catalogue, "diameterButton(");
			Assert.Equal(2, diameters.Length);
			Assert.Equal(new[] { "gui diameterButton(Clone) tex 120x90 #FFFFFF rect (552, 25, 120, 90) touchable" }, diameters.Where(l => l.EndsWith("touchable")));
			Assert.Contains("\"Apex 8x18 Plata\"", catalogue);
			Assert.StartsWith("2 loaded", s[s.Length - 2]);
			Assert.Equal(2, lines(s[s.Length - 1], "buttonWheel").Length);
		}
	}
}
