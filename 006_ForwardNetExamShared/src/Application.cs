/*
 * Serves as the shared WPF application class. Construction points the working directory at the
 * executable's folder, makes the Language singleton the localization provider and hooks dispatcher
 * exceptions. InitializeAdditionalResources merges the theme dictionary, two default bitmaps and
 * an edition selector into the application resources. DefaultImage and DefaultPreviewImage read
 * those bitmaps back and yield null until that method has run. Unhandled UI-thread exceptions are
 * logged and shown in a details window, and its answer decides whether the application keeps
 * running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Forward.Toolkit;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.Localization;
using Forward.Toolkit.WPF.Controls;
using Forward.Toolkit.WPF.Extensions;
using ZalteRia;
using NLogger = ZalteRia.NLoggerWrapper;

namespace Forward.NetExam.Shared
{
  public class Application : System.Windows.Application
  {
    public Application() : base()
    {
      // This must come before the next line, because Language.Instance loads language.xml by a
      // relative path, so the current directory decides which file is read.
      Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().GetMainModulePath());
      LocalizationService.Instance.LocalizationProvider = Language.Instance;

      DispatcherUnhandledException += App_DispatcherUnhandledException;
    }

    protected virtual void InitializeAdditionalResources()
    {
      ApplicationExtensions.RegisterResource(this, "/Themes/Generic.xaml", false);

      Resources.MergedDictionaries.Add(new ResourceDictionary
      {
        { "DefaultImage", new BitmapImage(new Uri(CommonConfiguration.DefaultImageUri, UriKind.Absolute)) },
        { "DefaultPreviewImage", new BitmapImage(new Uri(CommonConfiguration.DefaultPreviewImageUri, UriKind.Absolute)) }
      });

      Resources["editionSelector"] = new ProductEditionSelector(CommonConfiguration.ProductEdition);
    }

    public System.Windows.Media.ImageSource DefaultImage
    {
      get
      {
        return Resources["DefaultImage"] as System.Windows.Media.ImageSource;
      }
    }

    public System.Windows.Media.ImageSource DefaultPreviewImage
    {
      get
      {
        return Resources["DefaultPreviewImage"] as System.Windows.Media.ImageSource;
      }
    }

    private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      try
      {
        NLogger.Exception("Unhandled software exception", e.Exception);

        // A null answer from the details window counts as handled, so only an explicit false shuts
        // the application down.
        e.Handled = ExceptionDetailsWindow.Show(e.Exception) ?? true;
        if (!e.Handled)
        {
          //При фатальном исключении программа будет молча закрыта.
          this.Shutdown();
        }
      }
      catch (Exception ex)
      {
        NLogger.Exception("Unhandled software exception", ex);

        // If logging or showing the window throws, the second exception is logged and the original
        // one is still marked handled, so the application keeps running.
        e.Handled = true;
      }
    }
  }
}
