using System;

namespace Logging
{
  /// <summary>
  /// One line of the history: when, what kind, and the message.
  /// </summary>
  public class ErrorEntry
  {
    private DateTime _modified;

    private EventKind _messageType;

    private string _message;

    public DateTime Modified
    {
      get
      {
        return _modified;
      }
      set
      {
        _modified = value;
      }
    }

    public EventKind MessageType
    {
      get
      {
        return _messageType;
      }
      set
      {
        _messageType = value;
      }
    }

    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        _message = value;
      }
    }
  }
}
