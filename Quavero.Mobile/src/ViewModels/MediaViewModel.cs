using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// One photo in the gallery. MediaGalleryViewModel sets ImageUrl and keeps it null while the
    /// photo is outside the loaded window.
    /// </summary>
    public class MediaViewModel : ViewModel
    {
        #region fields

        private readonly IMediaRepository _mediaRepository;
        private readonly IUserProfileRepository _userProfileRepository;

        private Media   _model;
        private ICommand _tapCommand;

        private bool   _isLoading;
        private string _imageUrl;
        private string _thumbnailUrl;
        #endregion

        #region ctor

        public MediaViewModel(Media media, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IUserProfileRepository userProfileRepository, IMediaRepository mediaRepository)
            : base(app, dialogsService, navigationService, insightsService)
        {
            if (media == null)
            {
                // A null media is reported, but the view model is still built with a null Model.
                Insights.ReportException(new System.ArgumentNullException(nameof(media)));
            }

            Model                 = media;
            _mediaRepository      = mediaRepository;
            _userProfileRepository = userProfileRepository;
        }
        #endregion

        #region props

        public Media Model
        {
            get { return _model; }
            set
            {
                if (Equals(_model, value))
                {
                    return;
                }

                _model = value;
                OnPropertyChanged();
            }
        }

        public ICommand TapCommand
        {
            get { return _tapCommand; }
            set
            {
                if (Equals(_tapCommand, value))
                {
                    return;
                }

                // The given command is wrapped so it always runs with this view model as its
                // parameter. The getter returns the wrapper, not the value that was assigned.
                _tapCommand = new RelayCommand(() =>
                {
                    value.Execute(this);
                }, null, null, nameof(TapCommand));
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value))
                {
                    return;
                }

                _imageUrl = value;
                OnPropertyChanged();
            }
        }

        public string ThumbnailUrl
        {
            get { return _thumbnailUrl; }
            set
            {
                if (string.Equals(_thumbnailUrl, value))
                {
                    return;
                }

                _thumbnailUrl = value;
                OnPropertyChanged();
            }
        }
        #endregion
    }
}
