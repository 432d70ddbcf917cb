/*
 * A control that lets the user choose a file with the standard Win32 open-file dialog. The static
 * constructor registers three dependency properties and points the default style key at this type,
 * so the theme style for FilePicker supplies the visuals. Each instance exposes a read-only
 * PickFileCommand, which the template can bind to. That command runs PickFile, which opens the
 * dialog with the current path and filter and writes the chosen path back into SelectedFilePath.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using ZalteRia;

namespace Forward.Toolkit.WPF.Controls
{
    public class FilePicker : Control
    {
        #region ctor

        /// <summary>
        /// The property fields are assigned here instead of in their declarations, so every
        /// registration happens before any instance uses them.
        /// </summary>
        static FilePicker( )
        {
            SelectedFilePathProperty = DependencyProperty.Register( "SelectedFilePath", typeof( string ), typeof( FilePicker ), new UIPropertyMetadata( null ) );
            FilterProperty = DependencyProperty.Register( "Filter", typeof( string ), typeof( FilePicker ), new UIPropertyMetadata( null ) );
            PickFileCommandProperty = DependencyProperty.RegisterReadOnly( "PickFileCommand", typeof( ICommand ), typeof( FilePicker ), new UIPropertyMetadata( null ) );

            // Makes WPF look up the default style keyed by the FilePicker type, not by Control.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( FilePicker ), new FrameworkPropertyMetadata( typeof( FilePicker ) ) );
        }

        public FilePicker( )
        {
            // The command is created once per instance and calls PickFile each time it runs.
            this.PickFileCommand = new LambdaCommand( PickFile, null );
        }

        #endregion

        #region dependency property -> SelectedFilePath

        public static readonly DependencyProperty SelectedFilePathProperty;
        public string SelectedFilePath
        {
            get { return ( string )GetValue( SelectedFilePathProperty ); }
            set { SetValue( SelectedFilePathProperty, value ); }
        }

        #endregion

        #region dependency property -> Filter

        public static readonly DependencyProperty FilterProperty;
        public string Filter
        {
            get { return ( string )GetValue( FilterProperty ); }
            set { SetValue( FilterProperty, value ); }
        }

        #endregion

        #region dependency propertyKey -> PickFileCommand

        /// <summary>
        /// A read-only key: templates can bind to PickFileCommand, but only this class can replace
        /// it.
        /// </summary>
        public static readonly DependencyPropertyKey PickFileCommandProperty;

        public ICommand PickFileCommand
        {
            get { return ( ICommand )GetValue( PickFileCommandProperty.DependencyProperty ); }
            private set { SetValue( PickFileCommandProperty, value ); }
        }


        #endregion

        #region private method

        private void PickFile( )
        {
            // The dialog opens on the current path. It is built fresh on each pick, so no dialog
            // state carries over between calls.
            var dlg = new OpenFileDialog( );
            dlg.FileName = this.SelectedFilePath;
            // Restores the process's current directory after the dialog closes.
            dlg.RestoreDirectory = true;
            // Uses the OpenFileDialog filter format, for example "Text|*.txt"; a malformed string
            // makes the setter throw ArgumentException.
            dlg.Filter = this.Filter;
            var ret = dlg.ShowDialog( );
            // ShowDialog returns true only on OK, so cancel or close leaves SelectedFilePath
            // unchanged.
            if ( ret == true ) this.SelectedFilePath = dlg.FileName;
        }

        #endregion 
    }
}
