/*
 * Caches downloaded product assets on the device and reads them back. downloadAssetRaw fetches a
 * file only when the stored version is missing or lower than the one requested. With save set, it
 * writes image bytes to the persistent data folder and records the version; otherwise it keeps the
 * text under a temporary preference key. storeTempData later moves that temporary text to the
 * permanent data key and records its version, where getTextData reads it. Versions, text and
 * temporary text all live in PlayerPrefs under separate key prefixes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public static class AssetRawManager{
	/// <summary>
	/// The type picks the file-name prefix, the server folder and the extension. json has no prefix
	/// and uses the text folder and extension; every other value uses the image ones.
	/// </summary>
	public enum Type{ thumbnail, configurator, viewer, json }	
	
	/// <summary>
	/// PlayerPrefs key prefixes: the stored version number, the permanent text, and temporary text
	/// that storeTempData has not yet moved.
	/// </summary>
	const string assetVersionBase="av_";
	const string assetDataBase   ="ad_";
	const string tempDataBase    ="td_";

	const string imageDir        ="images/";
	const string jsonDir         ="json/";
	const string imageExt        =".png";
	const string jsonExt         =".json";

	const string confPrefix		="CONF_"; 	
	const string thumbPrefix	="THUMB_";		
	const string viewPrefix		="VIEW_";

	/// <summary>
	/// json has no case here, so it gets the empty prefix and its file name is the bare product
	/// name. For example, viewer and "X" give "VIEW_X", while json and "X" give "X".
	/// </summary>
	private static string getPrefix(Type type){
		string prefix=string.Empty;
		switch(type){
			case Type.configurator:{
				prefix=confPrefix;
				break;
			}
			case Type.thumbnail:{
				prefix=thumbPrefix;
				break;
			}
			case Type.viewer:{
				prefix=viewPrefix;
				break;
			}
		}	
		return prefix;
	}

	/// <summary>
	/// Only json maps to the text folder; every other type shares the image folder under the same
	/// remote base.
	/// </summary>
	private static string getDir(Type type){
		string dir=string.Empty;
		switch(type){
			case Type.json:{
				dir=jsonDir;
				break;
			}
			default:{
				dir=imageDir;
				break;
			}
		}
		return "http://www.wheelcatalog.example/data/app/"+dir;		
	}

	private static string getExt(Type type){
		string ext=string.Empty;
		switch(type){
			case Type.json:{
				ext=jsonExt;
				break;
			}
			default:{
				ext=imageExt;
				break;
			}
		}
		return ext;
	}
		
	/// <summary>
	/// Without a recorded version this returns an empty 0x0 texture, so callers still get an object
	/// before any download. LoadImage replaces that texture's size and pixels with the bytes read
	/// from disk.
	/// </summary>
	public static Texture2D getAssetTexture(string productName,Type type){
		Texture2D product=new Texture2D(0,0);
		string fileName=getPrefix(type)+productName;
		if(PlayerPrefs.HasKey(assetVersionBase+fileName)){
			product.LoadImage(getRawDataFromDisk(Application.persistentDataPath,fileName));
		}
		return product;
	}

	public static string getTextData(string productName){
		string productJson=null;
		if(PlayerPrefs.HasKey(assetDataBase+productName)){
			productJson=PlayerPrefs.GetString(assetDataBase+productName);
		}
		return productJson;
	}

	/// <summary>
	/// When temp is false, or no temporary entry exists, this falls back to the permanent copy,
	/// which is itself null if never stored.
	/// </summary>
	public static string getTextData(string productName,bool temp){
		string productJson=null;
		if(temp && PlayerPrefs.HasKey(tempDataBase+productName)){
			productJson=PlayerPrefs.GetString(tempDataBase+productName);
		}else{
			productJson=getTextData(productName);
		}
		return productJson;
	}

	/// <summary>
	/// Does nothing without a temporary entry. The temporary text is read through getTextData
	/// before DeleteKey removes it. The version key uses the bare product name, which matches the
	/// key downloadAssetRaw checks only for json, whose prefix is empty.
	/// </summary>
	public static void storeTempData(string productName, int version){
		if(PlayerPrefs.HasKey(tempDataBase+productName)){
			PlayerPrefs.SetString(assetDataBase+productName,getTextData(productName,true));
			PlayerPrefs.DeleteKey(tempDataBase+productName);
			PlayerPrefs.SetInt(assetVersionBase+productName,version);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Gives 0 when no version is stored, because that is the default of PlayerPrefs.GetInt.
	/// </summary>
	public static int getAssetVersion(string productName,Type type){
		return PlayerPrefs.GetInt(assetVersionBase+getPrefix(type)+productName);
	}


	private static bool IsImage(byte[] bytes)
    {
        return IsPNG(bytes) || IsJPG(bytes);
    }

    /// <summary>
    /// Compares only the first four bytes with fixed values; an array shorter than four bytes makes
    /// the indexing throw.
    /// </summary>
    private static bool IsPNG(byte[] bytes)
    {
        return (bytes[0] == 137
            && bytes[1] == 80
            && bytes[2] == 78
            && bytes[3] == 71);
    }

    private static bool IsJPG(byte[] bytes)
    {
        return (bytes[0] == 255
            && bytes[1] == 216
            && bytes[2] == 255
            && bytes[3] == 224);
    }

	/// <summary>
	/// Coroutine that skips all work when the stored version is at least the one requested: stored
	/// 3 with requested 3 downloads nothing, while requested 4 downloads. Only the save path
	/// records the version here; text versions are recorded later by storeTempData.
	/// </summary>
	public static IEnumerator downloadAssetRaw(string productName, int version, Type type, bool save){
		string fileName=getPrefix(type)+productName;
		if(!PlayerPrefs.HasKey(assetVersionBase+fileName) || 
			PlayerPrefs.GetInt(assetVersionBase+fileName)<version){
			WWW www=new WWW(getDir(type)+fileName+getExt(type));
            ConnectionHelper.iniRequest();
            // Polls once per frame. When ConnectionHelper.inProgress reports the request as
            // stalled, the sync error popup is shown and the coroutine ends with an exception.
            while (!www.isDone)
            {
                if (!ConnectionHelper.inProgress(www))
                {
                    ConnectionHelper.showPopup(PopupType.syncError);
                    www.Dispose();
                    throw new Exception("Timeout");
                }
                yield return null;
            }
            
			yield return www;
			if (www.error != null){
                ConnectionHelper.showPopup(PopupType.syncError);
				www.Dispose();
				throw new Exception(www.error);
			}
			
			// A saved download must start like an image. Otherwise nothing is written and the
			// version stays unchanged, so a later call retries.
			if(save){
                if (!IsImage(www.bytes))
                {
                    ConnectionHelper.showPopup(PopupType.syncError);
                    www.Dispose();
                    throw new Exception("Unable to download asset");
                }
                SaveRawDataToDisk(www.bytes,Application.persistentDataPath,fileName);
				PlayerPrefs.SetInt(assetVersionBase+fileName, version);					
			}else{
                if (www.text == null)
                {
                    ConnectionHelper.showPopup(PopupType.syncError);
                    www.Dispose();
                    throw new Exception("Unable to download asset");
                }
				PlayerPrefs.SetString(tempDataBase+fileName,www.text);
			}
			// Flushes the version or temporary text to storage right away, so it survives the app
			// closing before its next automatic save.
			PlayerPrefs.Save();
			
			www.Dispose();		
		}		
	}

	public static void SaveRawDataToDisk(byte[] data, string path,string fileName){
		File.WriteAllBytes(path+"/"+fileName,data);
	}
	
	public static byte[] getRawDataFromDisk(string path,string fileName){
		return File.ReadAllBytes(path+"/"+fileName);
	}

}
