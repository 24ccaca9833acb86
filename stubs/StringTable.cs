// Stand-in for the program's string table, which is not in the repository. The program hides its
// strings from readers behind StringTable.cj(id); they are not decoded here and no plain text takes
// their place, so this returns the id's own digits as text.
namespace BralaDor
{
  public static class StringTable
  {
    public static string cj(int id)
    {
      return id.ToString();
    }
  }
}
