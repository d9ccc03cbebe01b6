using System;
using System.Threading.Tasks;
using Quavero.Enum;
using Quavero.DTO.Responses;
using Quavero.DTO.Requests;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Services
{
    public interface IMediaUploaderService
    {
        /// <summary>
        /// beforeUpload is optional and receives the picked file.
        /// </summary>
        Task<Media> TakeAndUploadImageToProfile(UserProfile userProfile, bool setAsProfilePicture, bool askToSetAsProfilePicture, Action<MediaFile> beforeUpload = null);
        Task UploadImageToNonUserProfile<T>(UserProfile userProfile, T source, bool createMedia = true, bool pushProfileToRemote = true);
        Task TakeAndUploadImageToNonUserProfile(UserProfile userProfile, Action<MediaFile> beforeUpload = null);

        /// <summary>
        /// Fully qualified to the Models MediaFile, the same type the unqualified MediaFile here
        /// resolves to through the using.
        /// </summary>
        Task<Quavero.Mobile.Models.MediaFile> TakePicture();
        /// <summary>
        /// _cropImage chooses whether the picture is cropped before it is returned.
        /// </summary>
        Task<Quavero.Mobile.Models.MediaFile> TakePicture(bool _cropImage);
        Task<Media> UploadImageToProfile(UserProfile userProfile, MediaFile source, bool setAsProfilePicture);
        Task<bool> DeleteMediaAsync(string mediaPath);
    }
}
