/*
 * Drives the upload queue and the history through the database file under local app data, the same
 * file the program uses, and checks what the reads return after each write.
 */
using System;
using System.IO;
using System.Linq;
using BralaDor;
using BralaDor.Models;
using LiteDB;
using Logging;
using Xunit;

// Both tests empty the one database file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BralaDor.Tests
{
  public class StoreTests
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so deleting the file here gives every test empty
    /// collections; the next call creates the file again.
    /// </summary>
    public StoreTests()
    {
      File.Delete(UploadRepository.GetDatabasePath());
    }

    [Fact]
    public void QueueAddsFindsUpdatesAndDeletesRequests()
    {
      UploadRepository.AddRequest(new UploadRequest { LocalPath = "a", IsUploaded = true });
      UploadRepository.AddRequest(new UploadRequest { LocalPath = "b", SizeTotal = 400 });
      UploadRepository.AddRequest(new UploadRequest { LocalPath = "c" });

      var open = UploadRepository.FindRequests(Query.EQ("IsUploaded", false));
      // Only b and c have IsUploaded false, since it is left at its default, and the assertion
      // also needs Find to return them in insertion order.
      Assert.Equal(new[] { "b", "c" }, open.Select(r => r.LocalPath));

      open[0].SizeLoaded = 100;
      UploadRepository.UpdateRequest(open[0]);
      var stored = UploadRepository.GetAllRequests().Single(r => r.Id == open[0].Id);
      // The test expects 0.25 from SizeLoaded 100 over SizeTotal 400, read back after the update.
      Assert.Equal(0.25f, stored.PercentComplete);

      UploadRepository.DeleteRequest(open[0]);
      // With b gone, this removes a, the one uploaded request, leaving c.
      UploadRepository.DeleteRequests(Query.EQ("IsUploaded", true));
      Assert.Equal(new[] { "c" }, UploadRepository.GetAllRequests().Select(r => r.LocalPath));
    }

    [Fact]
    public void HistoryKeepsTheOrderSavedAndLogsExceptionsAsErrors()
    {
      ErrorLogger.SaveEntry(new ErrorEntry { Modified = DateTime.Now, MessageType = EventKind.Info, Message = "first" });
      ErrorLogger.LogException(new InvalidOperationException("second"));

      var entries = ErrorLogger.LoadEntries();
      Assert.Equal(new[] { "first", "second" }, entries.Select(m => m.Message));
      Assert.Equal(EventKind.Error, entries[1].MessageType);
    }
  }
}
