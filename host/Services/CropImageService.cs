// Stand-in for the image cropper the Android head provides (Xamarians.CropImage, as ICropImage): there is no screen
// to move the crop frame on, so the crop a user accepts without moving it is made: the centred square of the picture
// (a PNG).
using System;
using System.IO;
using System.Threading.Tasks;
using BigGustave;
using Quavero.Mobile.Services;

namespace Quavero.Host.Services
{
	public class CropImageService : ICropImage
	{
		public Task<byte[]> CropImageFromOriginalToBytes(string filePath)
		{
			Png picture;
			using (var stream = File.OpenRead(filePath))
				picture = Png.Open(stream);

			var side = Math.Min(picture.Width, picture.Height);
			var left = (picture.Width - side) / 2;
			var top = (picture.Height - side) / 2;
			var square = PngBuilder.Create(side, side, picture.HasAlphaChannel);
			for (var y = 0; y < side; y++)
				for (var x = 0; x < side; x++)
					square.SetPixel(picture.GetPixel(left + x, top + y), x, y);
			using (var memory = new MemoryStream())
			{
				square.Save(memory);
				return Task.FromResult(memory.ToArray());
			}
		}
	}
}
