/*
 * Checks the start-up sync against the stub content server through the player's data folder and
 * the server's request log. It covers a first download, an up-to-date start with and without the
 * server, and an offered update taken or declined. It also covers recovery when the server is down
 * and a sync stopped by a picture that is not an image. updated prepares a folder synced at
 * version 1 whose server copy has since moved car data to version 2.
 */
using System.IO;
using Xunit;

public class SyncTests
{
	private static string prefs(Harness h)
	{
		// The player keeps its preferences as JSON in the data folder, including the av_ version
		// keys and the stored catalogue.
		return File.ReadAllText(Path.Combine(h.Data, "playerprefs.json"));
	}

	[Fact]
	public void FirstStartDownloadsTheCatalogueAndReachesTheMenu()
	{
		using (Harness h = new Harness()) {
			h.StartServer();
			string output = h.Play("wait", "frames 80", "screen");
			Assert.Contains("scene 1 loaded", output);
			foreach (string button in new[] { "configurator", "catalog3d", "catalogAR", "help", "info" }) {
				Assert.Contains("gui " + button + " tex", output);
			}
			Assert.True(File.Exists(Path.Combine(h.Data, "VIEW_Classic_5_1")));
			Assert.Contains("\"av_carData\":1", prefs(h));
			Assert.Contains("\"ad_wheelData\"", prefs(h));
			// Eleven asset bundles are cached on a first sync of the shipped content.
			Assert.Equal(11, Directory.GetFiles(Path.Combine(h.Data, "bundlecache")).Length);
		}
	}

	[Fact]
	public void AnUpToDateStartDownloadsNothingAndGoesOnWithoutTheServer()
	{
		using (Harness h = new Harness()) {
			h.StartServer();
			h.Play("wait");
			// Clearing after the first sync leaves only the second start's requests, which must be
			// just the syncData check.
			h.Requests.Clear();
			Assert.Contains("scene 1 loaded", h.Play("wait"));
			Assert.Equal(new[] { "GET /data/app/json/syncData.json 200" }, h.Requests);
			h.StopServer();
			// With the server stopped, the stored catalogue still reaches the menu.
			Assert.Contains("scene 1 loaded", h.Play("wait"));
		}
	}

	/// <summary>
	/// A first sync, then the server's car list and its version change.
	/// </summary>
	private static Harness updated()
	{
		Harness h = new Harness();
		// The copy is what the server serves, so the later edits never touch the shipped content.
		string json = Path.Combine(h.CopyContent(), "data/app/json");
		h.StartServer();
		h.Play("wait");
		// Car data moves to version 2 and wheel data stays at 1, so only the car list is offered
		// as an update.
		File.WriteAllText(Path.Combine(json, "syncData.json"), "{\"carData\":{\"version\":\"2\"},\"wheelData\":{\"version\":\"1\"}}");
		string cars = Path.Combine(json, "carData.json");
		File.WriteAllText(cars, File.ReadAllText(cars).Replace("Seat", "Cupra"));
		return h;
	}

	[Fact]
	public void AnAcceptedUpdateStoresTheNewCatalogue()
	{
		using (Harness h = updated()) {
			string output = h.Play("frames 30", "screen", "tap Actualizar", "wait");
			Assert.Contains("gui popupTitle \"Actualización disponible\"", output);
			Assert.Contains("scene 1 loaded", output);
			Assert.Contains("\"av_carData\":2", prefs(h));
			Assert.Contains("Cupra", prefs(h));
		}
	}

	[Fact]
	public void ADeclinedUpdateKeepsTheStoredCatalogue()
	{
		using (Harness h = updated()) {
			// Continuar declines, so the configurator still lists Seat and the stored version
			// stays 1.
			string output = h.Play("frames 30", "tap Continuar", "wait", "tap configurator", "wait", "screen");
			Assert.Contains("scene 2 loaded", output);
			Assert.Contains("gui label \"Seat\"", output);
			Assert.Contains("\"av_carData\":1", prefs(h));
		}
	}

	[Fact]
	public void AFirstStartWithoutTheServerRetriesOnceItIsUp()
	{
		using (Harness h = new Harness()) {
			h.Launch();
			h.Send("frames 30", "screen");
			// Blocks until the connection error popup is printed, so the server starts only after
			// the first attempt has failed.
			h.Expect("gui popupTitle \"Error de conexión\"");
			h.StartServer();
			h.Send("tap Reintentar", "wait");
			Assert.Contains("scene 1 loaded", h.Finish());
		}
	}

	[Fact]
	public void APictureThatIsNotAnImageStopsTheSync()
	{
		using (Harness h = new Harness()) {
			// An HTML body in place of one thumbnail must stop the sync before the menu.
			File.WriteAllText(Path.Combine(h.CopyContent(), "data/app/images/THUMB_Classic_5_1.png"), "<html>not found</html>");
			h.StartServer();
			string output = h.Play("frames 180", "screen");
			Assert.Contains("exception: Exception: Unable to download asset", output);
			Assert.Contains("gui popupTitle \"Error de conexión\"", output);
			Assert.DoesNotContain("scene 1 loaded", output);
		}
	}
}
