using System.Threading;

namespace BralaDor
{
  /// <summary>
  /// Guards the database file, which every process of the program and each of its threads opens
  /// on its own.
  /// </summary>
  public static class MutexFactory
  {
    /// <summary>
    /// Returns the named data mutex, already owned by the caller, who calls ReleaseMutex.
    /// </summary>
    public static Mutex AcquireDataMutex()
    {
      var mutex = new Mutex(false, "BralaDor.Data");

      try
      {
        mutex.WaitOne();
      }
      catch (AbandonedMutexException)
      {
        // A process killed while it held the mutex leaves it abandoned; the wait still owns it.
      }

      return mutex;
    }
  }
}
