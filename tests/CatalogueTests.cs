/*
 * Checks the catalogue loaders in process, without the player, against the JSON that the content
 * server ships. The static constructor feeds both files to CarData and WheelData before any test
 * runs. The tests then query cars by index and wheels by model, colour, diameter and fit. Further
 * tests cover Variation's choice of size by position, glyph parsing for fonts and PlaySFX.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// CarData and WheelData load once a process, so every catalogue rule is checked on the one
/// catalogue that the content server ships.
/// </summary>
public class CatalogueTests
{
	static CatalogueTests()
	{
		// The same files that the stub server serves, so these expectations match what the player
		// downloads.
		string json = Path.Combine(Harness.Root, "stubs/server/content/data/app/json");
		CarData.init(new JSONObject(File.ReadAllText(Path.Combine(json, "carData.json"))));
		WheelData.init(new JSONObject(File.ReadAllText(Path.Combine(json, "wheelData.json"))));
	}

	[Fact]
	public void CarsLoadFromObjectsAndArrays()
	{
		// Cars keep the order they have in the file.
		Assert.Equal(new[] { "Volkswagen", "BMW", "Toyota", "Seat" }, CarData.getCars());
		Assert.Equal(new[] { "Serie3" }, CarData.getModelsByCar(1));
		Assert.Equal(new[] { "Variant" }, CarData.getTypesByModelByCar(0, 1));
		Assert.Equal(new[] { "GTI", "TDI" }, CarData.getTypesByModelByCar(0, 0));
		// The first type of the BMW Serie3 is the rear mount, and its bore stays a
		// semicolon-terminated string.
		CarData.Type rear = CarData.cars[1].models[0].types[0];
		Assert.Equal("POS", rear.mont);
		Assert.Equal("ANT", CarData.cars[1].models[0].types[1].mont);
		Assert.Equal("72.6;", rear.datas[0].bore);
		Assert.Single(CarData.cars[0].models[0].types[1].datas);
	}

	[Fact]
	public void DiametersAreUniqueAndSorted()
	{
		// Diameters come back ascending with duplicates removed.
		Assert.Equal(new[] { "17", "18" }, CarData.getDiametersByTypeByModelByCar(0, 0, 0));
		Assert.Equal(new[] { "16", "17" }, CarData.getDiametersByTypeByModelByCar(0, 1, 0));
	}

	[Fact]
	public void SearchGathersTheEtsOfOneDiameter()
	{
		// Car 0, model 0, type 0 at 18 inches: the ets of every entry of that diameter are
		// gathered, giving 45 and 50.
		CarData.Search search = CarData.getSearchBy(0, 0, 0, 18);
		Assert.Equal(new[] { 45, 50 }, search.et);
		Assert.Equal(112f, search.pcd);
		Assert.Equal("ANT", search.mont);
		Assert.Equal("57.1;", search.bore);
		// A diameter with no entry gives pcd -1.
		Assert.Equal(-1f, CarData.getSearchBy(0, 0, 0, 21).pcd);
	}

	[Fact]
	public void WheelsLoadWithNamesSortedDiametersAndVersions()
	{
		WheelData.Model[] models = WheelData.getAllModels();
		WheelData.Model apex = models.First(m => m.model == "Apex");
		Assert.True(apex.has3D);
		Assert.False(models.First(m => m.model == "Classic").has3D);
		WheelData.Color silver = WheelData.getColor(apex, 1);
		Assert.Equal("Plata", silver.colorName);
		// The Plata colour's diameters are sorted, 17 before 18.
		Assert.Equal(new[] { 17, 18 }, silver.diameters.Select(d => d.diameter));
		Assert.Equal(0, silver.diameters[0].sizes[0].version);
		WheelData.Size rear = silver.diameters[1].sizes[1];
		Assert.Equal("Trasera", rear.positionName);
		Assert.Equal("57.1;66.6;", silver.diameters[1].sizes[0].searchs[0].bores);
		// A colour index that the model lacks gives null.
		Assert.Null(WheelData.getColor(apex, 9));
		// Both counts are pinned to the shipped content.
		Assert.Equal(5, WheelData.getModelsCount(models, true));
		Assert.Equal(11, WheelData.get3DModelCount(models));
	}

	/// <summary>
	/// Labels each matched colour as model_colour, finding its model as the first whose colours
	/// contain it.
	/// </summary>
	private static string[] fitting(int diameter, float pcd, int[] ets, string mont, string bore)
	{
		WheelData.Color[] colors;
		WheelData.Model[] models = WheelData.getModelsBy(diameter, pcd, ets, mont, bore, out colors);
		return colors.Select(c => models.First(m => m.colors.Contains(c)).model + "_" + c.color).ToArray();
	}

	[Fact]
	public void ModelsByPositionBoreAndEts()
	{
		// Both Apex colours fit ets 45 and 50, but only colour 1 fits et 50 alone.
		Assert.Equal(new[] { "Apex_1", "Apex_2" }, fitting(18, 112, new[] { 45, 50 }, "ANT", "57.1;"));
		Assert.Equal(new[] { "Apex_1" }, fitting(18, 112, new[] { 50 }, "ANT", "57.1;"));
		// The rear mount takes a rear-only size; the front mount does not.
		Assert.Equal(new[] { "Blade_3", "Classic_2" }, fitting(16, 112, new[] { 45 }, "POS", "57.1;"));
		Assert.Equal(new[] { "Classic_2" }, fitting(16, 112, new[] { 45 }, "ANT", "57.1;"));
		// A bore that is not listed, or an unknown mount, matches nothing.
		Assert.Empty(fitting(18, 112, new[] { 45, 50 }, "ANT", "57.2;"));
		Assert.Empty(fitting(18, 112, new[] { 45 }, "OTHER", "57.1;"));
	}

	[Fact]
	public void VariationPicksTheSizeOfAPosition()
	{
		WheelData.Color silver = WheelData.getColor(WheelData.getAllModels()[0], 1);
		// The 18-inch sizes hold both positions, so asking for the rear one gives the POS wheel
		// name.
		Variation both = new Variation("Apex", 1, "Plata", silver.diameters[1].sizes, true);
		both.setSize(Variation.Size.pos);
		Assert.Equal("Apex_9x18_5_POS_1", both.getWheelName());
		Assert.Equal("Delantera", both.getPositionName(Variation.Size.ant));
		// The 17-inch sizes hold only the front one, so asking for pos falls back to ANT, and the
		// rear position name is empty.
		Variation front = new Variation("Apex", 1, "Plata", silver.diameters[0].sizes, true);
		front.setSize(Variation.Size.pos);
		Assert.Equal("ANT", front.selectedSize.position);
		Assert.Equal(string.Empty, front.getPositionName(Variation.Size.pos));
	}

	[Fact]
	public void FontGlyphsComeFromTheDescription()
	{
		// One glyph, 'A' (id 65), on a 256x128 sheet.
		string text = "common lineHeight=20 base=16 scaleW=256 scaleH=128\nchar id=65 x=16 y=32 width=10 height=16 xoffset=1 yoffset=2 xadvance=11\n";
		Font font = new Font();
		int id = FontCharacterInfo.SetFontInfo(font, text);
		// Loading the same description on the same font again returns the same id.
		Assert.Equal(id, FontCharacterInfo.SetFontInfo(font, text));
		FontInfo info = FontCharacterInfo.GetFontInfo(id);
		Assert.Equal(20f, info.LineSpacing);
		CharacterInfo a = FontCharacterInfo.GetCharacterInfo(info, 'A');
		Assert.Equal(11f, a.width);
		// Worked: x 16/256 = 0.0625, y 1 - (32 + 16)/128 = 0.625, width 10/256, height 16/128 =
		// 0.125.
		Assert.Equal(new Rect(16 / 256f, 1 - 48 / 128f, 10 / 256f, 16 / 128f), a.uv);
		// The vertex rect is xoffset 1, minus yoffset -2, width 10, and minus height -16.
		Assert.Equal(new Rect(1, -2, 10, -16), a.vert);
		Assert.Null(FontCharacterInfo.GetCharacterInfo(info, 'B'));
	}

	/// <summary>
	/// Nothing in the game calls PlaySFX; the catalogue manager's Awake registers it (and then
	/// fails on its missing prefabs) once the wheels are loaded.
	/// </summary>
	[Fact]
	public void PlaySFXPlaysAClipUnlessOneIsPlaying()
	{
		GameObject go = new GameObject("CatalogManager");
		AudioSource source = go.AddComponent<AudioSource>();
		// The first clip is given a length of 60, so it is still playing when the second call
		// comes.
		go.AddComponent<Viewer3DManager>().m_sfx = new[] { new AudioClip { name = "first", length = 60 }, new AudioClip { name = "second" } };
		CatalogManager.PlaySFX(0);
		CatalogManager.PlaySFX(1);
		// The second call does not replace the clip that is still playing.
		Assert.Equal("first", source.clip.name);
		Assert.True(source.isPlaying);
	}
}
