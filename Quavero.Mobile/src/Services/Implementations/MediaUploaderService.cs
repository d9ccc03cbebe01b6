using System;
using System.Threading.Tasks;
using Quavero.Mobile.Helpers;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Repositories;
using Quavero.Res;
using Quavero.Mobile.Models;
using Quavero.DTO.Responses;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading;
using System.Security;
using Quavero.Enum;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Lets the user take or pick a photo and uploads it as a full-size image plus a thumbnail to
    /// blob storage, recording it as a Media item. Failures are reported to insights and swallowed,
    /// so callers get null or a plain return instead of an exception.
    /// </summary>
    public class MediaUploaderService : IMediaUploaderService
    {
        private readonly IMobileServiceClient _mobileClient;
        private readonly IApp _app;
        private readonly IMediaPickerService _mediaPickerService;
        private readonly IDialogsService _dialogsService;
        private readonly IMediaRepository _mediaRepository;
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly IInsightsService _insightService;
        private readonly ICachedImageService _cachedImageService;

        public MediaUploaderService(IMobileServiceClient mobileClient, IApp app,
                                    IMediaPickerService mediaPickerService, IDialogsService dialogsService,
                                    IMediaRepository mediaRepository, IInsightsService insightService,
                                    IUserProfileRepository userProfileRepository, ICachedImageService cachedImageService)
        {
            _mobileClient = mobileClient;
            _app = app;
            _mediaPickerService = mediaPickerService;
            _dialogsService = dialogsService;
            _mediaRepository = mediaRepository;
            _insightService = insightService;
            _userProfileRepository = userProfileRepository;
            _cachedImageService = cachedImageService;
        }

        /// <summary>
        /// Returns the new Media, or null when the user cancels, a SecurityException is thrown, no
        /// photo was chosen or the upload failed.
        /// </summary>
        public async Task<Media> TakeAndUploadImageToProfile(UserProfile userProfile, bool setAsProfilePicture, bool askToSetAsProfilePicture, Action<MediaFile> beforeUpload = null)
        {
            try
            {
                var mediaFile = await TakePicture(true);
                if (mediaFile != null)
                {
                    // The camera or gallery may still be in front; wait until the app is visible
                    // again before showing the alert on MainPage. Polls every 100 ms with no
                    // timeout.
                    while (!_app.IsVisible)
                    {
                        await Task.Delay(100);
                    }

                    var setAsProfilePic = false;
                    if (askToSetAsProfilePicture)
                    {
                        setAsProfilePic = await App.Current.MainPage.DisplayAlert(string.Empty, QuaveroRes.SetNewPhotoAsProfilePhoto, QuaveroRes.Yes,
                                                                         QuaveroRes.No);
                    }

                    // An explicit request wins; the prompt can only add the profile-picture flag,
                    // never clear it.
                    setAsProfilePicture = setAsProfilePicture || setAsProfilePic;
                    // beforeUpload runs only when the photo becomes the profile picture.
                    if (beforeUpload != null && setAsProfilePicture)
                    {
                        beforeUpload(mediaFile);
                    }
                    return await UploadImageToProfile(userProfile, mediaFile, setAsProfilePicture);
                }
            }
            catch (TaskCanceledException)
            {
                //user cancelled
                return null;
            }
            catch (SecurityException)
            {
                return null;
            }
            catch (Exception e)
            {
                _insightService.ReportException(e);
                // ignored
            }
            return null;
        }

        /// <summary>
        /// Like TakeAndUploadImageToProfile but with no prompt and no result; beforeUpload runs
        /// whenever a photo was chosen. Uses the TakePicture overload without the crop option.
        /// </summary>
        public async Task TakeAndUploadImageToNonUserProfile(UserProfile userProfile, Action<MediaFile> beforeUpload = null)
        {
            try
            {
                var mediaFile = await TakePicture();
                if (mediaFile != null)
                {
                    while (!_app.IsVisible)
                    {
                        await Task.Delay(100);
                    }

                    if (beforeUpload != null)
                    {
                        beforeUpload(mediaFile);
                    }
                    await UploadImageToNonUserProfile(userProfile, mediaFile);
                }
            }
            catch (TaskCanceledException)
            {
                //user cancelled
            }
            catch (SecurityException)
            {
                // ignored
            }
            catch (Exception e)
            {
                _insightService.ReportException(e);
                // ignored
            }
        }

        /// <summary>
        /// source must be a MediaFile or a byte[]; any other type reaches the byte[] overload as
        /// null. Blob names come from the profile id alone, so every upload for a profile uses the
        /// same two names, e.g. id "abc" gives "abc" and "abcT".
        /// </summary>
        public async Task UploadImageToNonUserProfile<T>(UserProfile userProfile, T source, bool createMedia = true, bool pushProfileToRemote = true)
        {
            var pictureStored = false;
            try
            {
                // The count is set to 1, not incremented, because this path keeps a single picture
                // per profile. The profile is stored only when pushProfileToRemote is true.
                if (userProfile.Id == null)
                {
                    userProfile.CountProfilePictures = 1;
                    if (pushProfileToRemote)
                    {
                        await _userProfileRepository.InsertAsync(userProfile, pushProfileToRemote);
                    }
                }
                else if (userProfile.CountProfilePictures == 0)
                {
                    userProfile.CountProfilePictures = 1;
                    if (pushProfileToRemote)
                    {
                        await _userProfileRepository.UpdateAsync(userProfile, pushProfileToRemote);
                    }
                }

                var media = new Media
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Type = MediaType.Profile,
                    UserProfileId = userProfile.Id
                };

                var mediaBlobName = userProfile.Id;
                var thumbnailBlobName = $"{userProfile.Id}T";

                // A byte[] source goes to the second overload.
                if (source is MediaFile)
                {
                    await UploadToAzureBlobStorage(source as MediaFile, media, mediaBlobName,
                                                   thumbnailBlobName, false);
                }
                else
                {
                    await UploadToAzureBlobStorage(source as byte[], media, mediaBlobName,
                                                   thumbnailBlobName, false);
                }

                // With createMedia false the blobs are uploaded and caches cleared, but no Media
                // item is inserted.
                if (createMedia)
                {
                    await _mediaRepository.InsertAsync(media, true);
                }
                pictureStored = true;
                // Clear both the per-profile image cache and the in-memory image cache so the new
                // picture is loaded instead of the cached one.
                await ImageHelper.InvalidateCache(new[] { userProfile.Id });
                _cachedImageService.InvalidateMemoryCache();
            }
            catch (Exception e)
            {
                if (!pictureStored)
                {
                    userProfile.CountProfilePictures -= 1;
                }
                _insightService.ReportException(e);
                // ignored
            }
        }

        /// <summary>
        /// Shows a camera/gallery menu. A dismissed menu (null or empty answer) or Cancel returns
        /// null.
        /// </summary>
        public async Task<MediaFile> TakePicture()
        {
            var mediaChooserOptions = new string[] { QuaveroRes.Camera, QuaveroRes.Gallery };
            var choice = await _dialogsService.ActionMenu(QuaveroRes.MediaChooserTitle, QuaveroRes.Cancel, null,
                                                          mediaChooserOptions);

            if (string.IsNullOrEmpty(choice) || choice == QuaveroRes.Cancel)
            {
                return null;
            }

            MediaFile mediaFile;
            if (choice == QuaveroRes.Camera)
            {
                mediaFile =  await _mediaPickerService.TakePhotoAsync(new CameraMediaStorageOptions());
            }
            else if (choice == QuaveroRes.Gallery)
            {
                // On Android, storage permission is requested before the gallery opens.
                if (Device.RuntimePlatform == Device.Android)
                {
                    await CrossPermissions.Current.RequireStoragePermission();
                }
                mediaFile = await _mediaPickerService.SelectPhotoAsync(new CameraMediaStorageOptions());
            }
            else
            {
                // Any other menu answer is shown back to the user and yields null.
                await _dialogsService.AlertAsync(choice + " not implemented");
                return null;
            }
            return mediaFile;
        }

        /// <summary>
        /// Same menu as TakePicture(), but both camera and gallery ask the picker to crop the
        /// image.
        /// </summary>
        public async Task<MediaFile> TakePicture(bool _cropImage)
        {
            var mediaChooserOptions = new string[] { QuaveroRes.Camera, QuaveroRes.Gallery };
            var choice = await _dialogsService.ActionMenu(QuaveroRes.MediaChooserTitle, QuaveroRes.Cancel, null,
                                                          mediaChooserOptions);

            if (string.IsNullOrEmpty(choice) || choice == QuaveroRes.Cancel)
            {
                return null;
            }

            MediaFile mediaFile;
            if (choice == QuaveroRes.Camera)
            {
                mediaFile = await _mediaPickerService.TakePhotoAsync(new CameraMediaStorageOptions { CropImage = true });
            }
            else if (choice == QuaveroRes.Gallery)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    await CrossPermissions.Current.RequireStoragePermission();
                }
                var options = new CameraMediaStorageOptions { CropImage = true };
                mediaFile = await _mediaPickerService.SelectPhotoAsync(options);
            }
            else
            {
                await _dialogsService.AlertAsync(choice + " not implemented");
                return null;
            }
            return mediaFile;
        }

        /// <summary>
        /// Returns false only for a null path; true means the delete call completed.
        /// </summary>
        public async Task<bool> DeleteMediaAsync(string mediaPath)
        {
            if (mediaPath != null)
            {
                await _mediaPickerService.DeleteMediaAsync(mediaPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a numbered picture. The count is raised first because it forms the blob names: with
        /// id "abc" and 2 pictures, the new blobs are "abc3" and "abc3T". On a failure before the
        /// Media item is inserted the count is lowered again, so the next try reuses the same number.
        /// </summary>
        public async Task<Media> UploadImageToProfile(UserProfile userProfile, MediaFile source, bool setAsProfilePicture)
        {
            var mediaInserted = false;
            try
            {
                userProfile.CountProfilePictures += 1;

                var media = new Media
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Type = setAsProfilePicture ? MediaType.ProfileHead : MediaType.Profile,
                    UserProfileId = userProfile.Id
                };

                var mediaBlobName = $"{userProfile.Id}{userProfile.CountProfilePictures}";
                var thumbnailBlobName = $"{userProfile.Id}{userProfile.CountProfilePictures}T";

                await UploadToAzureBlobStorage(source, media, mediaBlobName, thumbnailBlobName, true);

                await _mediaRepository.InsertAsync(media, false);
                mediaInserted = true;
                // Push the profile so the server holds the raised count that the blob names were
                // built from.
                await _userProfileRepository.UpdateAsync(userProfile, true);
                await ImageHelper.InvalidateCache(new[] { userProfile.Id });
                _cachedImageService.InvalidateMemoryCache();
                return media;
            }
            catch (Exception e)
            {
                if (!mediaInserted)
                {
                    userProfile.CountProfilePictures -= 1;
                }
                _insightService.ReportException(e);
                return null;
            }
        }

        /// <summary>
        /// Disposes the MediaFile when done, so the caller cannot use it after the upload. The full
        /// size is uploaded before the thumbnail, both from the same file, and both URLs are
        /// written into media.
        /// </summary>
        async Task UploadToAzureBlobStorage(MediaFile mediaFile, Media media, string mediaBlobName, string thumbnailBlobName, bool isUser)
        {
            using (mediaFile)
            {
                var azureStorage = new AzureStorageHelper(_mobileClient, _mediaPickerService);

                if (isUser)
                    media.Url = await azureStorage.UploadToAzureBlobStorage(mediaFile, AzureStorageHelper.ImageSizeType.FullSize, blobName: mediaBlobName);
                else
                    media.Url = await azureStorage.UploadToAzureBlobStorage(mediaFile, AzureStorageHelper.ImageSizeType.FullSize, blobName: mediaBlobName);

                media.ThumbnailUrl = await azureStorage.UploadToAzureBlobStorage(mediaFile, AzureStorageHelper.ImageSizeType.Thumbnail, blobName: thumbnailBlobName);
            }
        }

        /// <summary>
        /// The byte[] overload has nothing to dispose.
        /// </summary>
        async Task UploadToAzureBlobStorage(byte[] imageBytes, Media media, string mediaBlobName, string thumbnailBlobName, bool isUser)
        {
            var azureStorage = new AzureStorageHelper(_mobileClient, _mediaPickerService);

            if (isUser)
                media.Url = await azureStorage.UploadToAzureBlobStorage(imageBytes, AzureStorageHelper.ImageSizeType.FullSize, blobName: mediaBlobName);
            else
                media.Url = await azureStorage.UploadToAzureBlobStorage(imageBytes, AzureStorageHelper.ImageSizeType.FullSize, blobName: mediaBlobName);

            media.ThumbnailUrl = await azureStorage.UploadToAzureBlobStorage(imageBytes, AzureStorageHelper.ImageSizeType.Thumbnail, blobName: thumbnailBlobName);
        }
    }
}
