using System;
using System.Linq;
using System.Windows.Markup;


namespace Forward.Toolkit.WPF.Markup
{
	/// <summary>
	/// Provides a markup extension that produces an enumerable set of values from a supplied <see cref="Enum"/> type.
	/// </summary>
	public class EnumToItemsSource : MarkupExtension
	{
		/// <summary>
		/// Gets or sets a <see cref="Type"/> that represents an <see cref="Enum"/>.
		/// </summary>
		public Type EnumType { get; set; }


		/// <summary>
		/// Provides an enumerable set of values that are defined by the current <see cref="EnumType"/>.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <returns>
		/// The object value to set on the property where the extension is applied.
		/// </returns>
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			// This returns the names as strings, not the enum values. A null EnumType throws.
			return Enum.GetNames(this.EnumType);
		}
	}

}
