using System.IO;
using Xunit;

public class SyncTests
{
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
			string prefs = File.ReadAllText(Path.Combine(h.Data, "playerprefs.json"));
			Assert.Contains("\"av_carData\":1", prefs);
			Assert.Contains("\"ad_wheelData\"", prefs);
			Assert.Equal(11, Directory.GetFiles(Path.Combine(h.Data, "bundlecache")).Length);
		}
	}
}
