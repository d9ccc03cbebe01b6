using System;
using System.Threading.Tasks;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Photo and video methods share MediaFile as the result type; thumbnails default to 300 by
    /// 300.
    /// </summary>
    public interface IMediaPickerService
    {
        /// <summary>
        /// Check before TakePhotoAsync or TakeVideoAsync.
        /// </summary>
        bool IsCameraAvailable { get; }
        bool IsPhotosSupported { get; }
        /// <summary>
        /// Check before SelectVideoAsync or TakeVideoAsync.
        /// </summary>
        bool IsVideosSupported { get; }

        /// <summary>
        /// Select a photo to display
        /// </summary>
        /// <param name="options">The selection options</param>
        /// <returns>Photo details as a stream</returns>
        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);

        /// <summary>
        /// Take a photo to display
        /// </summary>
        /// <param name="options">The storage options</param>
        /// <returns>Photo details as a stream</returns>
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);

        /// <summary>
        /// Take and return the path to an existing video
        /// </summary>
        /// <returns>Photo details as a stream</returns>
        Task<MediaFile> SelectVideoAsync(VideoMediaStorageOptions options);

        /// <summary>
        /// Record a video and return the new file's path
        /// </summary>
        /// <returns>Photo details as a stream</returns>
        Task<MediaFile> TakeVideoAsync(VideoMediaStorageOptions options);

        /// <summary>
        /// Get the video thumbnail
        /// </summary>
        /// <param name="mediaFile">The video file</param>
        /// <param name="maxWidth">The desired width</param>
        /// <param name="maxHeight">The desired height</param>
        /// <returns>Preview data as a byte array</returns>
        Task<byte[]> GetThumbnailAsync(MediaFile mediaFile, int maxWidth = 300, int maxHeight = 300);

        /// <summary>
        /// Get the video thumbnail
        /// </summary>
        /// <param name="mediaFile">The video file</param>
        /// <param name="maxWidth">The desired width</param>
        /// <param name="maxHeight">The desired height</param>
        /// <returns>Preview data as a byte array</returns>
        Task<byte[]> GetThumbnailAsync(byte[] mediaFile, int maxWidth = 300, int maxHeight = 300);

        /// <summary>
        /// Get a MediaFile object from path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        MediaFile GetMediaFile(string filePath);

        /// <summary>
        /// Same signature as IMediaUploaderService.DeleteMediaAsync.
        /// </summary>
        Task<bool> DeleteMediaAsync(string mediaPath);

        /// <summary>
        /// Used to let the ui control know when a video media selection has been cancelled (to remove loading animation)
        /// </summary>
        EventHandler<MediaPickerArgs> OnMediaSelected { get; set; }

        /// <summary>
        /// Event handler for when the is an error
        /// </summary>
        EventHandler<MediaPickerErrorArgs> OnError { get; set; }
    }
}
