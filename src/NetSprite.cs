/*
 * Downloads an image from a URL in a coroutine and keeps it as a texture that GetAsset turns into
 * a Sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetSprite : MonoBehaviour {

	protected UnityEngine.Object  m_Asset;
	void Start () {
		
	}
	
	public void LoadNetSprite(string url)
	{
		StartCoroutine(IDownloadImageByUrl(url));
	}
	// 通过网址下载网络图片的协程  
	IEnumerator IDownloadImageByUrl(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		{ 
			m_Asset=www.texture;
		}
		www.Dispose();
	}
	public UnityEngine.Object GetAsset()
	{
		// Requires a finished, successful download, since m_Asset stays null until then. Each call
		// builds a new Sprite pivoted at the bottom-left corner.
		Texture2D texture = (Texture2D)m_Asset;
		Sprite sprite = Sprite.Create(texture,new Rect(0, 0, texture.width, texture.height),new Vector2(0, 0));
		return sprite;
	}
}
