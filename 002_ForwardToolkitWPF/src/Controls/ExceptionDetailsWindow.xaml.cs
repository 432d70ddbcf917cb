/*
 * A modal, borderless error dialog that displays one exception. Callers go through the static Show
 * method, which builds the window, stores the exception in a read-only dependency property for the
 * markup to bind to, and blocks until the dialog closes. ShowExtendedInfo is a plain settable
 * flag, and dragging with the left mouse button moves the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Forward.Toolkit.WPF.Controls
{
    public sealed partial class ExceptionDetailsWindow : Window
    {
        /// <summary>
        /// Private, so instances come only from Show; InitializeComponent loads the window's
        /// markup.
        /// </summary>
        ExceptionDetailsWindow( )
        {
            InitializeComponent( );
        }
        
        #region dependency property -> Exception

        /// <summary>
        /// Registered read-only, so only this class can set the exception; readers go through the
        /// key's DependencyProperty.
        /// </summary>
        public static readonly DependencyPropertyKey ExceptionProperty = DependencyProperty.RegisterReadOnly( "Exception", typeof( Exception ), typeof( ExceptionDetailsWindow ), new UIPropertyMetadata( null ) );
        public Exception Exception
        {
            get { return ( Exception )GetValue( ExceptionProperty.DependencyProperty ); }
            private set { SetValue( ExceptionProperty, value ); }
        }

        #endregion

        #region dependency property -> ShowExtendedInfo

        public static readonly DependencyProperty ShowExtendedInfoProperty = DependencyProperty.Register( "ShowExtendedInfo", typeof( bool ), typeof( ExceptionDetailsWindow ), new UIPropertyMetadata( false ) );
        public bool ShowExtendedInfo
        {
            get { return ( bool )GetValue( ShowExtendedInfoProperty ); }
            set { SetValue( ShowExtendedInfoProperty, value ); }
        }
        
        #endregion

        /// <summary>
        /// With WindowStyle None there is no title bar, so this mouse-down handler lets the user
        /// drag the window. DragMove needs the left button to be held down.
        /// </summary>
        private void OnBorderMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            this.DragMove( );
        }

        #region static api 

        public static bool? Show( Exception ex )
        {
            // WPF requires WindowStyle None when AllowsTransparency is true, so both are set
            // together here.
            var wnd = new ExceptionDetailsWindow
            {
                Exception = ex,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true
            };

            // Blocks until the window closes and returns its DialogResult, which is null unless
            // something sets it.
            return wnd.ShowDialog( );
        }

        #endregion
    }
}
