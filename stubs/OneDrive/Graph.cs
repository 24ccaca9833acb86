// Stand-in for the service error of Microsoft.Graph, whose served version has no Error on its
// ServiceException: the OneDrive stand-in fails with it where a drive path names nothing.
namespace Microsoft.Graph
{
  public class Error
  {
    public string Code { get; set; }

    public string Message { get; set; }

    public override string ToString()
    {
      return Code + ": " + Message;
    }
  }

  public class ServiceException : System.Exception
  {
    public ServiceException(Error error) : base(error.ToString())
    {
      Error = error;
    }

    public Error Error { get; private set; }
  }
}
