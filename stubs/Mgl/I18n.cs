// Stand-in for Mgl's I18n (Mgl localisation library, not available here): texts come from the
// Resources text asset "Locales/<locale>", a flat JSON object key -> text; a missing key answers
// the key itself; {0}-style arguments are filled with string.Format.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Mgl
{
    public class I18n
    {
        public static string[] locales = { "en-US", "es-ES" };

        private static readonly I18n instance = new I18n();
        private static Dictionary<string, string> texts;

        public static I18n Instance
        {
            get { return instance; }
        }

        public static void SetLocale(string locale)
        {
            var asset = Resources.Load("Locales/" + locale) as TextAsset;
            texts = asset == null
                ? new Dictionary<string, string>()
                : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
        }

        public string __(string key, params object[] args)
        {
            if (texts == null)
            {
                SetLocale(locales[0]);
            }
            string text;
            if (key == null || !texts.TryGetValue(key, out text))
            {
                return key;
            }
            if (args == null || args.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
