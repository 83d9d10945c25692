/*
 * Loads assets from encrypted bundle files in the streaming assets "/Windows/" folder. Each
 * bundle's file name is the SHA-1 hex of path + filename. The file is decrypted with AesManager
 * into memory and opened as an AssetBundle. The asset is then taken by its plain filename, and the
 * bundle is unloaded. Load returns a GameObject; LoadOnly<T> returns either a component or a cast
 * asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LoadAsset
{
	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="path">読み込みたアセット(プレハブ)があるパス  (//Application.streamingAssetsPath + "/Windows/" これは付かない)</param>
	/// <param name="filename">読み込みたいファイルの名前</param>
	/// <param name="onFinished">コールバック</param>
	/// <returns></returns>
	static string folderPath = Application.streamingAssetsPath + "/Windows/";
	public static readonly string Password = "PASSWORD_PLACEHOLDER";
	public static readonly string Salt = "SALT_PLACEHOLDER";

	public static IEnumerator Load(string path, string filename, Action<GameObject> onFinished)
	{
		// With an empty path, as Language uses, the bundle name is the hash of the file name
		// alone.
		var aesFileName = StringHash.GetHashString(path + filename);
		// 暗号化されているアセットバンドルを復号し、読み込む
		var assetbundle = AssetBundle.LoadFromMemory(AesManager.GetDecryptedData(folderPath + aesFileName, Salt, Password));

		// 取得したファイルから、オブジェクトを取得する
		var request = assetbundle.LoadAssetAsync<GameObject>(aesFileName);
		// The coroutine pauses here until the async request finishes, before the synchronous load
		// by filename.
		yield return request;
		var prefab = assetbundle.LoadAsset<GameObject>(filename);

		// アセットバンドルのアンロード
		assetbundle.Unload(false);

		if (onFinished != null)
		{
			onFinished(prefab);
		}
	}

	public static IEnumerator LoadOnly<T>(string path, string filename, Action onEnded, Action<T> callback)
	{
		var aesFileName = StringHash.GetHashString(path + filename);
		// 暗号化されているアセットバンドルを復号し、読み込む
		var assetbundle = AssetBundle.LoadFromMemory(AesManager.GetDecryptedData(folderPath + aesFileName, Salt, Password));

		// 取得したファイルから、オブジェクトを取得する
		var request = assetbundle.LoadAssetAsync<T>(aesFileName);
		yield return request;
		var asset = assetbundle.LoadAsset(filename);

		var type = asset.GetType();
		// For a GameObject, such as a prefab carrying a script, the result is its T component;
		// other assets, such as a Font, are cast straight to T.
		if (type == typeof(GameObject))
		{
			var convertValue = ((GameObject)asset).GetComponent<T>();
			// アセットバンドルのアンロード
			assetbundle.Unload(false);
			if (callback != null)
			{
				callback(convertValue);
			}
		}
		else
		{
			var convertValue = (T)(object)asset;
			// アセットバンドルのアンロード
			assetbundle.Unload(false);
			if (callback != null)
			{
				callback(convertValue);
			}
		}

		// onEnded runs after the callback, once the bundle has been unloaded.
		if (onEnded != null)
		{
			onEnded();
		}
	}
}
