/*
 * GetScreenshot starts a coroutine that reads the whole screen into an RGB24 texture and passes it
 * to OnScreenshotReady when there is a subscriber.
 */
using System;
using UnityEngine;
using System.Collections;


public class SA_ScreenShotMaker : SAC_Singleton<SA_ScreenShotMaker> {

	public Action<Texture2D> OnScreenshotReady;


	public void GetScreenshot() {
		StartCoroutine(SaveScreenshot());
	}


	private IEnumerator SaveScreenshot() {
		// Waits until rendering for the frame is done, so ReadPixels captures the finished image.
		yield return new WaitForEndOfFrame();

		int Width = Screen.width;
		int Height = Screen.height;

		Texture2D tex = new Texture2D(Width, Height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, Width, Height), 0, 0);
		tex.Apply();
		if(OnScreenshotReady != null) {
			OnScreenshotReady(tex);
		}
	}
	 
}
