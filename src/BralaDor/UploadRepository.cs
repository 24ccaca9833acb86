using System;
using System.IO;
using System.Linq;
using LiteDB;
using BralaDor.Models;

namespace BralaDor
{
  /// <summary>
  /// The stored upload queue, one collection of the program's database file. Each call takes the
  /// data mutex, opens the database and releases the mutex after the database is disposed.
  /// </summary>
  public static class UploadRepository
  {
    public static string GetAppDataFolder()
    {
      var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BralaDor");
      Directory.CreateDirectory(folder);
      return folder;
    }

    public static string GetDatabasePath()
    {
      return Path.Combine(GetAppDataFolder(), "BralaDor.db");
    }

    public static UploadRequest[] GetAllRequests()
    {
      return UseRequests(requests => requests.FindAll().ToArray());
    }

    public static UploadRequest[] FindRequests(BsonExpression query)
    {
      return UseRequests(requests => requests.Find(query).ToArray());
    }

    public static void AddRequest(UploadRequest request)
    {
      UseRequests(requests => requests.Insert(request));
    }

    public static void UpdateRequest(UploadRequest request)
    {
      UseRequests(requests => requests.Update(request));
    }

    public static void DeleteRequest(UploadRequest request)
    {
      UseRequests(requests => requests.Delete(request.Id));
    }

    public static void DeleteRequests(BsonExpression query)
    {
      UseRequests(requests => requests.DeleteMany(query));
    }

    /// <summary>
    /// Runs action on the named collection of the database file under the data mutex.
    /// </summary>
    internal static T UseCollection<TEntity, T>(string name, Func<ILiteCollection<TEntity>, T> action)
    {
      var mutex = MutexFactory.AcquireDataMutex();
      try
      {
        using (var db = new LiteDatabase(GetDatabasePath()))
        {
          return action(db.GetCollection<TEntity>(name));
        }
      }
      finally
      {
        mutex.ReleaseMutex();
      }
    }

    private static T UseRequests<T>(Func<ILiteCollection<UploadRequest>, T> action)
    {
      return UseCollection("UploadRequest", action);
    }
  }
}
