using System;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Full-size photo screen. A picked media file gets an OK toolbar button to confirm it; a plain
    /// URL is only shown.
    /// </summary>
    public class PhotoDetailViewModel : ViewModel
    {
        INavigationService _navigationService;
        public PhotoDetailViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService) : base (app, dialogsService, navigationService, insightsService)
        {
            _navigationService = navigationService;
        }
        string _imageUrl;
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                // Ordinal compare skips the change notification when the same path is set again.
                if (String.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;
                _imageUrl = value;
                OnPropertyChanged("ImageUrl");
            }
        }
        public override void Init(object args)
        {
            base.Init(args);
            // Any argument that is neither a MediaFile nor a string leaves ImageUrl null.
            if (args is MediaFile)
            {
                var mediaFile = args as  MediaFile;
                ImageUrl = mediaFile.Path;
            }
            else
            {
                ImageUrl = args as string;
            }
            // Only a freshly picked file needs confirming, so the OK button is added just in that
            // case.
            if (args is MediaFile)
            {
                ToolbarItems.Clear();
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = QuaveroRes.OK,
                    Command = OK,
                });
            }
        }
        public virtual ICommand OK
        {
            get
			{
				// A new command is built on every read; confirming only pops this page.
				return new RelayCommandAsync(async() => 
				{
                    await Navigation.PopAsync();
				},
                this, null);
			}

        }


    }
}
