using System;
using System.Windows;
using BralaDor.Models;
using BralaDor.Windows;
using Logging;

namespace BralaDor
{
  /// <summary>
  /// The program's start. Paths on the command line are queued through the upload path dialog.
  /// </summary>
  public partial class App : Application
  {
    private static bool _isActivationRequested;

    /// <summary>
    /// True when the program was started with paths, so that MainWindow hides to the tray.
    /// </summary>
    public static bool IsActivationRequested()
    {
      return _isActivationRequested;
    }

    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);

      _isActivationRequested = e.Args.Length > 0;

      // Created before the dialog opens, so that closing the dialog does not end the program.
      var mainWindow = new MainWindow();

      try
      {
        if (_isActivationRequested)
        {
          var dialog = new WindowUploadPath { TextInput = string.Join(Environment.NewLine, e.Args) };

          if (dialog.ShowDialog() == true)
          {
            foreach (var line in dialog.TextInput.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
              UploadRepository.AddRequest(new UploadRequest { LocalPath = line, UploadPath = dialog.SelectedPath, IsOverride = dialog.IsOverride, Created = DateTime.Now });
            }
          }
        }
      }
      catch (Exception ex)
      {
        ErrorLogger.LogException(ex);
      }

      mainWindow.Show();
    }
  }
}
