using Forward.Toolkit.Localization;
using Forward.Toolkit.Services;
using Microsoft.Win32;

namespace Forward.Toolkit.WPF.Services
{
	/// <summary>
	///  A service for SaveFileDialog System Dialog
	/// </summary>
	public class SaveFileService : ISaveFileService, IFileSupport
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
		/// Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		public string Filter
		{
			get;
			set;
		}

		/// <summary>
		/// Determines the file.
		/// </summary>
		/// <returns>True if file was selected, false otherwise</returns>
		public bool DetermineFile()
		{
			// The caller's title, start folder, filter choice, file check and file name reach the
			// dialog along with Filter.
			SaveFileDialog sfd		= new SaveFileDialog{Filter = Filter, Title = Title, InitialDirectory = InitialDirectory,
				FilterIndex = FilterIndex, CheckFileExists = CheckFileExists, FileName = FileName};
			bool dialogOpened		= sfd.ShowDialog() ?? false;
			if (dialogOpened)
			{
				// On cancel FileName keeps its earlier value, unlike the open service, so callers
				// must check the return value.
				FileName = sfd.FileName;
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
