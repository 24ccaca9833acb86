// Stand-in for the OneDrive SDK's client, which no registry here serves. The drive is a folder on
// this machine, named by the BRALADOR_DRIVE environment variable (by default BralaDorDrive under
// the temp folder), and a drive path such as /A/B names the file or folder under it; escaped names
// are unescaped. A path that names nothing fails with a Microsoft.Graph.ServiceException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.OneDrive.Sdk.Authentication;

namespace Microsoft.OneDrive.Sdk
{
  public class OneDriveClient
  {
    /// <summary>
    /// All three arguments are ignored here, unlike the SDK's client, which sends its requests to
    /// baseUrl, signed through the authentication provider.
    /// </summary>
    public OneDriveClient(string baseUrl, MsaAuthenticationProvider authenticationProvider, object httpProvider)
    {
    }

    public DriveRequestBuilder Drive
    {
      get { return new DriveRequestBuilder(); }
    }

    public ItemRequestBuilder ItemWithPath(string path)
    {
      return new ItemRequestBuilder(path);
    }
  }

  public class DriveRequestBuilder
  {
    public ItemRequestBuilder Root
    {
      get { return new ItemRequestBuilder(string.Empty); }
    }
  }

  public class ItemRequestBuilder
  {
    private readonly string _path;

    public ItemRequestBuilder(string path)
    {
      _path = path;
    }

    /// <summary>
    /// The content of an item is written through the item's own request.
    /// </summary>
    public ItemRequestBuilder Content
    {
      get { return this; }
    }

    public ItemRequestBuilder ItemWithPath(string path)
    {
      return new ItemRequestBuilder(_path + "/" + path);
    }

    public ItemRequest Request()
    {
      return new ItemRequest(_path);
    }
  }

  public class ItemRequest
  {
    private readonly string[] _names;

    private bool _expand;

    public ItemRequest(string path)
    {
      _names = Uri.UnescapeDataString(path).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public ItemRequest Expand(string value)
    {
      // The value is ignored and any call makes GetAsync list a folder's children, unlike the SDK,
      // which passes the value on as the $expand query option.
      _expand = true;
      return this;
    }

    public Task<Item> GetAsync()
    {
      return Task.Run(() => ToItem(_names, _expand));
    }

    public Task<Item> CreateAsync(Item item)
    {
      // Item is ignored: a folder is made at the request's own path, unlike the SDK, which sends
      // item as the request body.
      return Task.Run(() =>
      {
        Directory.CreateDirectory(LocalPath(_names));
        return ToItem(_names, false);
      });
    }

    public Task<T> PutAsync<T>(Stream content) where T : Item
    {
      return Task.Run(() =>
      {
        using (var file = System.IO.File.Create(LocalPath(_names)))
        {
          content.CopyTo(file);
        }

        return (T)ToItem(_names, false);
      });
    }

    private static string LocalPath(IEnumerable<string> names)
    {
      var root = Environment.GetEnvironmentVariable("BRALADOR_DRIVE") ?? Path.Combine(Path.GetTempPath(), "BralaDorDrive");
      Directory.CreateDirectory(root);
      return Path.Combine(new[] { root }.Concat(names).ToArray());
    }

    private static Item ToItem(string[] names, bool expand)
    {
      var local = LocalPath(names);
      var isFolder = Directory.Exists(local);

      if (!isFolder && !System.IO.File.Exists(local))
      {
        throw new ServiceException(new Error { Code = "itemNotFound", Message = "Nothing at /" + string.Join("/", names) });
      }

      var item = new Item
      {
        Name = names.LastOrDefault(),
        ParentReference = new ItemReference { Path = string.Concat(names.Take(names.Length - 1).Select(name => "/" + name)) },
      };

      if (isFolder)
      {
        item.Folder = new Folder();
      }

      if (isFolder && expand)
      {
        item.Children = new ItemChildren
        {
          CurrentPage = Directory.GetFileSystemEntries(local).Select(entry => ToItem(names.Concat(new[] { Path.GetFileName(entry) }).ToArray(), false)).ToList()
        };
      }

      return item;
    }
  }

  public class Item
  {
    public string Name { get; set; }

    public Folder Folder { get; set; }

    public ItemReference ParentReference { get; set; }

    public ItemChildren Children { get; set; }
  }

  public class Folder
  {
  }

  public class ItemReference
  {
    public string Path { get; set; }
  }

  public class ItemChildren
  {
    public IList<Item> CurrentPage { get; set; }
  }
}
