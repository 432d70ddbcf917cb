using System;
using System.Windows.Threading;
using Forward.Toolkit.Localization;
using Forward.Toolkit.Notifications;


namespace Forward.Toolkit.WPF.Splash
{
	/// <summary>
	/// Defines methods required for an application splash screen service.
	/// </summary>
	public interface ISplashScreenService
	{
        /// <summary>
        /// Gets the dispatcher used by the splash screen.
        /// </summary>
		Dispatcher Dispatcher { get; }


		/// <summary>
		/// Gets or sets the localization service.
		/// </summary>
		/// <value>The localization service.</value>
		ILocalizationService LocalizationService { get; set; }


		/// <summary>
		/// Gets or sets the <see cref="Uri"/> pointing to the background image.
		/// </summary>
		/// <value></value>
	    Uri SplashImageUri { get; set; }


		/// <summary>
		/// Gets whether or not this splash screen has been closed.
		/// </summary>
		/// <value></value>
		Boolean IsClosed { get; }


	    /// <summary>
	    /// Shows the splash screen.
	    /// </summary>
	    void Show();


		/// <summary>
		/// Closes this splash screen.
		/// </summary>
		void Close();
	    

		/// <summary>
		/// Hides the splash screen.
		/// </summary>
		void Hide();


		/// <summary>
		/// Sets the icon.
		/// </summary>
		/// <param name="resourcePath">The resource path.</param>
		void SetIcon(String resourcePath);


		/// <summary>
		/// Adds a status message to the splash.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="arguments">The arguments to be applied to the formatted message.</param>
		void AddStatusMessage(String message, params Object[] arguments);


		/// <summary>
		/// Adds a status message to the splash.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="arguments">The arguments to be applied to the formatted message.</param>
		void AddStatusMessage(LocalizableString message, params Object[] arguments);


		/// <summary>
		/// Gets a notification target that can be used to 
		/// easily provide user notifications.
		/// </summary>
		/// <value>The notification target.</value>
		INotificationTarget NotificationTarget { get; }
	}

}
