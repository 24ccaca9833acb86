using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using BralaDor;

namespace Logging
{
  /// <summary>
  /// The history, kept in the program's database file under the data mutex.
  /// </summary>
  public static class ErrorLogger
  {
    public static void SaveEntry(ErrorEntry entry)
    {
      UploadRepository.UseCollection<ErrorEntry, BsonValue>("ErrorEntry", entries => entries.Insert(entry));
    }

    /// <summary>
    /// Entries come back in the order saved.
    /// </summary>
    public static List<ErrorEntry> LoadEntries()
    {
      return UploadRepository.UseCollection<ErrorEntry, List<ErrorEntry>>("ErrorEntry", entries => entries.FindAll().ToList());
    }

    /// <summary>
    /// Every catch of the program calls this, so it never throws.
    /// </summary>
    public static void LogException(Exception e)
    {
      try
      {
        SaveEntry(new ErrorEntry { Modified = DateTime.Now, MessageType = EventKind.Error, Message = e.Message });
      }
      catch
      {
      }
    }
  }
}
