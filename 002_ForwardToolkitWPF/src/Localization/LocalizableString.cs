using System;
using System.Windows.Markup;
using Forward.Toolkit.Localization;


namespace Forward.Toolkit.WPF.Localization
{
	/// <summary>
	/// Provides a <see cref="MarkupExtension"/> type to perform localization translations on markup.
	/// </summary>
	public class LocalizableString : UpdatableMarkupExtension
	{
		/// <summary>
		/// Gets or sets the default value to display if translation is unavailable.
		/// </summary>
		/// <value>The default.</value>
		public String DefaultValue { get; set; }


		/// <summary>
		/// Gets or sets the resource ID.
		/// </summary>
		/// <value>The resource ID.</value>
		public String ResourceID { get; set; }


		/// <summary>
		/// Provides the dynamic value.
		/// </summary>
		/// <returns>
		/// A new dynamic value that represents the current localized string.
		/// </returns>
		protected override Object ProvideDynamicValue()
		{
			return this.ToString();
		}


		#region Message Subscription

		/// <summary>
		/// Callback method invoked when the Target Object has been fully constructed.
		/// </summary>
		protected override void OnTargetObjectLoaded()
		{
			// With no localization service, nothing is subscribed and the markup keeps the value
			// it first provided.
			if (LocalizationService.Instance != null)
			{
				LocalizationService.Instance.LanguageUpdated += OnLanguageUpdated;
				LocalizationService.Instance.LanguageChanged += OnLanguageUpdated;

				// The value is refreshed right away, so the target picks up the current language
				// even if it changed before loading.
				OnLanguageUpdated(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Callback method invoked when the Target Object has been unloaded from memory.
		/// </summary>
		protected override void OnTargetObjectUnloaded()
		{
			if (LocalizationService.Instance != null)
			{
				// Detaching on unload stops the static service from holding the target alive.
				LocalizationService.Instance.LanguageUpdated -= OnLanguageUpdated;
				LocalizationService.Instance.LanguageChanged -= OnLanguageUpdated;
			}
		}

		#endregion

		#region Language Update Callback Method

		/// <summary>
		/// Handle display refresh on a language change.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Empty args.</param>
		private void OnLanguageUpdated(Object sender, EventArgs e)
		{
			UpdateValue();
		}

		#endregion

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// The localized string.
		/// </returns>
		public override String ToString()
		{
			// The translation goes through the core LocalizableString, with DefaultValue used when
			// the ResourceID is not found.
			return (String)Forward.Toolkit.Localization.LocalizableString.Create(this.ResourceID, this.DefaultValue);
		}


		/// <summary>
		/// Performs an implicit conversion from <see cref="LocalizableString"/> to <see cref="System.String"/>.
		/// </summary>
		/// <param name="str">The STR.</param>
		/// <returns>The result of the operation.</returns>
		public static implicit operator String(LocalizableString str)
		{
			// Null maps to null rather than throwing, so unset markup converts safely.
			return str == null ? null : str.ToString();
		}
	}

}
