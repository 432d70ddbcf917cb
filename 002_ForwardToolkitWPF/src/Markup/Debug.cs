using System;
using System.Diagnostics;
using System.Windows.Markup;
using Forward.Toolkit.Extensions;


namespace Forward.Toolkit.WPF.Markup
{
	/// <summary>
	/// Provides a debugger break-point markup extension.
	/// </summary>
	public sealed class Debug : MarkupExtension
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Debug"/> class.
		/// </summary>
		public Debug()
		{
			// Set default break state
			this.BreakBeforeValueGot	= false;
			// By default the break comes after the inner extension has run, so its result can be
			// inspected in the debugger.
			this.BreakAfterValueGot		= true;
		}


		#region Properties

		/// <summary>
		/// Gets or sets whether or not the break point will be placed before the value has been gotten.
		/// </summary>
		/// <value>The before value check.</value>
		public bool BreakBeforeValueGot
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets whether or not the break point will be placed after the value has been gotten.
		/// </summary>
		/// <value>The after value check.</value>
		public bool BreakAfterValueGot
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the extension.
		/// </summary>
		/// <value>The extension.</value>
		public MarkupExtension Extension
		{
			get;
			set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides the value.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <returns></returns>
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			// Break before getting the value from the extension...
			if (this.BreakBeforeValueGot)
			{
				// Debugger.Break with no debugger attached may prompt to launch one, so this
				// belongs in debug markup only.
				Debugger.Break();
			}

			// Store the value
			var value = this.Extension.Return(x => x.ProvideValue(serviceProvider));
			
			// Break after value has been gotten from inner extension...
			if (this.BreakAfterValueGot)
			{
				Debugger.Break();
			}


			// Return the value
			return value;
		}

		#endregion
	}

}
