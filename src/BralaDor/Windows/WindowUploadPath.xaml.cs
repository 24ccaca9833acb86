/*
 * Dialog where the user picks an upload path, with the entered text and an override flag exposed
 * as plain properties. Once loaded, the window becomes its own DataContext, so the XAML binds
 * straight to these properties. OneDrivePaths reads every stored path from the LiteDB database
 * under a shared mutex each time it is read. OK closes the dialog with a true result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using LiteDB;
using BralaDor.Models;

namespace BralaDor.Windows
{
  /// <summary>
  /// Логика взаимодействия для WindowUploadPath.xaml
  /// </summary>
  public sealed partial class WindowUploadPath : Window
  {
    private string _uploadPath;

    private string _textInput;

    private bool _isOverride;

    public WindowUploadPath()
    {
      InitializeComponent();
      Loaded += WindowUploadPath_Loaded;
    }

    public string SelectedPath
    {
      get { return _uploadPath; }
      set { _uploadPath = value; }
    }

    public string TextInput
    {
      get { return _textInput; }
      set { _textInput = value; }
    }

    public bool IsOverride
    {
      get { return _isOverride; }
      set { _isOverride = value; }
    }

    public string[] OneDrivePaths
    {
      get
      {
        string[] items = new string[0];
        // The mutex stays held while the database is open, and the finally block releases it even
        // if reading throws.
        var mutex = MutexFactory.AcquireDataMutex();
        try
        {
          using (var db = new LiteDatabase(UploadRepository.GetDatabasePath()))
          {
            items = db.GetCollection<OneDrivePath>("OneDrivePath").FindAll().ToList().Select(r => r.Path).ToArray();
          }
        }
        finally
        {
          mutex.ReleaseMutex();
        }
        return items;
      }
    }

    private void WindowUploadPath_Loaded(object sender, RoutedEventArgs e)
    {
      this.DataContext = this;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      // On a window shown with ShowDialog, setting DialogResult closes it and makes ShowDialog
      // return true.
      DialogResult = true;
    }
  }
}
