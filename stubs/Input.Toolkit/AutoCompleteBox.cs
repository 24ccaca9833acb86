// Stand-in for the WPF Toolkit's AutoCompleteBox, which no registry here serves: WPF's own
// editable ComboBox, whose ItemsSource and Text bind as WindowUploadPath.xaml binds them and whose
// text search completes what is typed from the items.
namespace System.Windows.Controls
{
  public class AutoCompleteBox : ComboBox
  {
    public AutoCompleteBox()
    {
      IsEditable = true;
    }
  }
}
