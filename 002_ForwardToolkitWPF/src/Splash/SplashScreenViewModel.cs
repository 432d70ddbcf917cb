using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.MVVM;
using Forward.Toolkit.Win32;
using Forward.Toolkit.WPF.Extensions;


namespace Forward.Toolkit.WPF.Splash
{
	/// <summary>
	/// Provides a ViewModel for modeling the application's SplashScreen.
	/// </summary>
	internal class SplashScreenViewModel : ViewModelBase
	{
		/// <summary>
		/// The backing store for the messages that will be rendered.
		/// </summary>
		private readonly ObservableCollection<String> _messages = new ObservableCollection<String>();

		/// <summary>
		/// The URI string to be used for sourcing the background image.
		/// </summary>
		private String _backgroundImageSourceUri;

		/// <summary>
		/// The hWnd for this window.
		/// </summary>
		private IntPtr _hwnd;

		/// <summary>
		/// Whether or not this window is visible.
		/// </summary>
		private Boolean _isVisible;


		/// <summary>
		/// The last message pushed to the model.
		/// </summary>
		private string _lastMessage;


		/// <summary>
		/// The application icon string path.
		/// </summary>
		private string _icon;


		#region Properties

		/// <summary>
		/// Gets or sets the dispatcher used by the View.
		/// </summary>
		/// <value>The dispatcher.</value>
		public Dispatcher Dispatcher
		{
			// Set once by the splash thread before the window is built. All collection changes are
			// marshalled onto this dispatcher, because the collection is bound to the UI.
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the background image source URI.
		/// </summary>
		/// <value>The background image source URI.</value>
		public String BackgroundImageSourceUri
		{
			get { return _backgroundImageSourceUri; }
			// Bound to the window template, so any change raises property notification on the
			// splash thread.
			set { this.UpdateProperty(() => BackgroundImageSourceUri, ref _backgroundImageSourceUri, value); }
		}


		/// <summary>
		/// Gets the splashscreen's messages.
		/// </summary>
		/// <value>The messages.</value>
		public System.Collections.Generic.IEnumerable<string> Messages
		{
			get { return _messages; }
		}


		/// <summary>
		/// Gets or sets the last message pushed to the model.
		/// </summary>
		/// <value>The last message.</value>
		public String LastMessage
		{
			get { return _lastMessage; }
			set { this.UpdateProperty(() => LastMessage, ref _lastMessage, value); }
		}


		/// <summary>
		/// Gets or sets the visibility.
		/// </summary>
		/// <value>The visibility.</value>
		public Boolean IsVisible
		{
			get { return _isVisible; }
			// The callback runs on whichever thread set the value, which is why the window
			// re-dispatches visibility changes onto its own thread.
			set { this.UpdateProperty(() => IsVisible, ref _isVisible, value, () => VisibilityChanged.InvokeSafe(this)); }
		}


		/// <summary>
		/// Gets or sets the hWnd.
		/// </summary>
		/// <value>The hWnd.</value>
		public IntPtr Hwnd
		{
			get { return _hwnd; }
			set
			{
				this.UpdateProperty
				(
					() => Hwnd,
					ref _hwnd,
					value,
					() =>
					{
						// A zero handle means no window exists yet; only a real handle is brought
						// to the front.
						if (value != IntPtr.Zero)
						{
							User32.BringToFront(value);
						}
					}
				);
			}
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Pushes a message to be rendered on the splash.
		/// </summary>
		/// <param name="message">The message.</param>
		public void PushMessage(String message)
		{
			// Dispatch the following message on the splash screen's dispatcher
			Dispatcher.Do(x => x.BeginInvoke(() =>
				{
					// Restrict # of msgs
					while (_messages.Count > 10)
					{
						// Remove the first (oldest) message
						_messages.RemoveAt(0);
					}
				
					// Add the message
					_messages.Add(message);

					// Update the last added message
					this.LastMessage = message;
				}
			));
		}


		/// <summary>
		/// Sets the background for the Splash Screen.
		/// </summary>
		/// <param name="backgroundUri">The background URI.</param>
		public void SetBackground(Uri backgroundUri)
		{
			// Dispatch a call to update the background
			Dispatcher.Do(x => x.BeginInvoke(() =>
				{
					// Update the source URI (or clear it if no URI is provided)...
					this.BackgroundImageSourceUri = backgroundUri.Return(t => t.ToString());
				}
			));
		}
		#endregion
		
		#region Events
		
		/// <summary>
		/// Occurs when [close window request].
		/// </summary>
		public event EventHandler CloseWindowRequest;


		/// <summary>
		/// Occurs when the value of the <see cref="IsVisible"/> property has changed.
		/// </summary>
		public event EventHandler VisibilityChanged;

		#endregion

		#region Public Properties


		/// <summary>
		/// Gets or sets the icon string path.
		/// </summary>
		/// <value>
		/// The icon.
		/// </value>
		public string Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				this.UpdateProperty(() => this.Icon, ref _icon, value);
			}
		}

		#endregion

		#region DisposableObject

		/// <summary>
		/// Fires the <see cref="CloseWindowRequest"/> event.
		/// </summary>
		/// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
		protected override void Dispose(Boolean isDisposing)
		{
			// Attempt to close this window
			if (isDisposing)
			{
				// This only asks the window to close; the actual close happens later on the splash
				// dispatcher.
				CloseWindowRequest.InvokeSafe(this);
			}
			
			// The base call runs after the close request, so the request still goes out while the
			// view model is not yet marked disposed.
			base.Dispose(isDisposing);
		}

		#endregion
	}
}
