/*
 * Writes per-executable values under the Internet Explorer FeatureControl registry keys, which
 * configure the embedded web browser control for a given program. The public methods turn their
 * arguments into an integer and pass it to one writer. That writer always targets
 * HKEY_CURRENT_USER and, on request, also HKEY_LOCAL_MACHINE, using "<appName>.exe" as the value
 * name. When no emulation value is given, one is derived from the highest browser version recorded
 * under HKEY_LOCAL_MACHINE. Registry errors are shown in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;

namespace UIHostCrashDemo.Support
{
    /// <summary>
    ///   The helper which sets web browser control features used in web applications embedded into desktop applications. 
    /// </summary>
    public static class WebBrowserFeaturesHelper
    {
        /// <summary>
        /// Registry subkey names under FeatureControl, passed as featureName to the setters.
        /// </summary>
        public static class Features
        {
            public const string HIGH_DPI_SUPPORT = "FEATURE_96DPI_PIXEL";
            public const string BROWSER_EMULATION = "FEATURE_BROWSER_EMULATION";
            public const string AJAX_CONNECTION_EVENTS = "FEATURE_AJAX_CONNECTIONEVENTS";
            public const string CLIP_CHILDREN_OPTIMIZATION = "FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION";
            public const string GPU_RENDERING = "FEATURE_GPU_RENDERING";
            public const string IVIEWOBJECTDRAW_DMLT9_WITH_GDI = "FEATURE_IVIEWOBJECTDRAW_DMLT9_WITH_GDI";
            public const string NINPUT_LEGACY_MODE = "FEATURE_NINPUT_LEGACYMODE";
            public const string DISABLE_NAVIGATION_SOUNDS = "FEATURE_DISABLE_NAVIGATION_SOUNDS";
            public const string SCRIPT_URL_MITIGATION = "FEATURE_SCRIPTURL_MITIGATION";
            public const string SPELL_CHECKING = "FEATURE_SPELLCHECKING";
            public const string STATUS_BAR_THROTTLING = "FEATURE_STATUS_BAR_THROTTLING";
            public const string VALIDATE_NAVIGATE_URL = "FEATURE_VALIDATE_NAVIGATE_URL";
            public const string WEBOC_DOCUMENT_ZOOM = "FEATURE_WEBOC_DOCUMENT_ZOOM";
            public const string WEBOC_POPUP_MANAGEMENT = "FEATURE_WEBOC_POPUPMANAGEMENT";
            public const string ADDON_MANAGEMENT = "FEATURE_ADDON_MANAGEMENT";
            public const string WEBSOCKET = "FEATURE_WEBSOCKET";
            public const string WINDOW_RESTRICTIONS = "FEATURE_WINDOW_RESTRICTIONS";
        }

        public static void FixBrowserVersion(int? ieVer = null, string appName = null, bool isSetHKLM = false)
        {
            // An explicit ieVer wins; otherwise the value comes from the installed browser
            // version, for example 11 becomes 11001.
            SetWebBrowserFeature(Features.BROWSER_EMULATION, ieVer ?? GetEmbeddedVersion(), isSetHKLM, appName);
        }

        public static void SetHighDPIBrowserSupport(bool enabled = true, string appName = null, bool isSetHKLM = false)
        {
            SetWebBrowserFeature(Features.HIGH_DPI_SUPPORT, enabled, isSetHKLM, appName);
        }
        
        /// <summary>
        ///   Sets a browser feature for the embedded web application.
        /// </summary>
        public static void SetWebBrowserFeature(string featureName, bool featureValue, bool isSetHKLM = false, string appName = null)
        {
            // false is stored as 0 and true as 1, so both overloads end in the same integer write.
            SetWebBrowserFeature(featureName, featureValue == false ? 0 : 1, isSetHKLM, appName);
        }

        /// <summary>
        ///   Sets a browser feature for the embedded web application.
        /// </summary>
        public static void SetWebBrowserFeature(string featureName, int featureValue, bool isSetHKLM = false, string appName = null)
        {
            // The default is the executing assembly's file name without extension, and ".exe" is
            // appended below, so a caller-supplied appName must also omit the extension.
            appName = appName ?? Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            
            SetWebBrowserFeature_Internal("HKEY_CURRENT_USER", featureName, featureValue, appName + ".exe");

            // Writing under HKEY_LOCAL_MACHINE usually needs administrative rights; if it fails,
            // the HKEY_CURRENT_USER value has already been written.
            if (isSetHKLM)
            {
                SetWebBrowserFeature_Internal("HKEY_LOCAL_MACHINE", featureName, featureValue, appName + ".exe");
            }
        }

        private static void SetWebBrowserFeature_Internal(string root, string featureName, int featureValue, string appName)
        {
            try
            {
                // registry key under which these features should be stored; the registry itself
                // redirects a 32-bit process to its Wow6432Node view
                string featureControlRegKey = $@"{root}\Software\Microsoft\Internet Explorer\Main\FeatureControl";

                // Registry.SetValue creates missing subkeys, and an int value is stored as a DWORD
                // named after the executable.
                Registry.SetValue($@"{featureControlRegKey}\{featureName}", appName, featureValue);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller carries on after the message box
                // closes.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Traced: 11 gives 11001, 9 gives 9999, 8 gives 8888, and 7 or lower (including 0 when
        /// nothing was found) gives 7000.
        /// </summary>
        static int GetEmbeddedVersion()
        {
            var browser = GetBrowserVersion();
            if (browser > 9)
                return browser * 1000 + 1;
            if (browser > 7)
                return browser * 1111;
            return 7000;
        }

        static int GetBrowserVersion()
        {
            // Each name is read from the same key, and a missing value falls back to "0".
            var names = new[] { "svcVersion", "svcUpdateVersion", "Version", "W2kVersion" };
            var version = 0;
            foreach (var name in names)
            {
                var value = Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer", name, "0");
                var ver = Convert.ToString(value);
                // Only the major part is kept, so "11.0.19041" becomes "11"; a string starting
                // with a dot is left whole and fails to parse.
                var p = ver.IndexOf('.');
                if (p > 0) ver = ver.Substring(0, p);
                int vernum;
                if (int.TryParse(ver, out vernum))
                    version = Math.Max(version, vernum);
            }
            return version;
        }
    }
}
