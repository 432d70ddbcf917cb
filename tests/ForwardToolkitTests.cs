/*
 * Exercises the Forward.Toolkit helpers one small contract at a time: null-tolerant extensions on
 * objects and delegates, change notification on NotifyableObject and ObservableList, collection
 * and dictionary extensions, enum display-name keys, converters, factories and the shared
 * LocalizationService. Only the localization test touches shared state, and it puts the old
 * provider back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Forward.Toolkit;
using Forward.Toolkit.Collections;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.Localization;
using Xunit;

namespace NetExam.Tests
{
    public class ForwardToolkitTests
    {
        [Fact]
        public void NullObjectExtensionsSkipNullAndChainOnValues()
        {
            string none = null;
            // calls counts the runs of the Do action, so a null receiver must leave it at 0 and a
            // value must raise it to 1.
            var calls = 0;
            Assert.Null(none.Do(x => calls++));
            Assert.Equal(-1, none.Return(x => x.Length, -1));
            Assert.Null(none.If(x => true));
            Assert.Equal(0, calls);

            Assert.Equal("abc", "abc".Do(x => calls++));
            Assert.Equal(1, calls);
            Assert.Equal(3, "abc".Return(x => x.Length, -1));
            Assert.Equal("abc", "abc".If(x => x.Length == 3));
            Assert.Null("abc".If(x => x.Length == 2));

            object source = "text";
            string asString = null;
            var asInt = 0;
            // IfIsOfType returns its receiver, so the calls chain; only the string action runs,
            // which leaves asInt at 0.
            Assert.Same(source, source.IfIsOfType<int>(x => asInt = x).IfIsOfType<string>(x => asString = x));
            Assert.Equal("text", asString);
            Assert.Equal(0, asInt);
            // 5 is not a string, so TryCast gives the fallback instead.
            Assert.Equal("fallback", 5.TryCast("fallback"));
        }

        [Fact]
        public void InvokeSafeRaisesOnlySubscribers()
        {
            EventHandler none = null;
            Action noAction = null;
            Action<string> noCustom = null;
            // InvokeSafe on a null delegate of each kind must simply return.
            none.InvokeSafe(this);
            noAction.InvokeSafe();
            noCustom.InvokeSafe("x");

            object seenSender = null;
            string seenArg = null;
            EventHandler handler = (s, e) => seenSender = s;
            Action<string> custom = x => seenArg = x;
            handler.InvokeSafe(this);
            custom.InvokeSafe("arg");
            Assert.Same(this, seenSender);
            Assert.Equal("arg", seenArg);

            Action<string> failing = x => throw new InvalidOperationException(x);
            // The handler's exception is not swallowed: it reaches the caller with its message
            // intact.
            Assert.Equal("boom", Assert.Throws<InvalidOperationException>(() => failing.InvokeSafe("boom")).Message);
        }

        private class Sample : NotifyableObject
        {
            private string _name;
            public string SeenInCallback;

            public string Name
            {
                get => _name;
                // SeenInCallback reads the field, so its value shows that the callback runs after
                // _name has been set.
                set => UpdateProperty(() => Name, ref _name, value, () => SeenInCallback = _name);
            }
        }

        [Fact]
        public void UpdatePropertyRaisesOnlyOnChange()
        {
            var sample = new Sample();
            var raised = new List<string>();
            sample.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            sample.Name = "a";
            // Assigning the same value again raises no second PropertyChanged, so raised keeps one
            // entry.
            sample.Name = "a";
            Assert.Equal(new[] { "Name" }, raised);
            Assert.Equal("a", sample.SeenInCallback);

            sample.Name = "b";
            Assert.Equal(2, raised.Count);
            Assert.Equal("b", sample.SeenInCallback);
        }

        [Fact]
        public void ObservableListReportsEachChange()
        {
            var list = new ObservableList<int>();
            var events = new List<NotifyCollectionChangedEventArgs>();
            var properties = new List<string>();
            list.CollectionChanged += (s, e) => events.Add(e);
            list.PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            list.Add(1);
            list.Add(2);
            list[0] = 5;
            Assert.True(list.Remove(2));
            Assert.False(list.Remove(42));
            list.Clear();
            // The second Clear acts on an empty list; the expected sequence holds a single Reset,
            // so that Clear must raise nothing.
            list.Clear();

            // Remove(42) finds nothing and returns false without an event, while Remove(2) on [5,
            // 2] reports index 1; the first Add raises Item[] before Count.
            Assert.Equal("Add Add Replace Remove Reset", string.Join(" ", events.Select(e => e.Action)));
            Assert.Equal(5, events[2].NewItems[0]);
            Assert.Equal(1, events[2].OldItems[0]);
            Assert.Equal(1, events[3].OldStartingIndex);
            Assert.Equal(new[] { "Item[]", "Count" }, properties.Take(2));

            list.Add(1);
            list.Insert(0, 0);
            Assert.Equal(new[] { 0, 1 }, list);
            // Insert(0, 0) puts 0 ahead of 1, and its Add event reports index 0.
            Assert.Equal(0, events.Last().NewStartingIndex);
        }

        [Fact]
        public void CollectionAndDictionaryExtensions()
        {
            ICollection nonGeneric = new ArrayList();
            nonGeneric.AddRange(new[] { 1, 2, 3, 2 });
            // Only the first 2 of {1, 2, 3, 2} is removed, leaving {1, 3, 2}.
            nonGeneric.RemoveAll(new[] { 2 });
            Assert.Equal(new object[] { 1, 3, 2 }, nonGeneric.Cast<object>());

            ICollection<string> words = new List<string> { "a", "B", "c" };
            // The comparison returns 0 for "B" against "b" when case is ignored, so "B" counts as
            // a match and is removed.
            words.RemoveAll(new[] { "b" }, (x, y) => string.Compare(x, y, StringComparison.OrdinalIgnoreCase));
            Assert.Equal(new[] { "a", "c" }, words);
            words.RemoveAll(x => x == "a");
            Assert.Equal(new[] { "c" }, words);
            Assert.False(words.AddIfUnique("c"));
            Assert.True(words.AddIfUnique("d"));

            var dict = new Dictionary<string, int> { ["one"] = 1 };
            Assert.Equal(1, dict.GetValueOrDefault("one", 9));
            Assert.Equal(9, dict.GetValueOrDefault("two", 9));
            Assert.Equal(9, ((Dictionary<string, int>)null).GetValueOrDefault("one", 9));
            var clone = dict.Clone();
            clone["two"] = 2;
            // The clone is a separate dictionary: adding to it leaves the source unchanged.
            Assert.False(dict.ContainsKey("two"));
            Assert.Equal(7, dict.GetExistingOrAdd("seven", () => 7));
            Assert.Equal(7, dict["seven"]);
            dict["zero"] = 0;
            // An existing key gives back its stored 0 rather than the factory's 9.
            Assert.Equal(0, dict.GetExistingOrAdd("zero", () => 9));
        }

        private enum Colour
        {
            Red,
        }

        [Fact]
        public void GetDisplayNameKeyForms()
        {
            Assert.Equal("Colour.Red", Colour.Red.GetDisplayName().ResourceID);
            Assert.Equal("Red", Colour.Red.GetDisplayName("").ResourceID);
            Assert.Equal("Paint.Red", Colour.Red.GetDisplayName("Paint").ResourceID);
            Assert.Equal("Colour.5", ((Colour)5).GetDisplayName().ResourceID);
            Assert.Equal("Paint.<none>", ((Enum)null).GetDisplayName("Paint").ResourceID);
            Assert.Same(LocalizableString.Empty, ((Enum)null).GetDisplayName());
        }

        [Fact]
        public void SmallHelpersOfTheToolkit()
        {
            // The hash of the ASCII bytes of "abc" is compared as lowercase hex against a fixed
            // digest.
            using (var md5 = System.Security.Cryptography.MD5.Create())
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", string.Concat(md5.ComputeHash("abc", System.Text.Encoding.ASCII).Select(b => b.ToString("x2"))));

            var factoryCalls = 0;
            Assert.Equal(7, ((int?)7).GetValueOrDefault(() => ++factoryCalls));
            Assert.Equal(1, ((int?)null).GetValueOrDefault(() => ++factoryCalls));
            // The factory runs only for the null value, so factoryCalls ends at 1.
            Assert.Equal(1, factoryCalls);

            Assert.True(SpecializedConverter.StringToBoolean("Yes", false));
            Assert.False(SpecializedConverter.StringToBoolean("off", true));
            // "maybe" is not recognised, so the supplied default true comes back; the one-argument
            // overload gives null for blank text.
            Assert.True(SpecializedConverter.StringToBoolean("maybe", true));
            Assert.Null(SpecializedConverter.StringToBoolean(" "));

            var target = new List<int> { 1 };
            var weak = new Forward.Toolkit.WeakReference<IList<int>>(target);
            Assert.Same(target, weak.Target);
            // TryCast returns the target when it fits the requested type, and the fallback when it
            // does not.
            Assert.Same(target, weak.TryCast<ICollection<int>>());
            Assert.Equal("none", weak.TryCast<string>("none"));
            // Keeps target reachable until here, so the weak reference cannot lose it while the
            // asserts run.
            GC.KeepAlive(target);

            var counter = 0;
            var factory = new Forward.Toolkit.Patterns.LambdaFactory<int>(() => ++counter);
            Assert.Equal(new[] { 1, 2 }, new[] { factory.Create(), factory.Create() });
        }

        private class Provider : ILocalizationProvider
        {
            public string CurrentLanguage { get; set; } = "en";
            public IEnumerable<string> AvailableLanguages => new[] { "en" };
            /// <summary>
            /// Answers only the key Hello and hands back the caller's default for any other key.
            /// </summary>
            public string Get(string key, string defaultValue) => key == "Hello" ? "Привет {0}" : defaultValue;
            public event EventHandler CurrentLanguageChanged;
            public void Change() => CurrentLanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void LocalizationServiceAnswersThroughItsProvider()
        {
            // LocalizationService.Instance is shared by the whole process, so the old provider is
            // restored in finally.
            var service = LocalizationService.Instance;
            var old = service.LocalizationProvider;
            try
            {
                var provider = new Provider();
                int updated = 0, changed = 0;
                EventHandler onUpdated = (s, e) => updated++, onChanged = (s, e) => changed++;
                service.LanguageUpdated += onUpdated;
                service.LanguageChanged += onChanged;
                service.LocalizationProvider = provider;
                provider.Change();
                // The handlers are removed before the asserts, so no further event can change the
                // counts.
                service.LanguageUpdated -= onUpdated;
                service.LanguageChanged -= onChanged;

                // Setting the provider and one provider change together must give exactly one
                // LanguageUpdated and one LanguageChanged.
                Assert.Equal((1, 1), (updated, changed));
                Assert.Equal("fallback", service.GetValueOrDefault("Missing", "fallback"));
                // With no entry for the key, the string conversion gives the key itself.
                Assert.Equal("Missing", (string)LocalizableString.Create("Missing"));
            }
            finally
            {
                service.LocalizationProvider = old;
            }
        }
    }
}
