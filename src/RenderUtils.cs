/*
 * Static helpers that walk every Renderer or GUIWrapper under a transform to swap or destroy
 * materials, set alpha or visibility, and measure combined bounds, plus a helper that saves a
 * texture as PNG.
 */
using UnityEngine;
using System.IO;

public static class RenderUtils {

	public static void setMaterial(Transform t,string oldMaterialName, Material newMaterial)
	{
		
		// Renderer.materials returns a copy of the array, so the edited array is assigned back at
		// the end.
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			Material[] mats = r.materials;
			for (int i = 0; i < mats.Length; i++) 
			{
				// Matches by substring, because instanced material names carry an "(Instance)"
				// suffix.
				if(mats[i].name.Contains(oldMaterialName))
				{
					// The renderer's instance is destroyed and replaced by newMaterial, which
					// every match then shares.
					MonoBehaviour.DestroyImmediate(mats[i],true);
					mats[i] = newMaterial;
					
				}
			}
			r.materials = mats;
		}
		
	}
	
	public static void setAlpha(Transform t,string materialName, float alpha)
	{
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			Material[] mats = r.materials;
			for (int i = 0; i < mats.Length; i++) 
			{
				// Only materials whose name contains materialName change; those whose name contains
				// hiddenMaterialName keep their colour and alpha.
				if(mats[i].name.Contains(materialName) && !mats[i].name.Contains(CatalogManager.hiddenMaterialName))
				{
					Color color = mats[i].color;
					mats[i].color = new Color(color.r,color.g,color.b,alpha);
				}
			}
			r.materials = mats;
		}
	}
	
	
	public static void setAlpha(Transform t, float alpha)
	{
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			Material[] mats = r.materials;
			for (int i = 0; i < mats.Length; i++) 
			{
				// Same rule as the named overload, applied to every material.
				if(!mats[i].name.Contains(CatalogManager.hiddenMaterialName))
				{
					Color color = mats[i].color;
					mats[i].color = new Color(color.r,color.g,color.b,alpha);
				}
			}
			r.materials = mats;
		}
	}
	
	
	public static void destroyMaterials(Transform t)
	{
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			foreach(Material m in r.materials)
			{ 
				// Every material instance on every child renderer is destroyed immediately.
				MonoBehaviour.DestroyImmediate(m, true);
			}
		}
	}
	
	public static void setAlpha(GUIWrapper gw, float alpha)
	{
		GUIWrapper[] wrappers = gw.GetComponentsInChildren<GUIWrapper>();
		
		foreach (GUIWrapper w in wrappers)
		{
			w.SetAlpha = alpha;
		}
		
	}
	
	public static void setVisible(Transform tr, bool visible)
	{
		Renderer[] renderers = tr.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			r.enabled = visible;
		}
	}
	
	public static void setVisible(GUIWrapper gw, bool visible)
	{
		GUIWrapper[] wrappers = gw.GetComponentsInChildren<GUIWrapper>();

		foreach (GUIWrapper w in wrappers)
		{
			w.Visible = visible;
		}
	
	}
	
	public static Vector3 getBoundsSize(Transform t)
	{
		// With no renderers, the returned size is zero.
		Bounds bounds = new Bounds ();
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers)
		{
			bounds.Encapsulate(r.bounds);
		}
		return bounds.size;
	}

	public static void SaveTextureToPng(Texture2D texture, string fileName, string path) 
	{
		byte[] _bytes = texture.EncodeToPNG();
		// Writes to path/fileName.png; File.WriteAllBytes overwrites an existing file.
		File.WriteAllBytes(path + "/"+ fileName + ".png", _bytes);
	}
	
}
