/*
 * Brings a top-level window to the foreground by finding it through the Win32 FindWindow call with
 * no class name and an exact title; ExistWindow reports whether one was found.
 */
using System;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Controls;


namespace ZalteRia
{
    public static class WinAPI
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        static extern IntPtr FindWindow(string ClassName, string WindowName);

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern IntPtr SetForegroundWindow(IntPtr hWnd);
        #region Methods

        public static void SetForegroundWindow(Window window)
        {
            // The WPF window is matched only by its Title, so another top-level window with the
            // same title may be the one activated.
            WinAPI.ExistWindow(window.Title);
        }
        #endregion

        #region Methods

        public static bool ExistWindow(string Title)
        {
            IntPtr handle = WinAPI.FindWindow(null, Title);
            if (handle != IntPtr.Zero)
            {
                WinAPI.SetForegroundWindow(handle);
                return true;
            }
            return false;
        }

        #endregion
    }
}
