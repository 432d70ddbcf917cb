using System;

namespace Forward.Toolkit.Localization
{
    /// <summary>
    /// A text known by its resource ID, translated by a localization service when it is shown;
    /// the default value stands in when no translation is found.
    /// </summary>
    public class LocalizableString
    {
        public static readonly LocalizableString Empty = new LocalizableString(string.Empty, string.Empty);

        private string _resourceId;
        private string _defaultValue;

        protected LocalizableString()
        {
        }

        private LocalizableString(string resourceId, string defaultValue)
        {
            _resourceId = resourceId;
            _defaultValue = defaultValue;
        }

        /// <summary>With no default value given, the resource ID itself is shown untranslated.</summary>
        public static LocalizableString Create(string resourceId, string defaultValue = null)
        {
            return new LocalizableString(resourceId, defaultValue ?? resourceId);
        }

        public virtual string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public virtual string ResourceID
        {
            get { return _resourceId; }
            set { _resourceId = value; }
        }

        public string ToString(ILocalizationService localizationService)
        {
            return ToStringInternal(localizationService);
        }

        internal virtual string ToStringInternal(ILocalizationService localizationService)
        {
            return localizationService == null ? DefaultValue : localizationService.GetValueOrDefault(ResourceID, DefaultValue);
        }

        public override string ToString()
        {
            return ToString(LocalizationService.Instance);
        }

        public static explicit operator string(LocalizableString str)
        {
            return str?.ToString();
        }
    }
}
