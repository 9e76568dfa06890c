/*
 * Loads a sprite from an http(s) URL or a Resources path and hands it to a callback.
 */
using UnityEngine;
using System;

public class SpriteLoader {
	private Sprite sprite;
	public Action<Sprite> onLoaded;

	public SpriteLoader(string url, Action<Sprite> onLoaded) {
		this.onLoaded = onLoaded;
		
		if (url != null && (url.StartsWith("http:/") || url.StartsWith("https:/"))) {
			LeanLoader.load(url, new LLOptions().setUseCache(true).setOnLoad(onImageLoaded));
		} else {
			this.sprite = (url == null ? 
				null : 
				Resources.Load<Sprite>(url)
			);
			// Non-URL paths call back synchronously inside the constructor; a null URL yields a
			// null sprite.
			onLoaded(this.sprite);
		}
	}
	
	void onImageLoaded(Texture2D tex) {
		// The pivot is set at the bottom-left.
		sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
		onLoaded(sprite);
	}
}
