/*
 * Runs the configurator from the menu and checks the photo screen, where the wheels are drawn on
 * the car. toStrip picks a car and size and accepts, and play starts the server and appends each
 * test's commands. Pictures are recognised by centre colour through Harness.Colour, and positions
 * by the rect at the end of a gui line. The tests cover which wheels fit, Volver stepping back,
 * dragging and zooming within bounds, sharing the composed picture, and a round trip through the
 * catalogue.
 */
using System.IO;
using System.Linq;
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

	[Fact]
	public void ThePhotoShowsTheWheelsThatFitTheCar()
	{
		using (Harness h = new Harness()) {
			string output = play(h, "screen");
			string[] strip = Harness.Lines(output, "buttonWheel");
			// Two fitting wheels are in the strip, listed with colour 2 first. The car wears
			// colour 1 on both axles until another is chosen.
			Assert.Equal(2, strip.Length);
			Assert.Contains(Harness.Colour("THUMB_Apex_5_1"), strip[1]);
			Assert.Contains(Harness.Colour("THUMB_Apex_5_2"), strip[0]);
			Assert.Contains(Harness.Colour("CONF_Apex_5_1"), Harness.Lines(output, "wheelAnt")[0]);
			Assert.Contains(Harness.Colour("CONF_Apex_5_1"), Harness.Lines(output, "wheelPos")[0]);
		}
	}

	[Fact]
	public void VolverUndoesOneStepAtATime()
	{
		using (Harness h = new Harness()) {
			// Screens in order: after one Volver, then two, then four, then five. A final back key
			// returns to scene 1.
			string output = play(h, "tap Volver", "screen", "tap Volver", "screen", "tap Volver", "tap Volver", "screen", "tap Volver", "screen", "back", "wait");
			string[] s = Harness.Screens(output);
			// One Volver goes back to taking the photo, with the camera feed on.
			Assert.Contains("gui take(Clone)", s[0]);
			Assert.Contains("feed on", s[0]);
			Assert.Contains("\"Seleccione una medida\"", s[1]);
			Assert.DoesNotContain("feed on", s[1]);
			Assert.Contains("\"Seleccione un modelo\"", s[2]);
			Assert.Contains("\"Seleccione un automovil\"", s[3]);
			// At the first step, car selection, the back button is gone.
			Assert.DoesNotContain("back(Clone)", s[3]);
			Assert.EndsWith("scene 1 loaded\n", output);
		}
	}

	[Fact]
	public void TheWheelsFollowTheChoiceTheFingerAndTheZoomWithinBounds()
	{
		using (Harness h = new Harness()) {
			// The tap at 207 75 chooses the second strip wheel. The drag goes far past the screen
			// corner, and the pinch enlarges the wheel.
			string[] s = Harness.Screens(play(h, "tap 207 75", "frames 2", "drag 338 310 1000 10", "pinch 500 400 100 300", "frames 2", "screen", "hold zoomOut 120", "screen", "pinch 500 400 100 1000", "frames 2", "screen",
				"pinch 500 400 100 1000", "frames 2", "tap Guardar", "frames 3", "share-done", "frames 2", "screen"));
			// The four screens are after the pinch, after zooming out, after the pinch out, and
			// after the share.
			Assert.Equal(4, s.Length);
			Assert.Contains(Harness.Colour("CONF_Apex_5_2"), Harness.Lines(s[0], "wheelPos")[0]);
			// Dragged past the corner: its centre stays at x 874, y 185; pinched to three times 32.
			Assert.EndsWith("rect (826, 137, 96, 96) touchable", Harness.Lines(s[0], "wheelAnt")[0]);
			// Zooming out shrinks the wheel to 13 pixels about the same centre: 832 + 6.5 and 304
			// + 6.5, near (838, 310).
			Assert.EndsWith("rect (832, 304, 13, 13) touchable", Harness.Lines(s[1], "wheelPos")[0]);
			// Pinched out it grows to 128, four times 32, still centred at 774 + 64 = 838, 246 +
			// 64 = 310.
			Assert.EndsWith("rect (774, 246, 128, 128) touchable", Harness.Lines(s[2], "wheelPos")[0]);
			// Pinched past the largest size, the wheels start again after the share at that size.
			Assert.EndsWith("rect (774, 246, 128, 128) touchable", Harness.Lines(s[3], "wheelPos")[0]);
		}
	}

	[Fact]
	public void GuardarSharesTheComposedPictureAndComesBack()
	{
		using (Harness h = new Harness()) {
			string output = play(h, "tap Guardar", "frames 3", "screen", "share-done", "frames 2", "screen");
			string[] s = Harness.Screens(output);
			string png = Path.Combine(h.Data, "cache/garlemex.png");
			// The Android share call is printed with the path of the picture that the player wrote
			// into the data folder.
			Assert.Contains("android: com.brilevan.garlemex.ShareScreenshot.showDialog(" + png + ")", output);
			// 137 80 78 71 are the first four bytes of the PNG signature.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
			// The second-to-last screen is the composed frame: the logo shows, and the strip and
			// share button are hidden.
			Assert.Contains("gui logoWrapper", s[s.Length - 2]);
			Assert.Empty(Harness.Lines(s[s.Length - 2], "buttonWheel"));
			Assert.Empty(Harness.Lines(s[s.Length - 2], "shareAndroid"));
			// After share-done the strip and share button are back.
			Assert.Equal(2, Harness.Lines(s[s.Length - 1], "buttonWheel").Length);
			Assert.Single(Harness.Lines(s[s.Length - 1], "shareAndroid"));
		}
	}

	[Fact]
	public void GuardarWithNoWheelThatFitsSharesThePhotoAlone()
	{
		using (Harness h = new Harness()) {
			// The Seat's only size takes a pcd that no wheel has.
			string cars = Path.Combine(h.CopyContent(), "data/app/json/carData.json");
			string json = File.ReadAllText(cars);
			// Takes the last "112" in the file as the Seat's pcd. The 5 skipped is the length of
			// "112" with its quotes.
			int seat = json.LastIndexOf("\"112\"");
			File.WriteAllText(cars, json.Substring(0, seat) + "\"108\"" + json.Substring(seat + 5));
			h.StartServer();
			string output = h.Play("wait", "tap configurator", "wait", "tap Seat", "tap Leon", "tap FR", "tap 17", "wait", "tap Aceptar", "wait", "tap Guardar", "frames 3", "screen", "share-done", "frames 2", "screen");
			string[] s = Harness.Screens(output);
			Assert.DoesNotContain("exception", output);
			Assert.Contains("android: com.brilevan.garlemex.ShareScreenshot.showDialog(", output);
			// No wheel fits, so none is drawn on the car, yet the share still runs and the screen
			// comes back.
			Assert.Empty(Harness.Lines(s[0], "wheelAnt"));
			Assert.Empty(Harness.Lines(s[1], "buttonWheel"));
			Assert.Single(Harness.Lines(s[1], "shareAndroid"));
		}
	}

	[Fact]
	public void TheCatalogueShowsOnlyTheFittingWheelsAndReturnsToTheStrip()
	{
		using (Harness h = new Harness()) {
			string output = play(h, "tap Catálogo", "wait", "wait", "screen", "tap Volver", "wait", "screen", "tap Catálogo", "wait", "back", "wait");
			string[] s = Harness.Screens(output);
			string catalogue = s[0];
			// Only the two fitting wheels are listed, not the five of the full catalogue.
			Assert.Equal(2, Harness.Lines(catalogue, "wheelButton").Length);
			// 17 and 18, only the chosen 18 (the second) touchable.
			string[] diameters = Harness.Lines(catalogue, "diameterButton(");
			Assert.Equal(2, diameters.Length);
			Assert.Equal(new[] { "gui diameterButton(Clone) tex 120x90 #FFFFFF rect (552, 25, 120, 90) touchable" }, diameters.Where(l => l.EndsWith("touchable")));
			Assert.Contains("\"Apex 8x18 Plata\"", catalogue);
			// Scene 3 loads and the next line starts the first listing.
			Assert.Contains("scene 3 loaded\nscene 3\n", output);
			// After Volver the listing is scene 2's, the configurator again.
			Assert.StartsWith("2\n", s[1]);
			Assert.Equal(2, Harness.Lines(s[1], "buttonWheel").Length);
			// The back key goes the same way, since the catalogue was opened from the configurator.
			Assert.EndsWith("scene 3 loaded\nscene 2 loaded\n", output);
		}
	}
}
