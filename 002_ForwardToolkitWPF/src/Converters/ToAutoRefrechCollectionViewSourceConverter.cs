/*
 * Wraps a bound collection in a new AutoRefreshCollectionViewSource set up with this converter's
 * group and sort descriptions. The sort order can be given as a list or as one string, which the
 * SortDescription property parses into entries. Each conversion copies both lists into a fresh
 * view source.
 */
namespace Forward.Toolkit.WPF.Converters
{
    using Forward.Toolkit.Collections;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    public class ToAutoRefrechCollectionViewSourceConverter : ConverterBase
    {

        private ICollection<GroupDescription> _groupDescriptions = new List<GroupDescription>();
        private ICollection<SortDescription> _sortDescriptions = new List<SortDescription>();

        public ICollection<GroupDescription> GroupDescriptions
        {
            get { return _groupDescriptions; }
            // Null is replaced by an empty list so Convert can always enumerate it.
            set { _groupDescriptions = value ?? new List<GroupDescription>(); }
        }

        public ICollection<SortDescription> SortDescriptions
        {
            get { return _sortDescriptions; }
            set { _sortDescriptions = value ?? new List<SortDescription>(); }
        }

        public string SortDescription
        {
            // Example: Name ascending and Age descending give Name,Ascending|Age,Descending.
            get { return string.Join("|", _sortDescriptions.Select(x => x.PropertyName + "," + x.Direction.ToString())); }
            // Replaces the whole sort list rather than adding to it.
            set { _sortDescriptions = value.Split(new char[] { '|' }).Select(ToSortDescription).ToList(); }
        }
        private SortDescription ToSortDescription(string arg)
        {
            var sections = arg.Split(new char[] { ',' });
            var propertyName = sections[0];
            var sortDirection = ListSortDirection.Ascending;
            if (sections.Length >= 2)
            {
                // A missing or unknown direction leaves the sort Ascending; matching ignores case,
                // so Age,descending sorts descending.
                Enum.TryParse<ListSortDirection>(sections[1], true, out sortDirection);
            }
            return new SortDescription(propertyName, sortDirection);
        }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = new AutoRefreshCollectionViewSource { Source = value };
            // DeferRefresh batches the additions, so the view refreshes once when the block ends
            // rather than once for each description.
            using (result.DeferRefresh())
            {

                foreach (var g in GroupDescriptions) result.GroupDescriptions.Add(g);
                foreach (var s in SortDescriptions) result.SortDescriptions.Add(s);
            }

            return result;
        }
    }
}
