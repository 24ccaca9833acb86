// Stand-in for the OneDrive SDK's Microsoft account sign-in, which no registry here serves. It
// opens no window and reaches no network: it signs in at once with a token of its own, kept in the
// CredentialCache whose blob MainWindow saves between runs.
using System;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.OneDrive.Sdk.Authentication
{
  public class MsaAuthenticationProvider
  {
    public MsaAuthenticationProvider(string clientId, string clientSecret, string returnUrl, string[] scopes, CredentialCache credentialCache, CredentialVault credentialVault)
    {
      CredentialCache = credentialCache;
    }

    public CredentialCache CredentialCache { get; private set; }

    public bool IsAuthenticated
    {
      get { return CredentialCache.Token != null; }
    }

    public Task AuthenticateUserAsync()
    {
      if (CredentialCache.Token == null)
      {
        CredentialCache.Token = Guid.NewGuid().ToString();
      }

      return Task.CompletedTask;
    }
  }

  public class CredentialCache
  {
    internal string Token;

    public void InitializeCacheFromBlob(byte[] blob)
    {
      Token = Encoding.UTF8.GetString(blob);
    }

    public byte[] GetCacheBlob()
    {
      return Encoding.UTF8.GetBytes(Token);
    }
  }

  /// <summary>
  /// Holds nothing: the stand-in keeps its token in the CredentialCache alone.
  /// </summary>
  public class CredentialVault
  {
    public CredentialVault(string clientId)
    {
    }
  }
}
