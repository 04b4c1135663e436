/*
 * Drives the menu scene. The first test checks that the menu slides in from off-screen, that help
 * and info open their URLs in order, and that the back key returns to scene 1 from each of scenes
 * 2, 3 and 4. The second test checks the quit confirmation popup: Cancelar closes it, reopening
 * shows a single popup, and Salir quits the application.
 */
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheMenuSlidesInAndOpensEachSceneWhichTheBackKeyLeaves()
	{
		using (Harness h = new Harness()) {
			h.StartServer();
			string output = h.Play("wait", "screen", "frames 80", "screen", "tap help", "tap info",
				"tap configurator", "wait", "back", "wait", "tap catalog3d", "wait", "back", "wait",
				"tap catalogAR", "wait", "back", "wait");
			// Captures the menu's left x, once per listing.
			MatchCollection menu = Regex.Matches(output, @"gui menu tex 400x700 #FFFFFF rect \((-?\d+),");
			// First listing off-screen to the left; after 80 frames it rests at x 312.
			Assert.True(int.Parse(menu[0].Groups[1].Value) < 0);
			Assert.Equal("312", menu[1].Groups[1].Value);
			Assert.Contains("open url: http://www.rimdealer.example/about#app3d\nopen url: http://www.rimdealer.example\n", output);
			Assert.Contains("scene 2 loaded\nscene 1 loaded\nscene 3 loaded\nscene 1 loaded\nscene 4 loaded\nscene 1 loaded\n", output);
		}
	}

	[Fact]
	public void TheBackKeyAsksBeforeTheAppQuits()
	{
		using (Harness h = new Harness()) {
			h.StartServer();
			string output = h.Play("wait", "back", "frames 2", "screen", "tap Cancelar", "frames 2", "screen", "back", "frames 2", "screen", "tap Salir", "frames 2", "screen");
			// Splitting on "scene 1\n" leaves each listing in its own piece from index 1. Lines
			// such as "scene 1 loaded" do not split.
			string[] screens = output.Split("scene 1\n");
			Assert.Contains("gui popupTitle \"Cerrar Aplicación\"", screens[1]);
			Assert.Contains("gui label \"Salir\"", screens[1]);
			Assert.DoesNotContain("popup", screens[2]);
			Assert.Contains("gui label \"Cancelar\"", screens[3]);
			// Reopening the popup shows one title, not a second popup on top of the first.
			Assert.Single(Regex.Matches(screens[3], "popupTitle"));
			Assert.EndsWith("application quit\n", output);
		}
	}
}
