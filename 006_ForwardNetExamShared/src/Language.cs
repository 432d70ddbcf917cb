/*
 * Loads UI strings for several languages from language.xml and serves them through the
 * localization service as a lazily created singleton. The constructor reads the language list
 * first and the per-language containers second, so text attaches only to languages the list
 * declares. Any failure while loading leaves no active language, and Get then falls back to the
 * supplied default or to the key itself. Switching the current language is serialized on SyncRoot
 * and raises CurrentLanguageChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Forward.Toolkit;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.Localization;

namespace Forward.NetExam.Shared
{
  /// <summary>
  /// Simple language provider
  /// </summary>
  public sealed class Language : ILocalizationProvider, ISyncronizable
  {
    private const string XmlSourceFile = @"language.xml";


    private class LanguageDescriptor
    {
      public LanguageDescriptor(string name, string description)
      {
        Name = name;
        Description = description;
      }

      public bool IsSelected { get; set; }
      public string Name { get; private set; }
      public string Description { get; private set; }
      private LanguageData _data = null;

      public LanguageData Data
      {
        get { return _data; }
        set
        {
          // Detaches the previous data from this descriptor before linking the new one, so a data
          // object does not keep pointing at a descriptor it no longer belongs to.
          _data.Do(t => t.Descriptor = null);

          _data = value;
          _data.Do(t => t.Descriptor = this);
        }
      }
    }

    private class LanguageData
    {
      public LanguageData(IDictionary<string, string> dict)
      {
        _dict = dict;
      }

      public LanguageDescriptor Descriptor { get; set; }
      private readonly IDictionary<string, string> _dict = null;

      public string this[string key]
      {
        get
        {
          string result = null;
          if (!_dict.TryGetValue(key, out result))
          {
            return null;
          }
          return result;
        }
      }

      internal IEnumerable<KeyValuePair<string, string>> CollectCategory(string category)
      {
        // Keys are matched by prefix with either a dot or a colon separator, dot keys first. For
        // category "Menu", the keys "Menu.Open" and "Menu:Help" match but "MenuBar" does not.
        // Literal backslash-n sequences in values become real line breaks.
        return _dict.Keys.Where(t => t.StartsWith(category + ".")).
          Concat(_dict.Keys.Where(t => t.StartsWith(category + ":"))).
          Select(t => new KeyValuePair<string, string>(t, _dict[t].Replace(@"\n", "\n"))).ToList();
      }
    }

    /// <summary>
    /// Lazy in its default mode builds the instance once, even under concurrent access, and the
    /// factory registers it with the localization service as soon as it exists.
    /// </summary>
    private static readonly Lazy<Language> s_instance = new Lazy<Language>(() =>
    {
      var result = new Language();
      LocalizationService.Instance.LocalizationProvider = result;
      return result;
    });

    private readonly Dictionary<string, LanguageDescriptor> _languages = new Dictionary<string, LanguageDescriptor>(StringComparer.CurrentCultureIgnoreCase);

    private Language()
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        // With a null resolver the document does not fetch external DTDs or entities.
        doc.XmlResolver = null;
        doc.Load(XmlSourceFile);

        LoadLanguageList(doc);
        LoadLanguagesData(doc);

        // Выбор активного языка
        // Если язык не выбран - выбирается первый
        _activeLanguage = _languages.Values.FirstOrDefault(t => t.IsSelected) ??
                                                _languages.Values.FirstOrDefault();
      }
      catch (Exception)
      {
        _activeLanguage = null;
      }
    }

    private void LoadLanguagesData(XmlDocument doc)
    {
      // Загрузка данных для каждого языка
      foreach (XmlElement container in doc.SelectNodes("/localization/container").OfType<XmlElement>())
      {
        // A container without a lang attribute passes null to TryGetValue, which throws, and the
        // constructor then ends up with no active language. Containers for languages missing from
        // the list are skipped.
        string lang = container.Attributes["lang"].Return(t => t.Value, null);
        LanguageDescriptor destLanguage = null;
        if (_languages.TryGetValue(lang, out destLanguage))
        {
          Dictionary<string, string> destData = LoadLanguageData(container);
          destLanguage.Data = new LanguageData(destData);
        }
      }
    }

    private static Dictionary<string, string> LoadLanguageData(XmlNode langEntry)
    {
      Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
      foreach (XmlElement childNode in langEntry.ChildNodes.OfType<XmlElement>())
      {
        string name = childNode.Attributes["name"].Return(t => t.Value, null);
        // Blank names are ignored and the first element with a given name wins. Because the
        // comparer ignores case, "Title" after "title" is dropped.
        if (!string.IsNullOrWhiteSpace(name) && !result.ContainsKey(name))
        {
          result[name] = childNode.InnerText;
        }
      }
      return result;
    }

    private void LoadLanguageList(XmlDocument doc)
    {
      // Загрузка списка языков
      foreach (XmlElement elem in doc.SelectNodes("/localization/list/lang").OfType<XmlElement>())
      {
        string langName = elem.InnerText;
        // The title defaults to the language name, and only select="1" marks a language as
        // preselected. A repeated name replaces the earlier descriptor.
        string langTitle = elem.Attributes["title"].Return(t => t.Value, langName);
        LanguageDescriptor descriptor = new LanguageDescriptor(langName, langTitle)
        {
          IsSelected = elem.Attributes["select"].Return(t => t.Value == "1", false)
        };
        _languages[langName] = descriptor;
      }
    }

    private readonly object _syncRoot = new object();
    private LanguageDescriptor _activeLanguage = null;

    private void OnCurrentLanguageChanged()
    {
      EventHandler handler = CurrentLanguageChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    public static Language Instance
    {
      get { return s_instance.Value; }
    }

    public string Get(string dataname, string defaultValue = null)
    {
      // For example, Get("Exit") returns "Exit" when there is no entry, the entry is blank or no
      // data is loaded. If a default is passed, that default is returned instead.
      if (defaultValue == null)
      {
        defaultValue = dataname;
      }
      if (_activeLanguage == null || _activeLanguage.Data == null)
      {
        return defaultValue;
      }
      var result = _activeLanguage.Data[dataname];
      if (!string.IsNullOrWhiteSpace(result))
      {
        return result;
      }
      return defaultValue;
    }

    string ILocalizationProvider.CurrentLanguage
    {
      get { return _activeLanguage.Return(t => t.Name, null); }
      set
      {
        if (string.IsNullOrWhiteSpace(value))
        {
          throw new ArgumentException("value");
        }

        // The change happens under the lock that SyncRoot exposes, and the handlers run while it
        // is held. A name missing from the list makes the dictionary indexer throw
        // KeyNotFoundException.
        lock (_syncRoot)
        {
          if (value != ((ILocalizationProvider)this).CurrentLanguage)
          {
            _activeLanguage = _languages[value];
            OnCurrentLanguageChanged();
          }
        }
      }
    }

    public IEnumerable<KeyValuePair<string, string>> GetCategory(string category)
    {
      return _activeLanguage.Data.CollectCategory(category);
    }

    public IEnumerable<string> AvailableLanguages
    {
      get { return _languages.Keys; }
    }

    public event EventHandler CurrentLanguageChanged;

    public object SyncRoot
    {
      get { return _syncRoot; }
    }
  }
}
