using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using AlvaVio.Library.LanguageService;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Строки локализации типов из каталога Config\Types\_localization: файлы &lt;имя&gt;.&lt;язык&gt;.resx
	/// (например Types.en.resx). Строка, которой нет в каталоге, ищется в предыдущем менеджере.
	/// </summary>
	public class CustomResourceManager
	{
		private readonly string _directory;
		private readonly CustomResourceManager _parent;
		private readonly Dictionary<string, Dictionary<string, string>> _stringsByLanguage = new Dictionary<string, Dictionary<string, string>>();

		public CustomResourceManager(string directory, CustomResourceManager parent)
		{
			_directory = directory;
			_parent = parent;
		}

		/// <summary>
		/// Текущий язык - язык, на котором написаны описания типов
		/// </summary>
		public bool IsDefaultCulture
		{
			get { return LanguageService.IsDefaultCulture; }
		}

		/// <summary>
		/// Строка по ключу на текущем языке или defaultValue
		/// </summary>
		public string GetString(string key, string defaultValue)
		{
			string value;
			if (GetStrings(LanguageService.CurrentLanguage.TwoLetterISOLanguageName).TryGetValue(key, out value))
				return value;
			return _parent != null ? _parent.GetString(key, defaultValue) : defaultValue;
		}

		private Dictionary<string, string> GetStrings(string language)
		{
			lock (_stringsByLanguage)
			{
				Dictionary<string, string> strings;
				if (!_stringsByLanguage.TryGetValue(language, out strings))
				{
					strings = new Dictionary<string, string>();
					if (Directory.Exists(_directory))
						foreach (var file in Directory.GetFiles(_directory, "*." + language + ".resx"))
							using (var reader = new ResXResourceReader(file))
								foreach (DictionaryEntry entry in reader)
									strings[(string)entry.Key] = entry.Value as string;
					_stringsByLanguage.Add(language, strings);
				}
				return strings;
			}
		}
	}
}
