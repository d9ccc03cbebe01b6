// Stand-in for the device's camera and photo gallery (the media picker the Android head provides as
// IMediaPickerService): there is no camera or gallery here, so taking or picking a photo hands over the picture file
// named by PicturePath (a PNG, which a test or the person running the host supplies), cropped through the cropper
// (ICropImage) when the app asks for a crop; with no picture set, the user backs out of the camera or gallery.
// Thumbnails are the picture scaled down to fit the size asked for.
using System;
using System.IO;
using System.Threading.Tasks;
using BigGustave;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.Services.Implementations;

namespace Quavero.Host.Services
{
	public class MediaPickerService : IMediaPickerService
	{
		/// <summary>The picture the camera takes or the gallery gives next; null: the user cancels.</summary>
		public static string PicturePath { get; set; }

		public bool IsCameraAvailable => true;

		public bool IsPhotosSupported => true;

		public bool IsVideosSupported => false;

		public EventHandler<MediaPickerArgs> OnMediaSelected { get; set; }

		public EventHandler<MediaPickerErrorArgs> OnError { get; set; }

		public Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options) => PickAsync(options);

		public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options) => PickAsync(options);

		public Task<MediaFile> SelectVideoAsync(VideoMediaStorageOptions options) => throw new NotSupportedException("No videos here.");

		public Task<MediaFile> TakeVideoAsync(VideoMediaStorageOptions options) => throw new NotSupportedException("No videos here.");

		public MediaFile GetMediaFile(string filePath) => new MediaFile { Path = filePath, OpenSource = () => File.OpenRead(filePath) };

		public Task<bool> DeleteMediaAsync(string mediaPath)
		{
			File.Delete(mediaPath);
			return Task.FromResult(true);
		}

		public async Task<byte[]> GetThumbnailAsync(MediaFile mediaFile, int maxWidth = 300, int maxHeight = 300)
		{
			if (mediaFile.Source.CanSeek)
				mediaFile.Source.Position = 0;
			using (var memory = new MemoryStream())
			{
				await mediaFile.Source.CopyToAsync(memory);
				return await GetThumbnailAsync(memory.ToArray(), maxWidth, maxHeight);
			}
		}

		public Task<byte[]> GetThumbnailAsync(byte[] mediaFile, int maxWidth = 300, int maxHeight = 300)
		{
			var picture = Png.Open(mediaFile);
			var scale = Math.Min(1d, Math.Min((double)maxWidth / picture.Width, (double)maxHeight / picture.Height));
			var width = Math.Max(1, (int)(picture.Width * scale));
			var height = Math.Max(1, (int)(picture.Height * scale));
			var thumbnail = PngBuilder.Create(width, height, picture.HasAlphaChannel);
			for (var y = 0; y < height; y++)
				for (var x = 0; x < width; x++)
					thumbnail.SetPixel(picture.GetPixel((int)(x / scale), (int)(y / scale)), x, y);
			using (var memory = new MemoryStream())
			{
				thumbnail.Save(memory);
				return Task.FromResult(memory.ToArray());
			}
		}

		async Task<MediaFile> PickAsync(CameraMediaStorageOptions options)
		{
			var path = PicturePath;
			if (path == null)
				throw new TaskCanceledException("The user backed out of the camera or gallery.");

			var bytes = options != null && options.CropImage
				? await CrossCropImage.Current.CropImageFromOriginalToBytes(path)
				: File.ReadAllBytes(path);
			var file = new MediaFile { Path = path, OpenSource = () => new MemoryStream(bytes) };
			OnMediaSelected?.Invoke(this, new MediaPickerArgs(file));
			return file;
		}
	}
}
