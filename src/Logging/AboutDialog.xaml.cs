using System.Windows;

namespace Logging
{
  /// <summary>
  /// Shows the program's version, read from its owner MainWindow once shown. Its button is the
  /// dialog's cancel button, so it closes the dialog.
  /// </summary>
  public sealed partial class AboutDialog : Window
  {
    public AboutDialog()
    {
      InitializeComponent();
      Loaded += AboutDialog_Loaded;
    }

    private void AboutDialog_Loaded(object sender, RoutedEventArgs e)
    {
      versionText.Text = "Version " + ((MainWindow)Owner).GetAppVersion();
    }
  }
}
