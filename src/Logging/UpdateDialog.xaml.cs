using System.Windows;

namespace Logging
{
  /// <summary>
  /// Says that a newer version is out. Its button is the dialog's cancel button, so it closes the
  /// dialog.
  /// </summary>
  public sealed partial class UpdateDialog : Window
  {
    public UpdateDialog()
    {
      InitializeComponent();
    }
  }
}
