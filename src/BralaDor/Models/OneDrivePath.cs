/*
 * Plain LiteDB record for a OneDrive folder path: an ObjectId key, the path text and a last-used
 * flag; GenerateDefaultDir inserts one per folder it finds.
 */
namespace BralaDor.Models
{
	public class OneDrivePath
	{
		LiteDB.ObjectId id;

		string path;

        bool lastUsed;

		public OneDrivePath()
		{
		}

		public LiteDB.ObjectId Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		public bool IsLastUsed
		{
			get
			{
				return lastUsed;
			}
			set
			{
				lastUsed = value;
			}
		}

	}
}
