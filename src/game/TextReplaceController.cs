using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// The texts of the game's language, read from every file of assets/strings/&lt;language&gt;/
	/// (in name order, a later file wins a repeated key):
	/// &lt;phrases&gt;&lt;phrase key="..." text="..."/&gt;&lt;/phrases&gt;.
	/// A parameter goes where the text says {0}. A missing key gives the key itself.
	/// </summary>
	public static class TextReplaceController {

		private const string stringsDirectory = "assets/strings/";

		private static string loadedLanguage;
		private static Dictionary<string, string> texts = new Dictionary<string, string>();

		public static bool isInstance
		{
			get { return Texts.Count > 0; }
		}

		/// <summary>
		/// Read again whenever the game's language differs from the one read.
		/// </summary>
		private static Dictionary<string, string> Texts
		{
			get
			{
				if (loadedLanguage == GameController.language)
					return texts;

				loadedLanguage = GameController.language;
				texts.Clear();
				string directory = stringsDirectory + loadedLanguage;
				if (!Directory.Exists(directory))
					return texts;

				string[] files = Directory.GetFiles(directory, "*.xml");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					XmlDocument document = new XmlDocument();
					// Clearing the resolver keeps the XML loader from fetching external resources.
					document.XmlResolver = null;
					document.Load(file);
					foreach (XmlNode node in document.DocumentElement)
					{
						if (node.Name != "phrase")
							continue;
						texts[node.Attributes["key"].Value] = node.Attributes["text"].Value;
					}
				}
				return texts;
			}
		}

		public static string GetTextByKey(string key)
		{
			string text;
			return key != null && Texts.TryGetValue(key, out text) ? text : key;
		}

		public static string GetTextWithParameter(string key, object parameter)
		{
			return GetTextByKey(key).Replace("{0}", Convert.ToString(parameter));
		}

		/// <summary>
		/// The key's text with the parameter filled in is the key of the text returned, e.g.
		/// "ToLevelString" = "Level{0}_quote" gives the text of "Level7_quote" for 7.
		/// </summary>
		public static string GetTextThroughParameter<T>(string key, T parameter)
		{
			return GetTextByKey(GetTextWithParameter(key, parameter));
		}

		/// <summary>
		/// The text of "Level&lt;number&gt;_name".
		/// </summary>
		public static string GetLevelName(int number)
		{
			return GetTextByKey("Level" + number + "_name");
		}

		/// <summary>
		/// Puts the language's text settings on a Text: its line spacing ("TextLineSpacing").
		/// </summary>
		public static void SetTextParametr(Text text)
		{
			text.lineSpacing = float.Parse(GetTextByKey("TextLineSpacing"), CultureInfo.InvariantCulture);
		}
	}
}
