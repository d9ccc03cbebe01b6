using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Helpers
{
    /// <summary>
    /// Puts a picture into the media storage under a blob name, full size or as a thumbnail made
    /// by the media picker, through the backend's Media/Upload API; returns the address the
    /// picture is read from.
    /// </summary>
    public class AzureStorageHelper
    {
        public enum ImageSizeType
        {
            FullSize,
            Thumbnail
        }

        private readonly IMobileServiceClient _mobileClient;
        private readonly IMediaPickerService _mediaPickerService;

        public AzureStorageHelper(IMobileServiceClient mobileClient, IMediaPickerService mediaPickerService)
        {
            _mobileClient = mobileClient;
            _mediaPickerService = mediaPickerService;
        }

        /// <summary>
        /// Reads the file from its start, so one file can be uploaded in both sizes.
        /// </summary>
        public async Task<string> UploadToAzureBlobStorage(MediaFile mediaFile, ImageSizeType imageSizeType, string blobName)
        {
            if (mediaFile.Source.CanSeek)
                mediaFile.Source.Position = 0;

            using (var memory = new MemoryStream())
            {
                await mediaFile.Source.CopyToAsync(memory);
                return await UploadToAzureBlobStorage(memory.ToArray(), imageSizeType, blobName);
            }
        }

        public async Task<string> UploadToAzureBlobStorage(byte[] imageBytes, ImageSizeType imageSizeType, string blobName)
        {
            if (imageSizeType == ImageSizeType.Thumbnail)
                imageBytes = await _mediaPickerService.GetThumbnailAsync(imageBytes);

            var result = await _mobileClient.InvokeApiAsync("Media/Upload", new JObject
            {
                ["blobName"] = blobName,
                ["data"] = Convert.ToBase64String(imageBytes)
            }, HttpMethod.Post, null);
            return (string)result["url"];
        }
    }
}
