// Stand-in for the Android head's file service (003 lacks the file): deletes a file of the app's personal folder,
// where the local database is kept under a bare file name.
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Quavero.Mobile.Services;

namespace Quavero.Host.Services
{
	public class FileService : IFileService
	{
		public void Delete(string fileName)
		{
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName);
			// Pooled connections would keep reading the deleted file.
			SqliteConnection.ClearAllPools();
			File.Delete(path);
		}
	}
}
