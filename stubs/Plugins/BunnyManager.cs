// Stands in for the cross-promotion client BunnyManager.BunnyManagerWrapper (held by the project's
// UtilityContainer). Headless stand-in written from the game's calls: Initialize makes it ready at
// once with a blank placeholder promo image and raises Initialized; nothing is downloaded.
using System;
using UnityEngine;

namespace BunnyManager
{
	public class BunnyManagerWrapper
	{
		public const string PromoAddress = "http://www.crosspromo.example/redirect";

		private Texture2D texture;
		private string language = "en";

		public event EventHandler Initialized;

		public bool IsBunnyInitialized { get; private set; }

		/// <summary>Seconds the promo hand stays up.</summary>
		public float ShowTime { get { return 5f; } }

		/// <summary>Blank placeholder promo image, or null before Initialize.</summary>
		public Texture2D Texture
		{
			get
			{
				if (texture == null && IsBunnyInitialized)
					texture = new Texture2D(200, 100);
				return texture;
			}
		}

		public string RedirectURL { get { return PromoAddress + "?lang=" + language; } }

		public void Initialize(string language, bool flag)
		{
			this.language = language;
			IsBunnyInitialized = true;
			Console.WriteLine("[bunny] ready (language " + language + "), nothing downloaded");
			if (Initialized != null) Initialized(this, EventArgs.Empty);
		}
	}
}
