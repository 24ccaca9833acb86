/*
 * Holds one upload as a plain record for LiteDB storage: the local source path, the target path,
 * status flags, byte counts and timestamps, with an ObjectId key. Each stored field has a matching
 * get/set property. The two progress properties are computed from SizeLoaded and SizeTotal on
 * every read and are never stored.
 */
using LiteDB;
using System;

namespace BralaDor.Models
{
  public class UploadRequest
  {
    private ObjectId _id;

    private int _number;

    private string _localPath;

    private string _uploadPath;

    private bool _isUploadStarted;

    private bool _isUploaded;

    private bool _isCancelled;

    private bool _isOverride;

    private bool _isQueued;

    private long _sizeTotal;

    private long _sizeLoaded;

    private DateTime _uploaded;

    private DateTime _created;

    public UploadRequest()
    {
    }

    public ObjectId Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    public int Number
    {
      get
      {
        return _number;
      }
      set
      {
        _number = value;
      }
    }

    public string LocalPath
    {
      get
      {
        return _localPath;
      }
      set
      {
        _localPath = value;
      }
    }

    public string UploadPath
    {
      get
      {
        return _uploadPath;
      }
      set
      {
        _uploadPath = value;
      }
    }

    public bool IsUploadStarted
    {
      get
      {
        return _isUploadStarted;
      }
      set
      {
        _isUploadStarted = value;
      }
    }

    public bool IsUploaded
    {
      get
      {
        return _isUploaded;
      }
      set
      {
        _isUploaded = value;
      }
    }

    public bool IsCancelled
    {
      get
      {
        return _isCancelled;
      }
      set
      {
        _isCancelled = value;
      }
    }

    public bool IsOverride
    {
      get
      {
        return _isOverride;
      }
      set
      {
        _isOverride = value;
      }
    }

    public bool IsQueued
    {
      get
      {
        return _isQueued;
      }
      set
      {
        _isQueued = value;
      }
    }

    public float PercentComplete
    {
      get
      {
        // Gives progress as a fraction: the cast makes the division floating-point, so 512 loaded
        // of 2048 gives 0.25 rather than integer 0. With SizeTotal 0 the float division yields NaN
        // or infinity instead of throwing.
        return (float)SizeLoaded / SizeTotal;
      }
      // Assignments are ignored, so the value always comes from the byte counts.
      set
      {
      }
    }

    public string PercentCompleteFormated
    {
      get
      {
        // Scales the fraction to a percentage with two decimals and culture-dependent separators;
        // 0.25 becomes "25.00 %".
        return String.Format("{0:N2} %", PercentComplete * 100);
      }
      set
      {
      }
    }

    public long SizeTotal
    {
      get
      {
        return _sizeTotal;
      }
      set
      {
        _sizeTotal = value;
      }
    }

    public long SizeLoaded
    {
      get
      {
        return _sizeLoaded;
      }
      set
      {
        _sizeLoaded = value;
      }
    }

    public DateTime Uploaded
    {
      get
      {
        return _uploaded;
      }
      set
      {
        _uploaded = value;
      }
    }

    public DateTime Created
    {
      get
      {
        return _created;
      }
      set
      {
        _created = value;
      }
    }
  }
}
