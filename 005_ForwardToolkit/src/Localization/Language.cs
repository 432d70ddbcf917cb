/*
 * Loads localized strings from one or more XML files into per-language descriptors, keeps one
 * language active, and answers key lookups against it. Construction runs Initialization, which for
 * each file in order first reads the language list and default, then attaches each container's
 * entries to a language already listed. After all files load, the active language is the first one
 * marked selected, else the first registered. Setting CurrentLanguageShortName raises
 * CurrentLanguageChanged, and loading data for the language that was current raises
 * CurrentLanguageUpdated once, after all files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.Logging;

namespace Forward.Toolkit.Localization
{
	public sealed class Language : ILocalizationProvider, ISyncronizable
	{
		private const string XmlSourceFile = "language.xml";

		private static readonly ILogger s_logger = LogManager.GetCurrentClassLogger();
		
		private LanguageDescriptor _activeLanguage;
		private readonly object _syncRoot = new object();
		/// <summary>
		/// Keyed by short name under current-culture case-insensitive comparison, so "EN" and "en"
		/// share one entry.
		/// </summary>
		private readonly Dictionary<string, LanguageDescriptor> _languages = new Dictionary<string, LanguageDescriptor>(StringComparer.CurrentCultureIgnoreCase);

		public event EventHandler CurrentLanguageChanged;
		public event EventHandler CurrentLanguageUpdated;

		public Language()
		{
			Initialization(new List<string> { XmlSourceFile });
		}

		public Language(List<string> xmlSourceFileList)
		{
			// Putting the built-in file first lets later files override its languages and entries.
			// The caller's list itself gains the entry.
			xmlSourceFileList.Insert(0, XmlSourceFile);
			Initialization(xmlSourceFileList);
		}

		public void Initialization(IList<string> xmlSourceFileList)
		{
			try
			{
				var currentLanguageUpdated = false;
				xmlSourceFileList.ForEach(
					source =>
					{
						XmlDocument document = new XmlDocument();
						document.Load(source);
						// The list must be read before the data, because containers for languages
						// not yet registered are skipped.
						LoadLanguageList(document);
						if (LoadLanguagesData(document))
							currentLanguageUpdated = true;

					});

				if (currentLanguageUpdated)
					OnCurrentLanguageUpdated();

				// Chosen only after every file is loaded, so a default set by a later file wins.
				_activeLanguage = _languages.Values.FirstOrDefault(t => t.IsSelected) ?? _languages.Values.FirstOrDefault();
			}
			catch (Exception)
			{
				// A failed load leaves no active language rather than one from a partial load, and
				// the exception still reaches the caller.
				_activeLanguage = null;
				
				throw;
			}
		}

		private bool LoadLanguagesData(XmlDocument doc)
		{
			bool currentLanguageUpdated = false;

			// Captured before any container is read, so the comparison at the end uses the
			// language that was active when loading began.
			var currentLanguageShortName = ((ILocalizationProvider) this).CurrentLanguageShortName;
			
			foreach (var container in doc.SelectNodes("/localization/container").OfType<XmlElement>())
			{
				var locale = container.Attributes["lang"].Return(x => x.Value);

				LanguageDescriptor langDescriptor;
				if (!_languages.TryGetValue(locale, out langDescriptor))
					continue;

				var languageData = LoadLanguageData(container);

				// A later file's container replaces the whole data set for that language. Its
				// entries are not merged with the earlier ones.
				langDescriptor.Data = new LanguageData(languageData);

				if (currentLanguageUpdated == false && locale == currentLanguageShortName)
					currentLanguageUpdated = true;
			}
			return currentLanguageUpdated;
		}

		private static Dictionary<string, string> LoadLanguageData(XmlNode langEntry)
		{
			var langDict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
			foreach (var entryItem in langEntry.ChildNodes.OfType<XmlElement>())
			{
				var key = entryItem.Attributes["name"].Return(x => x.Value);
				// Entries with a blank name are dropped, and for duplicate names within one
				// container the first entry wins.
				if (string.IsNullOrWhiteSpace(key) || langDict.ContainsKey(key))
					continue;

				langDict[key] = entryItem.InnerText;
			}

			return langDict;
		}

		private void LoadLanguageList(XmlDocument doc)
		{
			ParseLanguages(doc);

			string defaultLanguage = GetDefaultLanguageFromXml(doc);

			// A file that names no default keeps the default chosen by an earlier file.
			if (!string.IsNullOrEmpty(defaultLanguage) || string.IsNullOrEmpty(DefaultLanguageShortName))
				TrySetDefaultLanguage(defaultLanguage);
		}
		private void OnCurrentLanguageChanged()
		{
			var eh = CurrentLanguageChanged;
			if (eh != null)
			{
				eh(this, EventArgs.Empty);
			}
		}

		private void OnCurrentLanguageUpdated()
		{
			var eh = CurrentLanguageUpdated;
			if (eh != null)
			{
				eh(this, EventArgs.Empty);
			}
		}

		private void ParseLanguages(XmlDocument document)
		{
			var langNodeList = document.SelectNodes("/localization/list/lang");
			foreach (XmlElement currentNode in langNodeList.OfType<XmlElement>())
			{
				var currentNodeInnerText = currentNode.InnerText;

				var desc = currentNode.Attributes["title"].Return(x => x.Value, currentNodeInnerText);

				var languageDesc = new LanguageDescriptor(currentNodeInnerText, desc) {IsSelected = false};

				// A language listed again in a later file gets a new descriptor, which drops its
				// earlier data and selection flag.
				_languages[currentNodeInnerText] = languageDesc;
			}
		}

		private static string GetDefaultLanguageFromXml(XmlDocument document)
		{
			var listNode = document.SelectSingleNode("/localization/list");
			if (listNode?.Attributes == null)
				return string.Empty;

			var langAttribute =  listNode.Attributes["default"];

			// A missing attribute gives null and a present one gives its value, so both count as
			// "no default" in LoadLanguageList.
			var defaultLanguage = (langAttribute == null) ? 
				null : langAttribute.Return(language => language.Value, string.Empty);

			return defaultLanguage;
		}

		private void TrySetDefaultLanguage(string language)
		{
			// If the named language is unknown or empty, the first registered language is marked
			// selected instead. Nothing happens when no languages are registered.
			var langDescr = !string.IsNullOrEmpty(language) && _languages.ContainsKey(language)
				? _languages[language]
				: _languages.Values.FirstOrDefault();

			if(langDescr == null)
				return;

			langDescr.IsSelected = true;
			DefaultLanguageShortName = language;
		}

		private LanguageDescriptor ResolveLocale(string locale)
		{
			if (locale == null)
				return _activeLanguage;

			// An explicit but unknown locale resolves to null, which makes Get return the default
			// value.
			return _languages.ContainsKey(locale) ? _languages[locale] : null;
		}

		public IEnumerable<string> GetAvailableIdList()
		{
			// Combines the key sets of all languages into one distinct list, with languages that
			// have no data adding nothing. It needs at least one language, because Aggregate has
			// no seed.
			var idList = _languages.Values.Select(language => language.Data)
				.Select(data => data?.Keys.AsEnumerable() ?? Enumerable.Empty<string>())
				.Aggregate((result, current) => result.Union(current));

			return idList;
		}

		public String Get(String key, String defaultValue = null, String locale = null)
		{
			var languageInfo = ResolveLocale(locale);
			// With no default given, the key itself is returned. For example, Get("Menu.Open")
			// with no translation yields "Menu.Open".
			defaultValue = defaultValue ?? key;

			var langData = languageInfo?.Data;
			if (langData == null)
				return defaultValue;

			var value = langData[key];
			if(value == null)
				s_logger.Debug($"Localization missed: {key} does not have translation for {locale} locale, default value {defaultValue} going to be used.");

			// A missing value and a whitespace-only value both fall back to the default, but only
			// a missing one is logged.
			return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
		}

		IEnumerable<string> ILocalizationProvider.AvailableLanguageShortNameList => _languages.Keys;
		string ILocalizationProvider.GetFullName(string shortName) => _languages[shortName].Description;

		public string DefaultLanguageShortName { get; private set; }

		string ILocalizationProvider.CurrentLanguageShortName
		{
			get => _activeLanguage.Return(t => t.Name);
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new ArgumentException("value");
				}

				lock (_syncRoot)
				{
					// Comparing under the lock means the event fires only on a real change.
					// Assigning the same name twice raises it once.
					if (value != ((ILocalizationProvider)this).CurrentLanguageShortName)
					{
						_activeLanguage = _languages[value];
						OnCurrentLanguageChanged();
					}
				}
			}
		}

		public IEnumerable<KeyValuePair<string, string>> GetCategory(string category)
		{
			return _activeLanguage.Data?.CollectCategory(category) ?? Enumerable.Empty<KeyValuePair<string, string>>();
		}

		public object SyncRoot => _syncRoot;

		private class LanguageDescriptor
		{
			LanguageData _data;

			public LanguageDescriptor(string name, string descriprion)
			{
				Name = name;
				Description = descriprion;
			}

			public bool IsSelected { get; set; }
			public String Name { get; private set;  }
			public String Description { get; private set; }

			public LanguageData Data
			{
				get => _data;

				set
				{
					// Clears the old data's back-reference before attaching the new one, so each
					// data set points to at most one descriptor.
					_data.Do(t => t.Descriptor = null);
					_data = value;
					_data.Do(t => t.Descriptor = this);
				}
			}
		}

		private class LanguageData
		{
			readonly IDictionary<String, String> _dict;

			public LanguageData(IDictionary<String, String> dict)
			{
				_dict = dict;
			}

			public LanguageDescriptor Descriptor { get; set; }

			public String this[String key]
			{
				get
				{
					String innerResult;

					return _dict.TryGetValue(key, out innerResult) ? innerResult : null;
				}
			}

			internal ICollection<string> Keys => _dict.Keys;

			internal IEnumerable<KeyValuePair<string, string>> CollectCategory(string category)
			{
				// For category "Menu", matches "Menu.Open" and "Menu:Title". Keys with a dot come
				// before keys with a colon.
				var enumerableOfKeysEnum =
					_dict.Keys.Where(t => t.StartsWith(category + "."))
						.Concat(_dict.Keys.Where(t => t.StartsWith(category + ":")));

				var query =
					from key in
						enumerableOfKeysEnum
					select new KeyValuePair<string, string>(key, _dict[key].Replace("\\n", "\n"));

				// Materialized into a list, so callers get a snapshot of the entries at the time
				// of the call.
				return query.ToList();
			}
		}
	}
}
