using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forward.Toolkit.Diagnostics;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.WPF.Extensions;
using Forward.Toolkit.WPF.MVVM;


namespace Forward.Toolkit.WPF.Splash
{
	/// <summary>
	/// Provides a splash screen window.
	/// </summary>
	[TemplatePart(Name = PART_DRAG_SOURCE, Type = typeof(UIElement))]
	internal sealed class SplashScreenWindow : Window, IViewModelContainer<SplashScreenViewModel>
	{
		/// <summary>
		/// Occurs when [VisibilityChanged].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void VisibilityChanged(Object sender, EventArgs e)
		{
			// Check access
			if (!CheckAccess())
			{
				// Dispatch
				Dispatcher.BeginInvoke(() => VisibilityChanged(sender, e));
				// A call from another thread is re-queued onto the window's own dispatcher,
				// because Show and Hide are only valid on the thread that owns the window.
				return;
			}

			// Check visibility
			if (this.ViewModel.IsVisible)
			{
				// Show
				Show();
			}
			else
			{
				// Hide
				Hide();
			}
		}


		/// <summary>
		/// Occurs when [close window request].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void CloseWindowRequest(Object sender, EventArgs e)
		{
			// Dispatch the call
			Dispatcher.BeginInvoke(() => DialogResult = true);
		}
		/// <summary>
		/// Called when [selection changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void Selector_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			(sender as ListBox).Do(x => x.ScrollIntoView(this.ViewModel.LastMessage));
		}

		#region Static Methods

		static SplashScreenWindow()
		{
			// Ties the default style lookup to this type, so a theme can style the window by its
			// type key.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SplashScreenWindow), new FrameworkPropertyMetadata(typeof(SplashScreenWindow)));
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SplashScreenWindow"/> class.
		/// </summary>
		public SplashScreenWindow()
		{
			// The explicit style lookup needs the splash resource dictionary to be merged first.
			// That is why the service registers it before it creates the window.
			this.Style					= (Style)Application.Current.Resources[typeof(SplashScreenWindow)];
			this.WindowStartupLocation	= WindowStartupLocation.CenterScreen;
			this.WindowStyle			= WindowStyle.None;
			// AllowsTransparency is only valid with WindowStyle None, and both must be set before
			// the window is shown.
			this.AllowsTransparency		= true;

			this.Width	= 500;
			this.Height	= 340;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The handler is detached from the old part first, so a reapplied template cannot
			// leave two handlers attached or keep an old element alive.
			_dragSource.Do(x => x.MouseLeftButtonDown -= UIElement_OnMouseLeftButtonDown);

			// Run base
			base.OnApplyTemplate();

			// Set the "drag source"
			_dragSource = this.GetTemplateChild<UIElement>(PART_DRAG_SOURCE);

			// Verify the element
			_dragSource.Do(x => x.MouseLeftButtonDown += UIElement_OnMouseLeftButtonDown);
		}


		private const String PART_DRAG_SOURCE = "PART_DragSource";

		/// <summary>
		/// The source of the dragging
		/// </summary>
		UIElement _dragSource;

		#endregion

	

		#region IViewModelContainer<SplashScreenViewModel> Members

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public SplashScreenViewModel ViewModel
		{
			get { return (SplashScreenViewModel)DataContext; }
			set
			{
				// Check the value
				ViewModel.Do(x =>
					 {
						 // Unsubscribe
						 x.CloseWindowRequest	-= CloseWindowRequest;
						 // Unsubscribing before replacing the DataContext stops the old view model
						 // from still closing or toggling this window.
						 x.VisibilityChanged	-= VisibilityChanged;
					 }
				);

				// Update the data context
				DataContext = value;
				
				// Check the value
				ViewModel.Do(x =>
				{
					// Subscribe
					x.CloseWindowRequest += CloseWindowRequest;
					// Visibility is synced straight away, so a view model that is already visible
					// shows the window without waiting for a change.
					x.VisibilityChanged	 += VisibilityChanged;

					// Call
					VisibilityChanged(this, EventArgs.Empty);
				}
				);
				
			}
		}
		#endregion

		/// <summary>
		/// Starts dragging the window when the left mouse button is pressed on the drag source.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove throws unless the left button is pressed, which holds here because it is
			// only called from the left-button-down handler.
			this.DragMove();
		}
	}
}
