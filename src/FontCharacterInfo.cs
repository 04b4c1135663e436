using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The glyphs of a bitmap font, read from its BMFont text description.
/// </summary>
public class FontInfo {
	internal Font font;
	internal float lineSpacing;
	internal Dictionary<int, CharacterInfo> characters = new Dictionary<int, CharacterInfo>();

	/// <summary>
	/// Distance between two lines: the lineHeight of the common line.
	/// </summary>
	public float LineSpacing{
		get{ return lineSpacing; }
	}
}

/// <summary>
/// Reads the BMFont text description of each font once and gives its glyphs. Only the common line
/// (lineHeight, scaleW, scaleH) and the char lines are read; info, page, chars and kerning lines
/// are ignored.
/// </summary>
public static class FontCharacterInfo {

	private static List<FontInfo> fontInfos = new List<FontInfo>();

	/// <summary>
	/// Returns the id of the font's glyph data, parsing fontInfoText only the first time the font
	/// is seen.
	/// </summary>
	public static int SetFontInfo(Font font, string fontInfoText){
		for (int i = 0; i < fontInfos.Count; i++) {
			if (fontInfos[i].font == font) {
				return i;
			}
		}
		FontInfo fontInfo = parse(fontInfoText);
		fontInfo.font = font;
		fontInfos.Add(fontInfo);
		return fontInfos.Count - 1;
	}

	public static FontInfo GetFontInfo(int id){
		return fontInfos[id];
	}

	/// <summary>
	/// The glyph of charCode, or null when the font lacks it.
	/// </summary>
	public static CharacterInfo GetCharacterInfo(FontInfo fontInfo, int charCode){
		CharacterInfo info;
		fontInfo.characters.TryGetValue(charCode, out info);
		return info;
	}

	private static FontInfo parse(string text){
		FontInfo fontInfo = new FontInfo();
		float scaleW = 0;
		float scaleH = 0;
		List<Dictionary<string, string>> chars = new List<Dictionary<string, string>>();

		foreach (string line in text.Split('\n')) {
			string[] tokens = line.Split(new char[]{ ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length == 0) {
				continue;
			}
			Dictionary<string, string> values = getValues(tokens);
			switch (tokens[0]) {
				case "common": {
					fontInfo.lineSpacing = getFloat(values, "lineHeight");
					scaleW = getFloat(values, "scaleW");
					scaleH = getFloat(values, "scaleH");
					break;
				}
				case "char": {
					chars.Add(values);
					break;
				}
			}
		}

		// The atlas size is known only once the common line is read, so the glyphs are built last.
		foreach (Dictionary<string, string> values in chars) {
			float x = getFloat(values, "x");
			float y = getFloat(values, "y");
			float width = getFloat(values, "width");
			float height = getFloat(values, "height");

			CharacterInfo info = new CharacterInfo();
			info.index = (int)getFloat(values, "id");
			info.width = getFloat(values, "xadvance");
			// The glyph's rectangle in the atlas, v upwards.
			info.uv = new Rect(x / scaleW, 1 - (y + height) / scaleH, width / scaleW, height / scaleH);
			// The quad hangs below the pen line: yoffset down from it, height further down.
			info.vert = new Rect(getFloat(values, "xoffset"), -getFloat(values, "yoffset"), width, -height);
			fontInfo.characters[info.index] = info;
		}
		return fontInfo;
	}

	private static Dictionary<string, string> getValues(string[] tokens){
		Dictionary<string, string> values = new Dictionary<string, string>();
		for (int i = 1; i < tokens.Length; i++) {
			int eq = tokens[i].IndexOf('=');
			if (eq > 0) {
				values[tokens[i].Substring(0, eq)] = tokens[i].Substring(eq + 1).Trim('"');
			}
		}
		return values;
	}

	private static float getFloat(Dictionary<string, string> values, string key){
		return float.Parse(values[key], CultureInfo.InvariantCulture);
	}
}
