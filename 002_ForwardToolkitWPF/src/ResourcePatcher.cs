using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;


namespace Forward.Toolkit.WPF
{
	/// <summary>
	/// Provides static methods that add a package of useful views and controls to the calling WPF application.
	/// </summary>
	internal static class ResourcePatcher
	{
		/// <summary>
		/// Initializes the <see cref="ResourcePatcher" /> type.
		/// </summary>
		static ResourcePatcher()
		{
			var assemblyName	= Assembly.GetExecutingAssembly().GetName().Name;
			_resourceUri		= new Uri(String.Format("pack://application:,,,/{0};component/Resources/Generic.xaml", assemblyName));
		}


		/// <summary>
		/// Adds the resource package to the calling WPF application.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static void AddResourcesToApplication()
		{
			// Validate against re-patching resources
			if (
				Application.Current.Resources.MergedDictionaries
				.All(x => x.Source != _resourceUri)
				)
			{
				// Add the custom resource dictionary to the merged dictionaries
				Application.Current.Resources.MergedDictionaries.Add(
					new ResourceDictionary { Source = _resourceUri }
					);
			}
		}


		#region Fields

		/// <summary>
		/// The resource uri containing WPF resources.
		/// </summary>
		private static readonly Uri _resourceUri;

		#endregion
	}

}
