namespace Forward.Toolkit.WPF.Extensions
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public static class ApplicationExtensions
    {
        /// <summary>
        /// Merges the resource dictionary at the URI into the application's resources; with
        /// <paramref name="insertFirst"/> it goes before the dictionaries already merged, so they
        /// win over it.
        /// </summary>
        public static void RegisterResource(this Application application, Uri uri, bool insertFirst)
        {
            var dictionary = new ResourceDictionary { Source = uri };
            if (insertFirst)
                application.Resources.MergedDictionaries.Insert(0, dictionary);
            else
                application.Resources.MergedDictionaries.Add(dictionary);
        }

        /// <summary>
        /// Merges the resource dictionary at a path inside the calling assembly, such as
        /// "/Themes/Generic.xaml", into the application's resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterResource(this Application application, string path, bool insertFirst)
        {
            var assemblyName = Assembly.GetCallingAssembly().GetName().Name;
            application.RegisterResource(new Uri("/" + assemblyName + ";component/" + path.TrimStart('/'), UriKind.Relative), insertFirst);
        }
    }
}
