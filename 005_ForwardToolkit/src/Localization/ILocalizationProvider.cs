/*
 * Contract for language-switchable text lookup, with a change notification.
 */
using System;
using System.Collections.Generic;

namespace Forward.Toolkit.Localization;

public interface ILocalizationProvider
{
    string CurrentLanguage { get; set; }

    IEnumerable<string> AvailableLanguages { get; }

    /// <summary>
    /// defaultValue is the fallback when the key has no text.
    /// </summary>
    string Get(string key, string defaultValue);

    event EventHandler CurrentLanguageChanged;
}
