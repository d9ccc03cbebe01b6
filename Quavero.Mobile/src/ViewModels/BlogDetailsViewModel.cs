using System;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using System.Collections.ObjectModel;

using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
	public class BlogDetailsViewModel : DetailsViewModel<Blog>
	{
		public BlogDetailsViewModel(IBlogRepository blogRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IClubRequestRepository clubRequestRepository)
			: base(blogRepository, app, dialogsService, navigationService, insightsService)
		{
		}

		private string _mainPicture;
		public string MainPicture
		{
			get
			{
				return _mainPicture;
			}
			set
			{
				if (string.Equals(_mainPicture, value))
					return;

				_mainPicture = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Model is read only after base.Init has run with the navigation argument.
		/// </summary>
		public override void Init(Object args)
		{
			base.Init(args);

			if (Model != null)
			{
				MainPicture = Model.ImageUrl;
				// When CreatedAt has no value, Date keeps its previous value, which is
				// default(DateTime) on a fresh instance.
				if (Model.CreatedAt != null)
					Date = Model.CreatedAt.Value.DateTime;
			}
		}

		private DateTime _date;
		public DateTime Date
		{
			get
			{
				return _date;
			}
			set
			{
				if (Equals(_date, value))
					return;

				_date = value;
				OnPropertyChanged();
			}
		}

		public ICommand OpenFullImage
		{
			get
			{
				// A new command is built on every get. The gallery opens with this one image as
				// both its only item and the selected one.
				return new RelayCommandAsync(async () =>
				{
					var media = new Media() { Url = Model.ImageUrl };
					await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions { Medias = new ObservableCollection<Media> { media }, SelectedMedia = media });
				});
			}
		}
	}
}
