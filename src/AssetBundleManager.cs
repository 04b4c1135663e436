/*
 * Callers run downloadAssetBundle as a coroutine to its end before getAssetBundle can return that
 * bundle; both work on loadedBundles, and Unload takes an entry back out of it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads the 3D bundles and keeps the loaded ones by name and version. Bundles go through the
/// cache, so one fetched during the sync is read from disk later.
/// </summary>
public static class AssetBundleManager{
	const string bundleDir		="http://www.wheelcatalog.example/data/app/bundles/";
	const string bundleExt		=".unity3d";

	private static Dictionary<string, AssetBundle> loadedBundles=new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Versions of one name stay apart: name "rim" with version 3 gives the key "rim@3".
	/// </summary>
	private static string getKey(string name, int version){
		return name+"@"+version;
	}

	/// <summary>
	/// Null until downloadAssetBundle has stored the bundle, and null again after Unload.
	/// </summary>
	public static AssetBundle getAssetBundle(string name, int version){
		AssetBundle bundle=null;
		loadedBundles.TryGetValue(getKey(name,version),out bundle);
		return bundle;
	}

	public static IEnumerator downloadAssetBundle(string name, int version){
		string key=getKey(name,version);
		if(!loadedBundles.ContainsKey(key)){
			WWW www=WWW.LoadFromCacheOrDownload(bundleDir+name+bundleExt,version);
			ConnectionHelper.iniRequest();
			while (!www.isDone)
			{
				// A false inProgress ends the wait: the sync-error popup shows and the coroutine
				// throws.
				if (!ConnectionHelper.inProgress(www))
				{
					ConnectionHelper.showPopup(PopupType.syncError);
					throw new Exception("Timeout");
				}
				yield return null;
			}

			yield return www;
			if (www.error != null){
				ConnectionHelper.showPopup(PopupType.syncError);
				throw new Exception(www.error);
			}

			AssetBundle bundle=www.assetBundle;
			if (bundle == null){
				ConnectionHelper.showPopup(PopupType.syncError);
				throw new Exception("Unable to download asset");
			}
			// Reached only when no error arose, so a failed download leaves no entry and a later
			// call tries again.
			loadedBundles[key]=bundle;

			www.Dispose();
		}
	}

	public static void Unload(string name, int version, bool allObjects){
		string key=getKey(name,version);
		AssetBundle bundle;
		if(loadedBundles.TryGetValue(key,out bundle)){
			bundle.Unload(allObjects);
			loadedBundles.Remove(key);
		}
	}
}
