using Forward.Toolkit.Localization;
using Forward.Toolkit.Services;
using Microsoft.Win32;

namespace Forward.Toolkit.WPF.Services
{
	/// <summary>
	/// A service for open file dialog
	/// </summary>
	public class OpenFileService : IOpenFileService, IFileSupport
	{
		/// <summary>
		/// Gets or sets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this instance is multi select.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is multi select; otherwise, <c>false</c>.
		/// </value>
		public bool IsMultiSelect
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		public string Filter
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the multiple file name.
		/// </summary>
		/// <value>The multiple file name.</value>
		public string[] FileNames
		{
			get;
			private set;
		}

		/// <summary>
		/// Determines the files for this instance.
		/// </summary>
		/// <returns>True if a file was selected, false otherwise.</returns>
		public bool	DetermineFile() 
		{
			// The caller's title, start folder, filter choice, file check and file name reach the
			// dialog along with Multiselect and Filter.
			OpenFileDialog ofd		= new OpenFileDialog {Multiselect = IsMultiSelect, Filter = Filter, Title = Title, InitialDirectory = InitialDirectory,
				FilterIndex = FilterIndex, CheckFileExists = CheckFileExists, FileName = FileName};
			// A null dialog result, as when the dialog closes without a choice, counts as cancel.
			bool dialogOpened		= ofd.ShowDialog() ?? false;
			if (dialogOpened)
			{
				FileName = ofd.FileName;
				FileNames = ofd.FileNames;
			}
			else
			{
				// A cancel clears both results, so stale paths from an earlier pick are never
				// returned.
				FileName = null;
				FileNames = null;
			}
			return dialogOpened;
		}
		#region Implementation of IFileSupport

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box automatically adds an extension to a file name if the user omits an extension.
		/// </summary>
		/// <value></value>
		/// <returns>true if the dialog box adds an extension to a file name if the user omits the extension; otherwise, false.</returns>
		public bool AddExtension
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that does not exist.
		/// </summary>
		/// <value></value>
		/// <returns>true if the dialog box displays a warning if the user specifies a file name that does not exist; otherwise, false.</returns>
		public bool CheckFileExists
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a path that does not exist.
		/// </summary>
		/// <value></value>
		/// <returns>true if the dialog box displays a warning when the user specifies a path that does not exist; otherwise false.</returns>
		public bool CheckPathExists
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the index of the filter currently selected in the file dialog box.
		/// </summary>
		/// <value></value>
		/// <returns>The index of the filter currently selected in the file dialog box.</returns>
		public int FilterIndex
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the initial directory displayed by the file dialog box.
		/// </summary>
		/// <value></value>
		/// <returns>The initial directory displayed by the file dialog box.</returns>
		public string InitialDirectory
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the file dialog box title.
		/// </summary>
		/// <value></value>
		/// <returns>The file dialog box title.</returns>
		public string Title
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box accepts only valid Win32 file names.
		/// </summary>
		/// <value></value>
		/// <returns>true if the dialog box accepts only valid Win32 file names; otherwise, false.</returns>
		public bool ValidateNames
		{
			get;
			set;
		}

		#endregion
	}
}
