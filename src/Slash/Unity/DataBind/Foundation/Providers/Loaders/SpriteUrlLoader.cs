using System;
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine.UI;
using Slash.Unity.DataBind.Foundation.Setters;

namespace Slash.Unity.DataBind.Foundation.Providers.Loaders
{
	[AddComponentMenu("Data Bind/Foundation/Formatters/[DB] Sprite Url Loader")]
	public class SpriteUrlLoader : DataProvider
	{
		/// <summary>
		/// <para>Data which contains sprite url.</para>
		/// </summary>
		[Tooltip("Data which contains sprite url.")]
		public DataBinding Data;
		
		private Sprite sprite;
		private string spriteUrl;

		/// <summary>
		///   <para>Current and latest formatted value.</para>
		/// </summary>
		public override object Value 
		{
			get
			{
				return sprite;
			}
		}

		/// <summary>
		///   <para>Setup data bindings.</para>
		/// </summary>
		protected void Awake()
		{
			this.AddBinding(this.Data);
		}

		// When image is loaded on network, set property here to update provider.
		private void onImageLoaded(Texture2D tex) {
			// Pivot Vector2.zero is the bottom-left corner.
			sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
			OnValueChanged(sprite);
		}

		/// <summary>
		///   <para>Update current value.</para>
		/// </summary>
		protected override void UpdateValue()
		{
			string url = Data.GetValue<string>();

			// The same url, including null twice, does nothing, so repeated updates do not reload.
			if (url == spriteUrl )
			{
				// Sprite url didn't change
				return;
			}

			// Set before loading so the download callback can tell whether its url is still
			// current. Value keeps the previous sprite meanwhile.
			spriteUrl = url;

			// Only http or https prefixes go to the network. Anything else is a Resources path,
			// and null gives a null sprite.
			if (url != null && (url.StartsWith("http:/") || url.StartsWith("https:/"))) {
				// Load image from network; a load for an url that was since replaced is dropped
				LeanLoader.load(url, new LLOptions().setUseCache(true).setOnLoad(tex => { if (url == spriteUrl) onImageLoaded(tex); }));
			} else {
				// Loaded from Assets/Resource
				sprite = (url == null ? 
					null : 
					Resources.Load<Sprite>(url)
				);
				OnValueChanged(sprite);
			}
		}
	}
}
