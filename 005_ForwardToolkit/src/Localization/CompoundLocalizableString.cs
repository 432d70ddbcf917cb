/*
 * Joins localizable strings into one: the default text runs the parts' default texts together, and
 * the localized text localizes each part with the same service and joins the results in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Forward.Toolkit.Localization
{
    [PublicAPI]
    internal class CompoundLocalizableString : LocalizableString
    {
        /// <summary>
        /// Parts in output order; the constructor adds exactly two.
        /// </summary>
        private readonly List<LocalizableString> _strings = new List<LocalizableString>();

        public CompoundLocalizableString(LocalizableString str, LocalizableString otherString)
        {
            _strings.Add(str);
            _strings.Add(otherString);
        }

        public override string DefaultValue
        {
            get { return string.Join("", this._strings.Select(x => x.DefaultValue)); }
            set { throw new NotSupportedException(); }
        }

        public override string ResourceID
        {
            // The ID is the joined default text.
            get { return DefaultValue; }
            set { throw new NotSupportedException(); }
        }

        internal override string ToStringInternal(ILocalizationService localizationService)
        {
            return string.Join("", this._strings.Select(x => x.ToString(localizationService)));
        }
    }
}
