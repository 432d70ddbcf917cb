/*
 * Connection settings are kept in a process-wide singleton backed by a typed SettingsFile dataset.
 * The dataset is read from XML once, when the class is first used. Every property reads or writes
 * the first settings row, and a default row is added when the table is empty. Changes stay in
 * memory until SaveSettings writes the file.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using ZalteRia;

namespace NetExamClient.Settings
{
    public class ServiceSettings
    {        
        public static string FullSettingsDir { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sample Vendor", "NetComp", "Server");

        const string SettingsFileName = "ExamClientSettings.stts";

        /// <summary>
        /// Declared before _settings so it is initialized first; the constructor's ReadSettings
        /// fills this dataset and would fail if it were still null.
        /// </summary>
        static SettingsFile settingsFile = new SettingsFile();

        static ServiceSettings _settings = new ServiceSettings();

        public static ServiceSettings Current { get { return _settings; } }       

        /// <summary>
        /// The path includes the name of the folder holding the executing assembly. For example, an
        /// assembly in ...\ExamClient\ reads …\NetComp\ExamClient\ExamClientSettings.stts, so each
        /// installation folder keeps its own settings.
        /// </summary>
        public static string FullPathFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sample Vendor", "NetComp", Path.GetFileName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)), SettingsFileName );
            }
        }
        /// <summary>
        /// The default row has an empty server name, port 5555 and workplace 0; MainWindow rejects
        /// workplace 0 at startup.
        /// </summary>
        private SettingsFile.SettingsRow CurrentRow
        {
            get {
                if (settingsFile.Settings.Count() == 0)
                    return settingsFile.Settings.AddSettingsRow("", 5555, 0);
                else
                    return settingsFile.Settings[0];
            }
        }

        private ServiceSettings() {
            ReadSettings();
        }

        public static void LoggerWrite(string msg)
        {
            NLoggerWrapper.Info(msg);            
        }

        public string ServerName
        {
            get { return CurrentRow.ServerName; }
            set { CurrentRow.ServerName = value; }
        }

        public int Port
        {
            get { return CurrentRow.Port; }
            set { CurrentRow.Port = value; }
        }

        public int WorkPlaceNum
        {
            get { return CurrentRow.WorkPlaceNum; }
            set { CurrentRow.WorkPlaceNum = value; }
        }

        public void SaveSettings() 
        {                      
            Directory.CreateDirectory(Path.GetDirectoryName(FullPathFile));
            settingsFile.WriteXml(FullPathFile);
        }
        
        public void ReadSettings()
        {            
            // A missing file leaves the dataset empty, so CurrentRow later supplies the default
            // row.
            if (File.Exists(FullPathFile))
            {                
                settingsFile.ReadXml(FullPathFile);
            }
        }                
    }

    
}
