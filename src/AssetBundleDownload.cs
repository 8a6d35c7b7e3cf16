/*
 * Hands out asset bundles from a static cache keyed by path and shared by every instance. A cached
 * path returns at once with no callback; otherwise null is returned while a coroutine downloads
 * the bundle, caches it on success and then calls back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleDownload : MonoBehaviour {

	public delegate void OnComplete(bool status, WWW www);

	//このアプリ実行中に読み込んだアセットバンドル（パスごと）
	private static Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

	private WWW www;	//ダウンロード中の通信

	//読み込み済みならすぐ返す（コールバックなし）。なければnullを返してダウンロードし、終わったらコールバック
	public AssetBundle getAssetBundle(string path, int version, OnComplete callBack){
		AssetBundle bundle;
		if (loadedBundles.TryGetValue (path, out bundle)) {
			return bundle;
		}
		StartCoroutine (download (path, version, callBack));
		return null;
	}

	IEnumerator download(string path, int version, OnComplete callBack){
		Config config = new Config ();
		www = WWW.LoadFromCacheOrDownload (config.getSiteUrl () + path, version);
		yield return www;

		// Success needs both no error and a bundle; a failure is not cached, so the next request
		// for that path downloads again.
		bool status = www.error == null && www.assetBundle != null;
		if (status) {
			loadedBundles [path] = www.assetBundle;
		}
		callBack (status, www);
	}

	//ダウンロードの進み具合（0〜1）
	public float getProgress(){
		if (www == null) {
			return 0f;
		}
		return www.progress;
	}
}
