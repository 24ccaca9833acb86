/*
 * Categories for logged events, covering general info, upload progress and OneDrive-specific
 * errors.
 */
namespace Logging
{
  public enum EventKind
  {
    None,

    Warning,

    Error,

    ErrorOneDrive,

    Upload,

    Uploaded,

    Info
  }
}
