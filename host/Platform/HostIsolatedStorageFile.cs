// Stand-in for the app's isolated storage on Android (Xamarin.Forms.Platform.Android's IIsolatedStorageFile), where
// Forms caches downloaded images: a folder under the app's data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Quavero.Host.Platform
{
	public class HostIsolatedStorageFile : IIsolatedStorageFile
	{
		readonly string _root;

		public HostIsolatedStorageFile(string root)
		{
			_root = root;
			// Created up front, so top-level files can be opened before any CreateDirectoryAsync.
			Directory.CreateDirectory(root);
		}

		/// <summary>
		/// An absolute path replaces _root entirely, as Path.Combine does.
		/// </summary>
		string PathOf(string path) => Path.Combine(_root, path);

		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(PathOf(path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path)), TimeSpan.Zero));

		/// <summary>
		/// Synchronous work is wrapped in finished tasks, so an I/O error is thrown by the call
		/// itself, not through the task.
		/// </summary>
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(PathOf(path), mode, access));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(PathOf(path), mode, access, share));
	}
}
