using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

using Forward.Toolkit.Extensions;
using Forward.Toolkit.Localization;
using Forward.Toolkit.Notifications;
using Forward.Toolkit.Patterns;
using Forward.Toolkit.WPF.Extensions;


namespace Forward.Toolkit.WPF.Splash
{
	/// <summary>
	/// Provides a basic splash screen service.
	/// </summary>
	public class SplashScreenService
		: DisposableObject, ISplashScreenService
	{
		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SplashScreenService"/> class.
		/// </summary>
		public SplashScreenService() : this(null) { }


		/// <summary>
		/// Initializes a new instance of the <see cref="SplashScreenService"/> class.
		/// </summary>
		/// <param name="splashImageUri">The splash image URI.</param>
		public SplashScreenService(String splashImageUri)
		{
			// Used to sync open of splash
			var syncSplashStart = new AutoResetEvent(false);

			// Ensure proper resource is patched to the application
			Application.Current.RegisterResource("/Resources/SplashScreenWindow.xaml");

			// Start a new UI thread for the splash
			_splashThread = new Thread(a =>
			{
				// Create a new ViewModel
				_splashViewModel = new SplashScreenViewModel
				{
					// Set ViewModel properties
					BackgroundImageSourceUri = splashImageUri,
					Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher
				};

				// Create the splash window
				var window = new SplashScreenWindow { ViewModel = _splashViewModel };

				// Subscribe to events
				window.SourceInitialized += splash_SourceInitialized;

				// Signal
				syncSplashStart.Set();

				// Show the window as a dialog
				window.ShowDialog();
				
			});

			// Mark the thread as a background process
			_splashThread.IsBackground = true;

			// Splash must be STA
			_splashThread.SetApartmentState(ApartmentState.STA);

			// Start the splash thread
			_splashThread.Start();

			// Wait for the window to be created & initialized
			syncSplashStart.WaitOne();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the dispatcher used by the splash screen.
		/// </summary>
		public System.Windows.Threading.Dispatcher Dispatcher
		{
			// This throws until the splash thread has built the view model. The constructor waits
			// for that, so it is only a concern inside the constructor itself.
			get { return _splashViewModel.Dispatcher; }
		}


		/// <summary>
		/// Gets a notification target that can be used to 
		/// easily provide user notifications.
		/// </summary>
		/// <value>The notification target.</value>
		public INotificationTarget NotificationTarget
		{
			// A new wrapper is returned on every call. Each one forwards to this same service, so
			// it holds no separate state.
			get { return new InternalNotificationTarget(this); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows the splash screen on the UI.
		/// </summary>
		public void Show()
		{
			// Wait for the view model to initialize
			while (_splashViewModel == null)
			{
				// Allow the thread some time to start & initialize
				_splashThread.Join(100);
			}

			// Set the visibility state
			_splashViewModel.IsVisible = true;
		}


		/// <summary>
		/// Hides the splash screen.
		/// </summary>
		public void Hide()
		{
			// Hide, AddStatusMessage, SetIcon and the image property all dereference the view
			// model directly. They are only valid after construction and must not be called after
			// Dispose.
			_splashViewModel.IsVisible = false;
		}


		/// <summary>
		/// Adds a status message to the splash.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="arguments">The arguments to be applied to the formatted message.</param>
		public void AddStatusMessage(String message, params Object[] arguments)
		{
			// Check for supplied arguments
			if (arguments.Length != 0)
			{
				// Update the formattable string
				message = String.Format(message, arguments);
			}

			// Pass the string along to the view model
			_splashViewModel.PushMessage(message);
		}


		/// <summary>
		/// Adds a status message to the splash.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="arguments">The arguments to be applied to the formatted message.</param>
		public void AddStatusMessage(LocalizableString message, params Object[] arguments)
		{
			// Check for supplied arguments
			if (arguments.Any())
			{
				// Pass arguments along to the localizable string
				message.SetFormatArguments(arguments);
			}

			// Ensure localization service is valid
			var localizationService	= this.LocalizationService;

			// Convert the message to a localized string
			var localizedMessage	= message.ToString(localizationService);

			// Pass the string along to the view model
			_splashViewModel.PushMessage(localizedMessage);
		}

		#endregion

		#region ISplashScreenService Members

		/// <summary>
		/// Gets or sets the localization service.
		/// </summary>
		/// <value>The localization service.</value>
		public ILocalizationService LocalizationService
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the <see cref="Uri"/> pointing to the background image.
		/// </summary>
		/// <value></value>
		public Uri SplashImageUri
		{
			// Without a background URI, as after the parameterless constructor, there is no image.
			get { return _splashViewModel.BackgroundImageSourceUri is string uri ? new Uri(uri) : null; }
			// The new image is applied asynchronously on the splash dispatcher, so reading this
			// property right after setting it can return the old value.
			set { _splashViewModel.SetBackground(value); }
		}


		/// <summary>
		/// Gets whether or not this splash screen has been closed.
		/// </summary>
		/// <value></value>
		Boolean ISplashScreenService.IsClosed
		{
			// This reports closed only after Dispose has run; a window the user shuts some other
			// way is not reflected here.
			get { return this.IsDisposed; }
		}


		/// <summary>
		/// Closes this splash screen.
		/// </summary>
		void ISplashScreenService.Close()
		{
			// Dispose of self
			this.Dispose();
		}


		/// <summary>
		/// Sets the icon.
		/// </summary>
		/// <param name="resourcePath">The resource path.</param>
		void ISplashScreenService.SetIcon(String resourcePath)
		{
			_splashViewModel.Icon = resourcePath;
		}
		#endregion

		#region DisposableObject 

		/// <summary>
		/// Disposes the specified is disposing.
		/// </summary>
		/// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
		protected override void Dispose(Boolean isDisposing)
		{
			// Dispose of the view model
			_splashViewModel.Dispose();

			// Abort the splash thread if it has not exited by now...
			if (!_splashThread.Join(500))
			{
				// The window is closed asynchronously through the dispatcher, so it gets up to 500
				// ms to leave ShowDialog before the thread is aborted.
				_splashThread.Abort();
			}

			// Continue
			base.Dispose(isDisposing);
		}

		#endregion

		#region Utility Members


		/// <summary>
		/// Runs on the splash thread while the window is being created. Forcing the handle here
		/// lets the view model bring the window to the front before it is first shown.
		/// </summary>
		private void splash_SourceInitialized(Object sender, EventArgs e)
		{
			// Cast the sender to a window
			// Invoke the EnsureHandle() method which will create a new HWND if none exists
			_splashViewModel.Hwnd = new WindowInteropHelper((Window)sender).EnsureHandle();
		}

		#endregion

		#region Fields

		/// <summary>
		/// The thread running the UI.
		/// </summary>
		private readonly Thread _splashThread;

		/// <summary>
		/// The service's view model.
		/// </summary>
		private SplashScreenViewModel _splashViewModel;

		#endregion

		/// <summary>
		/// Notification target providing easy notification integration.
		/// </summary>
		private class InternalNotificationTarget : INotificationTarget
		{
			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="InternalNotificationTarget" /> class.
			/// </summary>
			/// <param name="splashScreenService">The splash screen service.</param>
			public InternalNotificationTarget(SplashScreenService splashScreenService)
			{
				// The wrapper holds a reference to the service, so it must not be used once the
				// service is disposed.
				_splashScreenService = splashScreenService;
			}

			#endregion

			#region INotificationTarget Members

			/// <summary>
			/// Shows the notification.
			/// </summary>
			/// <param name="text">The text.</param>
			/// <param name="title">The title.</param>
			void INotificationTarget.ShowNotification(String text, String title)
			{
				// Validate against the title
				if (String.IsNullOrWhiteSpace(title))
				{
					// Just add the text
					_splashScreenService.AddStatusMessage("{0}", text);
				}
				else
				{
					// Add the text with the title
					_splashScreenService.AddStatusMessage("{0}: {1}", title, text);
				}
			}

			/// <summary>
			/// Shows the notification.
			/// </summary>
			/// <param name="text">The text.</param>
			/// <param name="title">The title.</param>
			void INotificationTarget.ShowNotification(LocalizableString text, LocalizableString title)
			{
				// Validate against the title
				if (String.IsNullOrWhiteSpace((String)title))
				{
					// Just add the text
					_splashScreenService.AddStatusMessage(text);
				}
				else
				{
					// Add the text with the title
					_splashScreenService.AddStatusMessage(title + ": " + text);
				}
			}

			#endregion

			#region Fields
			
			/// <summary>
			/// The splash screen service.
			/// </summary>
			private readonly SplashScreenService _splashScreenService;

			#endregion
		}
	}

}
