/*
 * Drives the player from the menu into the AR catalogue and checks its printed `screen` listings.
 * The checks cover which wheel product sits on a tracked mark, how swipes step through the wheels,
 * what Guardar does and how the other mode button rebuilds the list. Each test goes through open,
 * which starts the content server, adds the taps that reach the catalogue, and splits the output
 * so s[i] is the listing of the i-th `screen` command. product then picks the wheel object line
 * out of one listing.
 */
using System.Linq;
using Xunit;

public class CatalogARTests
{
	/// <summary>
	/// The four leading commands (wait, tap catalogAR, two waits) reach the catalogue before the
	/// test's own commands run.
	/// </summary>
	private static string[] open(Harness h, params string[] commands)
	{
		h.StartServer();
		return Harness.Screens(h.Play(new[] { "wait", "tap catalogAR", "wait", "wait" }.Concat(commands).ToArray()));
	}

	private static string product(string screen)
	{
		// Returns null when no object line starts with one of the three model names, which is how
		// a test sees that no product is shown.
		return screen.Split('\n').FirstOrDefault(l => l.StartsWith("object Apex") || l.StartsWith("object Blade") || l.StartsWith("object Vortex"));
	}

	[Fact]
	public void ATrackedMarkHoldsTheSelectedProduct()
	{
		using (Harness h = new Harness()) {
			string[] s = open(h, "screen", "track mark1 on", "frames 2", "screen");
			// Before any mark is tracked the list holds five wheel buttons and no product object.
			Assert.Equal(5, Harness.Lines(s[0], "wheelButton").Length);
			Assert.Null(product(s[0]));
			Assert.Equal("object Apex_8x17_5_ANT_1(Clone) pos (-100.00, 50.00, 0.00) scale (100.00, 100.00, 100.00) material wheel (Instance)", product(s[1]));
		}
	}

	[Fact]
	public void TheProductFollowsTheMarksLostFoundAndHidden()
	{
		using (Harness h = new Harness()) {
			// Screens in order: mark1 lost, mark1 found again, mark2 alone, and mark1 again after
			// mark2 is lost.
			string[] s = open(h, "track mark1 on", "frames 2", "track mark1 off", "frames 2", "screen", "track mark1 on", "frames 2", "screen",
				"track mark1 off", "track mark2 on", "frames 2", "screen", "track mark2 off", "track mark1 on", "frames 2", "screen");
			Assert.Null(product(s[0]));
			Assert.Contains("pos (-100.00, 50.00, 0.00)", product(s[1]));
			// Half its height below the hidden-material mark, whose cylinder takes the hidden material.
			Assert.Contains("pos (100.00, -50.00, 0.00)", product(s[2]));
			Assert.Contains("object cylinder pos (100.00, -5.00, 0.00) scale (80.00, 10.00, 80.00) material Hidden-Material", s[2]);
			// The whole line is pinned here, so the material must read exactly wheel, with nothing
			// after it.
			Assert.Equal("object Apex_8x17_5_ANT_1(Clone) pos (-100.00, 50.00, 0.00) scale (100.00, 100.00, 100.00) material wheel", product(s[3]));
		}
	}

	[Fact]
	public void SwipesGoToTheNextAndPreviousWheelButNotPastTheEnds()
	{
		using (Harness h = new Harness()) {
			// Five left swipes, each followed by a wait, flattened into one command list.
			string[] swipes = Enumerable.Repeat(new[] { "swipe left", "wait" }, 5).SelectMany(c => c).ToArray();
			// The first right swipe is at the first wheel, so s[0] still shows it. One left goes
			// to the next wheel. The five further lefts must stop at the last wheel, and one right
			// then steps back to the one before it.
			string[] s = open(h, new[] { "track mark1 on", "swipe right", "wait", "frames 60", "screen", "swipe left", "wait", "frames 60", "screen" }
				.Concat(swipes).Concat(new[] { "frames 60", "screen", "swipe right", "wait", "frames 60", "screen" }).ToArray());
			Assert.StartsWith("object Apex_8x17_5_ANT_1(Clone)", product(s[0]));
			Assert.StartsWith("object Apex_8x18_5_ANT_2(Clone)", product(s[1]));
			Assert.StartsWith("object Vortex_9x19_5_ANT_4(Clone)", product(s[2]));
			Assert.StartsWith("object Vortex_9x19_5_ANT_1(Clone)", product(s[3]));
		}
	}

	[Fact]
	public void GuardarFreezesTheFrameSharesItAndComesBack()
	{
		using (Harness h = new Harness()) {
			// share-done stands for the share dialog closing, so s[0] is the frozen frame and s[1]
			// is after the return.
			string[] s = open(h, "tap Guardar", "frames 4", "screen", "share-done", "frames 2", "screen");
			// Ordinal sorting makes the comparison independent of listing order, and exactly these
			// six gui elements may be on screen while frozen.
			Assert.Equal(new[] { "camera(Clone)", "labelLogoWrapper", "labelShadowLogoWrapper", "logoWrapper(Clone)", "model", "model" },
				s[0].Split('\n').Where(l => l.StartsWith("gui ")).Select(l => l.Split(' ')[1]).OrderBy(n => n, System.StringComparer.Ordinal));
			Assert.Contains("gui camera(Clone) tex 1024x768 #000000", s[0]);
			Assert.DoesNotContain("feed on", s[0]);
			Assert.Contains("feed on", s[1]);
			Assert.Single(Harness.Lines(s[1], "share(Clone)"));
			Assert.Empty(Harness.Lines(s[1], "loadingWheel"));
			Assert.Empty(Harness.Lines(s[1], "logoWrapper"));
			Assert.Empty(Harness.Lines(s[1], "camera(Clone)"));
		}
	}

	[Fact]
	public void TheOtherModeButtonBuildsTheCatalogueAgain()
	{
		using (Harness h = new Harness()) {
			string[] s = open(h, "track mark1 on", "frames 2", "tap AR", "frames 2", "screen", "tap 3D", "wait", "frames 60", "screen", "swipe left", "wait", "frames 60", "screen");
			Assert.Equal(5, Harness.Lines(s[0], "wheelButton").Length);
			// Only the first 31 characters of each button line are compared, so the same buttons
			// must come back in the same order.
			Assert.Equal(Harness.Lines(s[0], "wheelButton").Select(l => l.Substring(0, 31)), Harness.Lines(s[1], "wheelButton").Select(l => l.Substring(0, 31)));
			Assert.Single(Harness.Lines(s[1], "View3DButton"));
			Assert.StartsWith("object Apex_8x17_5_ANT_1(Clone) pos (-100.00, 50.00, 0.00)", product(s[1]));
			Assert.StartsWith("object Apex_8x18_5_ANT_2(Clone)", product(s[2]));
		}
	}
}
