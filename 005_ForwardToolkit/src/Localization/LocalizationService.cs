using System;

namespace Forward.Toolkit.Localization
{
    public interface ILocalizationService
    {
        /// <summary>The translation of the key in the current language, or the default value.</summary>
        string GetValueOrDefault(string key, string defaultValue);
    }

    /// <summary>
    /// The application's localization service: it answers through the provider it is given and
    /// tells when the texts change.
    /// </summary>
    public sealed class LocalizationService : ILocalizationService
    {
        private ILocalizationProvider _localizationProvider;

        public static LocalizationService Instance { get; } = new LocalizationService();

        /// <summary>Raised when the provider's current language changes.</summary>
        public event EventHandler LanguageChanged;

        /// <summary>Raised when another provider is set.</summary>
        public event EventHandler LanguageUpdated;

        public ILocalizationProvider LocalizationProvider
        {
            get { return _localizationProvider; }
            set
            {
                if (ReferenceEquals(_localizationProvider, value))
                    return;

                if (_localizationProvider != null)
                    _localizationProvider.CurrentLanguageChanged -= OnCurrentLanguageChanged;
                _localizationProvider = value;
                if (_localizationProvider != null)
                    _localizationProvider.CurrentLanguageChanged += OnCurrentLanguageChanged;

                LanguageUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            var provider = _localizationProvider;
            return provider == null ? defaultValue : provider.Get(key, defaultValue);
        }

        private void OnCurrentLanguageChanged(object sender, EventArgs e)
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
