/*
 * Builds the club listing details page entirely in code as one black scrolling column: date
 * header, club link, main picture with title, music, opening times, tickets, address, rating,
 * description, gallery, table prices and a guest-list request. Each section binds to the view
 * model's Model properties and commands. The music, tickets, rating and description rows hide
 * themselves through resource converters when their value is empty or null. Colours, date formats
 * and converters are read from application resources by key.
 */
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Quavero.Res;
using FFImageLoading.Forms;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ExtendedLabel = Quavero.Mobile.Views.ExtendedLabel;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClubListingDetailsPage : QuaveroPage
	{
		/// <summary>
		/// Named elements from the markup are created only during construction, so code touching
		/// them must run after InitializeComponent.
		/// </summary>
		public ClubListingDetailsPage ()
		{
			// This loads the markup layout and assigns the named elements.
			InitializeComponent ();
		}

		/// <summary>
		/// Throws if the key is missing from the application resources or holds a value of another
		/// type, so every resource key used on this page must exist.
		/// </summary>
		private static T FromResources<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}

		/// <summary>
		/// Every icon is a fixed 20 by 20 square centred horizontally, and only its vertical
		/// placement varies: Start keeps it level with the first line of text beside it, and Center
		/// suits the single-line tickets row.
		/// </summary>
		private static Image CreateIcon(string source, LayoutOptions verticalOptions)
		{
			return new Image
			{
				Aspect = Aspect.Fill,
				HeightRequest = 20,
				WidthRequest = 20,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = verticalOptions,
				Source = source
			};
		}

		/// <summary>
		/// Builds the whole page in code. All binding paths resolve against the page's
		/// BindingContext.
		/// </summary>
		private void InitializeComponent()
		{
			SetBinding(TitleProperty, new Binding("Model.Date", stringFormat: FromResources<string>("dateFormatTitle")));
			BackgroundColor = Color.Black;

			// Date header
			var dateLabel = new Label
			{
				FontSize = 12,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.White
			};
			dateLabel.SetBinding(Label.TextProperty, new Binding("Model.Date", stringFormat: "{0:dddd d MMMM}"));
			var dateLayout = new StackLayout
			{
				Padding = new Thickness(0, 5, 0, 10),
				VerticalOptions = LayoutOptions.Center,
				Children = { dateLabel }
			};

			// Club name linking to the club
			var clubNameLabel = new CustomLabel
			{
				MaxLines = 3,
				FontSize = 22,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = FromResources<Color>("DesignTextColor"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			clubNameLabel.SetBinding(Label.TextProperty, "Model.Location.Name");
			var clubArrowLabel = new Label
			{
				FontSize = 22,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = ">>",
				TextColor = FromResources<Color>("LinkColor"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				MinimumWidthRequest = 55
			};
			var clubButton = new ContentButton
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Content = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children = { clubNameLabel, clubArrowLabel }
				}
			};
			clubButton.SetBinding(ContentButton.CommandProperty, "ShowClub");
			var clubBorder = new Border
			{
				BackgroundColor = Color.Black,
				VerticalOptions = LayoutOptions.Center,
				Content = clubButton
			};
			clubBorder.SetValue(Border.StrokeProperty, Color.FromRgb(135, 96, 63));
			clubBorder.SetValue(Border.StrokeThicknessProperty, new Thickness(0, 1));

			// Main picture with title
			var mainImage = new CachedImage
			{
				Aspect = Aspect.AspectFill,
				DownsampleToViewSize = true,
				DownsampleHeight = 200,
				HeightRequest = 200,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsOpaque = false,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			RelativeLayout.SetWidthConstraint(mainImage, Constraint.RelativeToParent(parent => parent.Width * 1));
			mainImage.SetBinding(CachedImage.SourceProperty, "MainPicture");
			var titleLabel = new ExtendedLabel
			{
				FontSize = 20,
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = FromResources<Color>("InverseTextColor"),
				TranslationY = -5,
				VerticalOptions = LayoutOptions.End,
				VerticalTextAlignment = TextAlignment.Center
			};
			titleLabel.SetValue(ExtendedLabel.DropShadowColorProperty, Color.Black);
			titleLabel.SetValue(ExtendedLabel.IsDropShadowProperty, true);
			titleLabel.SetBinding(Label.TextProperty, "Model.Title");
			var imageBorder = new Border
			{
				BackgroundColor = Color.Transparent,
				Content = new Grid { Children = { mainImage, titleLabel } }
			};
			imageBorder.SetValue(Border.StrokeProperty, Color.FromRgb(167, 129, 88));
			imageBorder.SetValue(Border.StrokeThicknessProperty, new Thickness(0.7));
			var imageButton = new ContentButton
			{
				HeightRequest = 170,
				Content = imageBorder
			};
			imageButton.SetBinding(ContentButton.CommandProperty, "OpenClubImage");
			var imageLayout = new StackLayout
			{
				Padding = new Thickness(10, 10),
				Children = { imageButton }
			};

			// Music
			var musicIcon = CreateIcon("Music.png", LayoutOptions.Start);
			musicIcon.SetBinding(IsVisibleProperty, new Binding("Model.Music", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));
			var musicLabel = new CustomLabel
			{
				FontSize = 12,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 6,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			musicLabel.SetBinding(Label.TextProperty, "Model.Music");
			var musicTextLayout = new StackLayout
			{
				Padding = new Thickness(5, 0, 0, 0),
				Children =
				{
					new ContentView
					{
						BackgroundColor = Color.Black,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						Content = musicLabel
					}
				}
			};
			musicTextLayout.SetBinding(IsVisibleProperty, new Binding("Model.Music", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));
			var musicLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children = { musicIcon, musicTextLayout }
			};
			musicLayout.SetBinding(IsVisibleProperty, new Binding("Model.Music", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));

			// Opening times
			var startLabel = new Label
			{
				FontSize = 12,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			startLabel.SetBinding(Label.TextProperty, new Binding("Model.Date", stringFormat: FromResources<string>("dateFormatOpenClose")));
			var separatorLabel = new Label
			{
				FontSize = 12,
				Text = " - "
			};
			var endLabel = new Label
			{
				FontSize = 12,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			endLabel.SetBinding(Label.TextProperty, new Binding("Model.EndTime", stringFormat: FromResources<string>("dateFormatOpenClose")));
			var timeLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					CreateIcon("Time.png", LayoutOptions.Start),
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Padding = new Thickness(5, 0, 0, 0),
						VerticalOptions = LayoutOptions.Center,
						Children = { startLabel, separatorLabel, endLabel }
					}
				}
			};

			// Tickets
			var ticketsLabel = new ExtendedLabel
			{
				FontSize = 12,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = QuaveroRes.GetTickets,
				TextColor = FromResources<Color>("LinkColor")
			};
			ticketsLabel.SetValue(ExtendedLabel.IsUnderlineProperty, true);
			var ticketsButton = new ContentButton
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Content = ticketsLabel
			};
			ticketsButton.SetBinding(ContentButton.CommandProperty, "OpenGetTicketsUrl");
			var ticketsLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					CreateIcon("ticket.png", LayoutOptions.Center),
					new StackLayout
					{
						Padding = new Thickness(5, 0, 0, 0),
						Children = { ticketsButton }
					}
				}
			};
			ticketsLayout.SetBinding(IsVisibleProperty, new Binding("Model.TicketUrl", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));

			// Address
			var addressLabel = new ExtendedLabel
			{
				FontSize = 12,
				TextColor = FromResources<Color>("LinkColor")
			};
			addressLabel.SetValue(ExtendedLabel.IsUnderlineProperty, true);
			addressLabel.SetBinding(Label.TextProperty, new Binding("Model.Location.Address", converter: FromResources<IValueConverter>("addressForLabelConverter")));
			var addressButton = new ContentButton
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = addressLabel
			};
			addressButton.SetBinding(ContentButton.CommandProperty, "ShowAddressOnMap");
			var addressLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					CreateIcon("Location.png", LayoutOptions.Start),
					new StackLayout
					{
						Padding = new Thickness(5, 0, 0, 0),
						VerticalOptions = LayoutOptions.Center,
						Children = { addressButton }
					}
				}
			};

			// Rating
			var starLabel = new Label
			{
				FontFamily = FontAwesome.FontName,
				FontSize = 20,
				Text = FromResources<string>("StarIcon"),
				TextColor = FromResources<Color>("InverseTextColor"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			var ratingLabel = new Label
			{
				FontSize = 12,
				HorizontalOptions = LayoutOptions.Start,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			ratingLabel.SetBinding(Label.TextProperty, new Binding("Model.Location.Rating", stringFormat: QuaveroRes.Rating));
			var reviewsLabel = new Label
			{
				FontSize = 12,
				HorizontalOptions = LayoutOptions.Start,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			reviewsLabel.SetBinding(Label.TextProperty, new Binding("Model.Location.Reviews", stringFormat: " out of {0} reviews"));
			var ratingLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					starLabel,
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Spacing = 0,
						Padding = new Thickness(5, 0, 0, 0),
						Children = { ratingLabel, reviewsLabel }
					}
				}
			};
			ratingLayout.SetBinding(IsVisibleProperty, new Binding("Model.Location.Rating", converter: FromResources<IValueConverter>("nullToVisibiltyConverter")));

			// Description
			var descriptionIcon = CreateIcon("Description.png", LayoutOptions.Start);
			descriptionIcon.SetBinding(IsVisibleProperty, new Binding("Model.Description", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));
			var descriptionLabel = new CustomLabel
			{
				FontSize = 12,
				MaxLines = 3,
				TextColor = FromResources<Color>("DesignTextColor")
			};
			descriptionLabel.SetBinding(Label.TextProperty, "Model.Description");
			var descriptionButton = new ContentButton
			{
				BackgroundColor = Color.Black,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Content = descriptionLabel
			};
			descriptionButton.SetBinding(ContentButton.CommandProperty, "ShowMore");
			var descriptionLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					descriptionIcon,
					new StackLayout
					{
						Padding = new Thickness(5, 0, 0, 0),
						Children = { descriptionButton }
					}
				}
			};
			descriptionLayout.SetBinding(IsVisibleProperty, new Binding("Model.Description", converter: FromResources<IValueConverter>("notIsNullOrEmptyToVisibilityConverter")));

			// Gallery
			var gallery = new ImageGallery
			{
				BackgroundColor = Color.Black,
				HeightRequest = 200,
				ItemBorderColor = FromResources<Color>("DesignTextColor"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			gallery.SetBinding(IsVisibleProperty, "HasMedia");
			gallery.SetValue(ImageGallery.ItemBorderSizeProperty, 10d);
			gallery.SetValue(ImageGallery.ItemHeightProperty, 200d);
			gallery.SetValue(ImageGallery.ItemSpacingProperty, 10d);
			gallery.SetBinding(ImageGallery.ItemTappedCommandProperty, "OpenGallery");
			gallery.SetValue(ImageGallery.ItemWidthProperty, 200d);
			gallery.SetBinding(ImageGallery.ItemsSourceProperty, "Model.Location.Medias");
			var noPicturesView = new ContentView
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Content = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					Text = QuaveroRes.NoPictures,
					VerticalOptions = LayoutOptions.Center
				}
			};
			noPicturesView.SetBinding(IsVisibleProperty, new Binding("HasMedia", converter: FromResources<IValueConverter>("invBoolConverter")));
			var busyIndicator = new ActivityIndicator
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
			busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
			var galleryLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Children =
				{
					CreateIcon("Image.png", LayoutOptions.Start),
					new Grid
					{
						Padding = new Thickness(5, 0, 0, 0),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = { gallery, noPicturesView, busyIndicator }
					}
				}
			};

			// Table prices
			var tablePricesView = new TablePricesView
			{
				Margin = new Thickness(10, 5)
			};
			tablePricesView.SetBinding(TablePricesView.SelectTablePriceCommandProperty, "SelectTableCommand");
			tablePricesView.SetBinding(TablePricesView.TablePricesProperty, new Binding("TablePrices", BindingMode.TwoWay));

			// Guest list request
			var guestListButton = new BorderedButton
			{
				Margin = new Thickness(10, 5),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			guestListButton.SetBinding(ContentButton.CommandProperty, "SetBookingType");
			guestListButton.SetValue(ContentButton.CommandParameterProperty, "GuestList");
			guestListButton.SetValue(BorderedButton.TextProperty, QuaveroRes.RequestGuestList);

			var helpButton = new HelpButton
			{
				Margin = new Thickness(10, 0, 10, 0),
				HorizontalOptions = LayoutOptions.Center
			};
			helpButton.SetBinding(HelpButton.CommandProperty, "GuestListOrTableHelpCommand");
			helpButton.SetValue(HelpButton.DisplayTextProperty, QuaveroRes.GuestListorTable);

			var mainLayout = new StackLayout
			{
				Children =
				{
					dateLayout,
					clubBorder,
					imageLayout,
					musicLayout,
					timeLayout,
					ticketsLayout,
					addressLayout,
					ratingLayout,
					descriptionLayout,
					galleryLayout,
					tablePricesView,
					guestListButton,
					helpButton
				}
			};

			var scrollView = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				Content = mainLayout
			};
			Grid.SetRow(scrollView, 0);

			Content = scrollView;
		}
	}
}
