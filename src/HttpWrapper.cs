using UnityEngine;
using System.Text;
using System;
using System.Collections;

public class HttpWrapper : MonoBehaviour { 
 
    public delegate void OnComplete(bool status, WWW www);
    
    public void GET(string url, OnComplete callBack) { 
        WWW www = new WWW(url); 
        StartCoroutine(WaitForRequest(www, callBack)); 
    } 
 
    public void POST(string url, WWWForm post, OnComplete callBack) { 
        WWW www = new WWW(url, post); 
        StartCoroutine(WaitForRequest(www, callBack)); 
    } 
    
	IEnumerator WaitForRequest(WWW www, OnComplete callBack) 
	{ 
	    // Yielding a WWW suspends the coroutine until the request is done.
	    yield return www; 

	    // Status is true only when error is null; the callback receives the WWW in either case.
	    if (www.error == null ) 
	    { 
	        callBack(true, www);
	    } else { 
	        callBack(false, www);
	    }     
	} 
	
	//POSTでJSONを投げる
	public void PostJson(string url, string postJsonStr, OnComplete callBack){
	    Hashtable headers = new Hashtable();
	    headers.Add("Content-Type","application/json; charset=UTF-8");

	    byte[] postByteData = Encoding.UTF8.GetBytes(postJsonStr);
	    // Supplying a body makes this a POST that carries the raw UTF-8 JSON with the header set
	    // above.
	    WWW www = new WWW(url, postByteData, headers);

	    StartCoroutine(WaitForRequest(www, callBack));
	}
}
