/*
 * Builds the whole application resource dictionary in code (colors, icon glyph strings, sizes,
 * implicit and keyed styles, string formats and value converters) and drives the app lifecycle
 * around a shared static REST service. The constructor fills resources before any page exists.
 * OnStart initializes the REST service, pings it, logs an analytics event, uploads queued media
 * and chat messages when online, and registers for push. OnSleep re-initializes the service and
 * pushes queued chat messages, and OnResume re-hooks the connectivity handler. Each lifecycle
 * method resolves its repositories from a short-lived Autofac lifetime scope.
 */
using System;

using Xamarin.Forms;

using Quavero.Mobile.ViewModels;
using Quavero.Enum;
using Quavero.Mobile.Rest;
using Quavero.Mobile.Views;
using Quavero.Mobile.Services;
using Quavero.Mobile.Converters;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using System.Threading.Tasks;
using Autofac;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using System.Diagnostics;

namespace Quavero.Mobile
{
	public partial class App : Application, IApp, System.ComponentModel.INotifyPropertyChanged
    {
        #region private variables
        /// <summary>
        /// Static, so every App instance shares one service; InitializeRESTService is expected to
        /// set it before WakeService reads it.
        /// </summary>
        protected static QuaveroRestService _restService;

        /// <summary>
        /// Bold fonts are the same for every trigger set; only the regular Android name varies per
        /// call to AddFontTriggers.
        /// </summary>
        private const string BoldAndroidFont = "SanFranciscoDisplay-Bold.ttf#SanFranciscoDisplay-Bold";
        private const string BoldIOSFont = "SanFranciscoDisplay-Bold";
        private const string RegularAndroidFont = "SanFranciscoDisplay-Regular.ttf#SanFranciscoDisplay-Regular";
        private const string RegularIOSFont = "SanFranciscoDisplay-Regular";

        /// <summary>
        /// Holds the same dictionary instance that is assigned to Resources.
        /// </summary>
        private ResourceDictionary ThemeDictionary;
        #endregion

        #region public propeties

        /// <summary>
        /// Assigning here replaces the service for all later WakeService calls.
        /// </summary>
        public static QuaveroRestService RestService
        {
            get { return _restService; }
            set { _restService = value; }
        }

        #endregion

        public App ()
		{
            // Calls the private builder below rather than XAML-generated code, so resources exist
            // before OnStart runs.
            InitializeComponent();
        }

        private Task WakeService()
        {
            // Only the completion of GetDateOffset matters here; its result is not read.
            return _restService.GetDateOffset();
        }

        #region resources
        /// <summary>
        /// Resources is assigned before filling, so every later Add is visible to elements created
        /// afterwards. Add throws on a duplicate key; implicit styles are keyed by target type, so
        /// each type may get only one.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            ThemeDictionary = resources;
            Resources = resources;

            var themeColor = Color.Black;
            var accentColor = Color.FromHex("#CE8C04");
            var brandColor = Color.FromHex("#DD9603");
            var brandColorDarker = Color.FromHex("#B07802");
            var selectorColor = Color.FromHex("#88AAFF");
            var labelButtonColor = Color.FromHex("#FFFFFF");
            var textColor = Color.FromHex("#AAAAAA");
            var frameColor = Color.FromHex("#34282C");
            double baseFontSize = 16d;
            double baseButtonHeight = 44d;

            // Colors
            resources.Add("ThemeColor", themeColor);
            resources.Add("AccentColor", accentColor);
            resources.Add("InverseTextColor", Color.White);
            resources.Add("DesignTextColor", Color.FromHex("#CE8C04"));
            resources.Add("DisabledBackgroundColor", Color.FromHex("#999999"));
            resources.Add("BrandColor", brandColor);
            resources.Add("BrandColorLight", Color.FromHex("#EAC067"));
            resources.Add("BrandColorDarker", brandColorDarker);
            resources.Add("SelectorColor", selectorColor);
            resources.Add("SeparatorColor", Color.FromHex("#424242"));
            resources.Add("BrandPurpleColor", Color.FromHex("#49134B"));
            resources.Add("BrandGreenColor", Color.FromHex("#22C064"));
            resources.Add("ComplementColor", Color.FromHex("#384F63"));
            resources.Add("TranslucidWhite", Color.FromHex("#22FFFFFF"));
            resources.Add("OkColor", Color.FromHex("#22C064"));
            resources.Add("ErrorColor", Color.Red);
            resources.Add("WarningColor", Color.FromHex("#FFC107"));
            resources.Add("SaveButtonColor", Color.FromHex("#22C064"));
            resources.Add("DeleteButtonColor", Color.FromHex("#D50000"));
            resources.Add("LabelButtonColor", labelButtonColor);
            resources.Add("ExtendedLabelColor", Color.FromHex("#1C1C1C"));
            resources.Add("PlaceholderColorEntry", Color.FromHex("#77FFFFFF"));
            resources.Add("MainMenuBackgroundColor", Color.FromHex("#283441"));
            resources.Add("MainMenuSeparatorColor", Color.FromHex("#253642"));
            resources.Add("ListViewSeparatorColor", Color.FromHex("#77CCCCCC"));
            resources.Add("ImageGalleryPlaceholderColor", Color.FromHex("#DDDDDD"));
            resources.Add("BlogHeaderBackground", Color.FromHex("#B67000"));
            resources.Add("LinkColor", Color.FromHex("#D6EEFF"));
            resources.Add("TabButtonColor", Color.FromHex("#B19549"));
            resources.Add("PositiveBalanceColor", Color.FromHex("#FFFFFF"));
            resources.Add("NegativeBalanceColor", Color.FromHex("#FF0000"));
            resources.Add("RequestedLabelColor", Color.FromHex("#077F15"));

            // Icon glyphs
            resources.Add("CalendarIcon", "\uF073");
            resources.Add("DescriptionIcon", "\uF0F6");
            resources.Add("ImageIcon", "\uF03E");
            resources.Add("FemaleIcon", "\uF182");
            resources.Add("MaleIcon", "\uF183");
            resources.Add("PhoneIcon", "\uF098");
            resources.Add("EnvelopeIcon", "\uF0E0");
            resources.Add("UserIcon", "\uF007");
            resources.Add("GenderIcon", "\uF228");
            resources.Add("TicketIcon", "\uF145");
            resources.Add("GlassIcon", "\uF000");
            resources.Add("ClockIcon", "\uF017");
            resources.Add("MusicIcon", "\uF001");
            resources.Add("StarIcon", "\uF005");
            resources.Add("ChatIcon", "\uF1D7");
            resources.Add("GroupIcon", "\uF0C0");
            resources.Add("CalendarOIcon", "\uF0C0");
            resources.Add("MapMarkerIcon", "\uF041");
            resources.Add("UniversityIcon", "\uF19C");
            resources.Add("UsersIcon", "\uF0C0");
            resources.Add("GlobeIcon", "\uF0AC");
            resources.Add("CrossIcon", "\uF00D");
            resources.Add("DollarSignIcon", "\uF155");
            resources.Add("TableBookingIcon", "\uF145");
            resources.Add("GuestListIcon", "\uF03A");
            resources.Add("BookIcon", "\uF02D");

            // Sizes
            resources.Add("BaseTextColor", Color.FromHex("#F6F6F6"));
            resources.Add("BaseFontSize", baseFontSize);
            resources.Add("BaseButtonHeight", baseButtonHeight);
            resources.Add("TitleIndicator", 12d);
            resources.Add("MainMenuLabelFontsize", 18d);
            resources.Add("MainMenuIconFontsize", 20d);
            resources.Add("MainMenuHeaderFontsize", 18d);
            resources.Add("MainMenuLabelTranslationX", 10d);
            resources.Add("MainMenuChevronRightFontsize", 24d);
            resources.Add("AvatarBorderColor", "#FFCE8C04");
            resources.Add("ImageGaleryBorderColor", "#FFCE8C04");
            resources.Add("AvatarBorderSize_Android", 25d);
            resources.Add("AvatarBorderSize_iOS", 60d);

            // Implicit styles
            resources.Add(CreateStyle(typeof(Frame),
                CreateSetter(Frame.OutlineColorProperty, brandColor)));
            resources.Add(CreateStyle(typeof(CustomEntry),
                CreateSetter(Entry.TextColorProperty, brandColorDarker)));
            resources.Add(CreateStyle(typeof(Entry),
                CreateSetter(Entry.TextColorProperty, brandColorDarker)));
            resources.Add(CreateStyle(typeof(ActivityIndicator),
                CreateSetter(ActivityIndicator.ColorProperty, accentColor)));
            resources.Add(CreateStyle(typeof(ContentPage),
                CreateSetter(VisualElement.BackgroundColorProperty, themeColor)));
            resources.Add(CreateStyle(typeof(ContentView),
                CreateSetter(VisualElement.BackgroundColorProperty, themeColor)));
            resources.Add(CreateStyle(typeof(ScrollView),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent)));

            var labelStyle = CreateStyle(typeof(Label),
                CreateSetter(Label.FontSizeProperty, baseFontSize),
                CreateSetter(Label.TextColorProperty, brandColorDarker));
            AddFontTriggers(labelStyle, typeof(Label), RegularAndroidFont);
            resources.Add(labelStyle);

            var currencyLabelStyle = CreateStyle(typeof(CurrencyLabel),
                CreateSetter(Label.FontSizeProperty, baseFontSize),
                CreateSetter(Label.TextColorProperty, brandColorDarker));
            AddFontTriggers(currencyLabelStyle, typeof(Label), RegularAndroidFont);
            resources.Add(currencyLabelStyle);

            var extendedLabelStyle = CreateStyle(typeof(ExtendedLabel));
            AddFontTriggers(extendedLabelStyle, typeof(ExtendedLabel), RegularAndroidFont);
            resources.Add(extendedLabelStyle);

            var customLabelStyle = CreateStyle(typeof(CustomLabel));
            AddFontTriggers(customLabelStyle, typeof(CustomLabel), "SanFranciscoDisplay-Regular#SanFranciscoDisplay-Regular");
            resources.Add(customLabelStyle);

            var htmlLabelStyle = CreateStyle(typeof(HtmlLabel));
            AddFontTriggers(htmlLabelStyle, typeof(HtmlLabel), "SanFranciscoDisplay-Regular#SanFranciscoDisplay-Regular");
            resources.Add(htmlLabelStyle);

            resources.Add(CreateStyle(typeof(SearchBar),
                CreateSetter(SearchBar.FontSizeProperty, baseFontSize),
                CreateSetter(SearchBar.TextColorProperty, selectorColor)));

            resources.Add(CreateStyle(typeof(QuaveroListView),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent),
                CreateSetter(ListView.SeparatorColorProperty, brandColorDarker),
                CreateSetter(ListView.SeparatorVisibilityProperty, SeparatorVisibility.Default)));

            resources.Add(CreateStyle(typeof(TableView),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent),
                CreateSetter(UXDivers.Artina.Shared.TableViewProperties.HeaderFooterTextColorProperty, accentColor)));

            resources.Add(CreateStyle(typeof(ProgressBar),
                CreateSetter(UXDivers.Artina.Shared.ProgressBarProperties.TintColorProperty, accentColor)));

            resources.Add(CreateStyle(typeof(Slider),
                CreateSetter(UXDivers.Artina.Shared.SliderProperties.TintColorProperty, accentColor)));

            resources.Add(CreateStyle(typeof(TextCell),
                CreateSetter(TextCell.TextColorProperty, accentColor)));

            resources.Add(CreateStyle(typeof(Button),
                CreateSetter(Button.FontSizeProperty, baseFontSize),
                CreateSetter(Button.BorderRadiusProperty, 18),
                CreateSetter(VisualElement.HeightRequestProperty, baseButtonHeight),
                CreateSetter(Button.TextColorProperty, Color.Black),
                CreateSetter(Button.FontFamilyProperty, PlatformFont("SanFranciscoDisplay-Regular#SanFranciscoDisplay-Regular.ttf", RegularIOSFont)),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#D6D6D6"))));

            // Keyed styles
            var nonUserLabelStyle = CreateStyle(typeof(Label),
                CreateSetter(Label.FontFamilyProperty, UXDivers.Artina.Shared.FontAwesome.FontName),
                CreateSetter(Label.FontSizeProperty, baseFontSize),
                CreateSetter(Label.TextColorProperty, labelButtonColor));
            AddIconFontTriggers(nonUserLabelStyle);
            resources.Add("NonUserLabelStyle", nonUserLabelStyle);

            var fontIconStyle = CreateStyle(typeof(Label));
            AddIconFontTriggers(fontIconStyle);
            resources.Add("FontIcon", fontIconStyle);

            resources.Add("RoundedButtonStyle", CreateStyle(typeof(Button),
                CreateSetter(Button.FontSizeProperty, baseFontSize),
                CreateSetter(Button.BorderRadiusProperty, 22),
                CreateSetter(VisualElement.HeightRequestProperty, baseButtonHeight)));

            resources.Add("StatusLabelStyle", CreateStyle(typeof(Label),
                CreateSetter(Label.TextProperty, " AVAILABLE "),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Start),
                CreateSetter(Label.FontSizeProperty, 14d)));

            var iconCloseLabelStyle = CreateStyle(typeof(Label),
                CreateSetter(Label.FontSizeProperty, 20d),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                CreateSetter(Label.TextProperty, "\uF00D"),
                CreateSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(Label.TextColorProperty, Color.White),
                CreateSetter(VisualElement.HeightRequestProperty, 30d),
                CreateSetter(VisualElement.WidthRequestProperty, 30d));
            iconCloseLabelStyle.BasedOn = fontIconStyle;
            resources.Add("IconCloseLabelStyle", iconCloseLabelStyle);

            resources.Add("DetailIcon", CreateStyle(typeof(Image),
                CreateSetter(Image.AspectProperty, Aspect.Fill),
                CreateSetter(VisualElement.HeightRequestProperty, 20d),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Start),
                CreateSetter(VisualElement.WidthRequestProperty, 20d)));

            resources.Add("SocialHeaderStyle", CreateStyle(typeof(Label),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand),
                CreateSetter(Label.FontSizeProperty, 14d),
                CreateSetter(VisualElement.HeightRequestProperty, 46d),
                CreateSetter(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(Label.FontAttributesProperty, FontAttributes.Bold),
                CreateSetter(Label.TextColorProperty, Color.FromHex("#FF1C1C1C"))));

            resources.Add("QuaveroLoginButtonStyle", CreateStyle(typeof(ExtendedLabel),
                CreateSetter(ExtendedLabel.IsDropShadowProperty, false),
                CreateSetter(Label.FontSizeProperty, 14d),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(Label.LineBreakModeProperty, LineBreakMode.WordWrap),
                CreateSetter(Label.TextColorProperty, Color.White),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateSetter(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(ExtendedLabel.IsUnderlineProperty, false)));

            var googleLoginButtonStyle = CreateStyle(typeof(Button),
                CreateSetter(Button.FontSizeProperty, 14d),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(Button.BorderRadiusProperty, 2),
                CreateSetter(Button.TextColorProperty, Color.White),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateSetter(VisualElement.WidthRequestProperty, 230d));
            googleLoginButtonStyle.Triggers.Add(CreateEnabledTrigger(true, Color.FromHex("#EF4444")));
            googleLoginButtonStyle.Triggers.Add(CreateEnabledTrigger(false, Color.FromHex("#FF8080")));
            resources.Add("GoogleLoginButtonStyle", googleLoginButtonStyle);

            resources.Add("ApplicationButtonStyle", CreateStyle(typeof(Button),
                CreateSetter(Button.FontSizeProperty, 14d),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(Button.BorderRadiusProperty, 2),
                CreateSetter(Button.TextColorProperty, Color.White),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#FFAAAAAA")),
                CreateSetter(VisualElement.WidthRequestProperty, 230d),
                CreateSetter(VisualElement.HeightRequestProperty, 70d)));

            resources.Add("SocialHeaderStyleBorderBottomStyle", CreateStyle(typeof(Label),
                CreateSetter(VisualElement.HeightRequestProperty, 1d),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#FFAAAAAA"))));

            resources.Add("Spacer", CreateStyle(typeof(BoxView),
                CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent)));

            resources.Add(CreateSizedStyle(typeof(AvatarImage), 50d));
            resources.Add("Avatar", CreateSizedStyle(typeof(AvatarImage), 50d));
            resources.Add("AvatarMedium", CreateSizedStyle(typeof(AvatarImage), 80d));
            resources.Add("AvatarXSmall", CreateSizedStyle(typeof(AvatarImage), 36d));
            resources.Add("AvatarSmall", CreateSizedStyle(typeof(AvatarImage), 44d));

            var smallImageStyle = CreateSizedStyle(typeof(Image), 44d);
            smallImageStyle.Setters.Add(CreateSetter(Image.AspectProperty, Aspect.AspectFit));
            resources.Add("SmallImage", smallImageStyle);

            resources.Add("TextColor", textColor);
            resources.Add("FrameColor", frameColor);

            resources.Add("FrameStyle", CreateStyle(typeof(Frame),
                CreateSetter(VisualElement.BackgroundColorProperty, frameColor),
                CreateSetter(Frame.HasShadowProperty, true),
                CreateSetter(Layout.PaddingProperty, new Thickness(8d))));

            resources.Add("FontStyle", CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, textColor)));

            resources.Add("NoClubsLabel", CreateStyle(typeof(Label),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Label)))));

            // Formats
            resources.Add("dateFormatTitle", "{0:ddd d MMM}");
            resources.Add("dateFormatOpenClose", "{0:h:mm tt}");

            // Converters
            resources.Add("transactionStatusOpacityConverter", new TransactionStatusOpacityConverter());
            resources.Add("accountTotalColorConverter", new AccountTotalColorConverter());
            resources.Add("invBoolConverter", new InverseBooleanConverter());
            resources.Add("simpleDateConverter", new SimpleDateConverter());
            resources.Add("friendlyPastDateConverter", new FriendlyPastDateConverter());
            resources.Add("fbIdToPicUrl", new FBIdToPictureUrlConverter());
            resources.Add("notIsNullOrEmptyToVisibilityConverter", new NotIsNullOrEmptyConverter());
            resources.Add("nullToVisibiltyConverter", new NullToVisibiltyConverter());
            resources.Add("offerPriceVisibilty", new OfferPriceVisibilty());
            resources.Add("inverseNullToVisibiltyConverter", new InverseNullToVisibiltyConverter());
            resources.Add("boolToColorConverter", new BoolToColorConverter());
            resources.Add("boolToTextColorConverter", new BoolToTextColorConverter());
            resources.Add("privateGroupToVisibilityConverter", new PrivateGroupToVisibilityConverter());
            resources.Add("inversePrivateGroupToVisibilityConverter", new InversePrivateGroupToVisibilityConverter());
            resources.Add("invBoolToColorConverter", new InverseBoolToColorConverter());
            resources.Add("invBoolToTextColorConverter", new InverseBoolToTextColorConverter());
            resources.Add("rsvpToColorConverter", new RSVPToColorConverter());
            resources.Add("rsvpToTextColorConverter", new RSVPToTextColorConverter());
            resources.Add("userTypeConverter", new UserTypeConverter());
            resources.Add("bookingTypeConverter", new BookingTypeConverter());
            resources.Add("friendlyPromoterNameConverter", new FriendlyPromoterNameConverter());
            resources.Add("stringToNullableDecimalConverter", new StringToNullableDecimalConverter());
            resources.Add("dataTimeConverter", new DataTimeConverter());
            resources.Add("groupToGenderCountConverter", new GroupToGenderCountConverter());
            resources.Add("dayOfWeekToShortConverter", new DayOfWeekToShortConverter());
            resources.Add("addressForLabelConverter", new AddressForLabelConverter());
            resources.Add("profileEmptyImageConverter", new ProfileEmptyImageConverter());
            resources.Add("profileImageConverter", new ProfileImageConverter());
            resources.Add("isSwitchDrawerMenuItemConverter", new IsSwitchDrawerMenuItemConverter());
            resources.Add("isNotSwitchDrawerMenuItemConverter", new IsNotSwitchDrawerMenuItemConverter());
            resources.Add("resourceManager", new ResourceStringConverter());
            resources.Add("countToVisibilityConverter", new CountToVisibilityConverter());
            resources.Add("inverseCountToVisibilityConverter", new InverseCountToVisibilityConverter());
            resources.Add("gallery2dHeightConverter", new Gallery2dHeightConverter());
            resources.Add("stringToUppercaseConverter", new StringToUppercaseConverter());
            resources.Add("groupAdminNameConverter", new GroupAdminNameConverter());
            resources.Add("currentCityConverter", new CurrentCityConverter());
            resources.Add("groupDetailImageConverter", new GroupDetailImageConverter());
            resources.Add("ageToDateTimeConverter", new AgeToDateTimeConverter());
            resources.Add("countryCurrencyConverter", new CountryCurrencyConverter());

            resources.Add("SearchBarBaseStyle", CreateStyle(typeof(SearchBar),
                CreateSetter(SearchBar.TextColorProperty, new OnPlatform<Color> { Android = Color.White, iOS = Color.Black }),
                CreateSetter(VisualElement.BackgroundColorProperty, new OnPlatform<Color> { Android = Color.Default, iOS = themeColor }),
                CreateSetter(SearchBar.CancelButtonColorProperty, Color.White)));
        }

        private static Setter CreateSetter(BindableProperty property, object value)
        {
            // The value is stored as given; an OnPlatform value passed here is resolved per
            // platform when the style applies.
            return new Setter { Property = property, Value = value };
        }

        private static Style CreateStyle(Type targetType, params Setter[] setters)
        {
            // A style may start with no setters; the label styles then get only triggers, added
            // after this returns.
            var style = new Style(targetType);
            foreach (var setter in setters)
                style.Setters.Add(setter);
            return style;
        }

        /// <summary>
        /// Square size: width and height both set to size, e.g. 50 gives 50x50.
        /// </summary>
        private static Style CreateSizedStyle(Type targetType, double size)
        {
            return CreateStyle(targetType,
                CreateSetter(VisualElement.WidthRequestProperty, size),
                CreateSetter(VisualElement.HeightRequestProperty, size));
        }

        /// <summary>
        /// Returned OnPlatform is resolved at runtime per platform; other platforms get null.
        /// </summary>
        private static OnPlatform<string> PlatformFont(string androidFont, string iOSFont)
        {
            return new OnPlatform<string> { Android = androidFont, iOS = iOSFont };
        }

        /// <summary>
        /// The trigger matches only the exact FontAttributes value, so Bold|Italic matches neither
        /// trigger and keeps the default font.
        /// </summary>
        private static Trigger CreateFontTrigger(Type targetType, FontAttributes attributes, object fontFamily)
        {
            // The trigger's target type comes from the caller, while the watched and set
            // properties are always Label's.
            var trigger = new Trigger(targetType) { Property = Label.FontAttributesProperty, Value = attributes };
            trigger.Setters.Add(CreateSetter(Label.FontFamilyProperty, fontFamily));
            return trigger;
        }

        /// <summary>
        /// Android needs "file.ttf#Face" names, iOS the face name only; regularAndroidFont lets
        /// callers vary the Android regular font.
        /// </summary>
        private static void AddFontTriggers(Style style, Type targetType, string regularAndroidFont)
        {
            // Bold and None are exclusive values, so at most one of these two triggers is active
            // at a time.
            style.Triggers.Add(CreateFontTrigger(targetType, FontAttributes.Bold, PlatformFont(BoldAndroidFont, BoldIOSFont)));
            style.Triggers.Add(CreateFontTrigger(targetType, FontAttributes.None, PlatformFont(regularAndroidFont, RegularIOSFont)));
        }

        /// <summary>
        /// Bold, Italic and None all force the icon font, so attribute changes never swap glyphs
        /// for a text font.
        /// </summary>
        private static void AddIconFontTriggers(Style style)
        {
            // All three triggers set the same FontAwesome font, differing only in the attribute
            // value they match.
            foreach (var attributes in new[] { FontAttributes.Bold, FontAttributes.Italic, FontAttributes.None })
                style.Triggers.Add(CreateFontTrigger(typeof(Label), attributes, UXDivers.Artina.Shared.FontAwesome.FontName));
        }

        /// <summary>
        /// Background follows IsEnabled; used in pairs (true/false) so both states are covered.
        /// </summary>
        private static Trigger CreateEnabledTrigger(bool isEnabled, Color backgroundColor)
        {
            var trigger = new Trigger(typeof(Button)) { Property = VisualElement.IsEnabledProperty, Value = isEnabled };
            trigger.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, backgroundColor));
            return trigger;
        }
        #endregion

        #region lifecyle
        /// <summary>
        /// async void: exceptions after the first await are not observable by the caller.
        /// WakeService is wrapped in try/catch so a failed or timed-out call does not abort
        /// startup. Steps run in order: REST service first, since WakeService uses _restService.
        /// </summary>
        protected override async void OnStart ()
		{
            // Set before the first await, so visibility is already true while startup work is
            // still pending.
            IsVisible = true;
            // The scope stays alive until the last await below completes, so resolved repositories
            // are not disposed mid-upload.
            using (var scope = Container.BeginLifetimeScope())
            {
               
                // Handle when your app starts
                await InitializeRESTService();

                //Keep the service awake
                try
                {
                    // Must come after InitializeRESTService, which is expected to set
                    // _restService; with it still null this throws NullReferenceException, caught
                    // below.
                    await WakeService();
                }
                catch (Exception)
                {
                    //Timeout the service failed to start, or something.
                    Debug.WriteLine("Crash prevented on startup, WakeService() failed.");
                }
               

                // Resolved after WakeService, so analytics still runs when the wake call failed.
                var analytics = scope.Resolve<IInsightsService>();
                // The tracking key is App Center's app secret, given by the head to AppCenter.Start.
                analytics.TrackEvent("Application Start");

                // Both repositories come from the same scope and are resolved before connectivity
                // is checked.
                var mediaQueue = scope.Resolve<IMediaRepository>();
                var messageQueue = scope.Resolve<IChatMessageRepository>();

                // Each upload is skipped when offline, so pending files and messages stay queued
                // until a later start or sleep.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    // Sync all media rows queued while offline.
                    await mediaQueue.PushAsync();
                }

                // Unfortunatly we need to sync twice, the first time will send all the new messages.
                // To get accurate the read/delivered status we need a second sync to see any new reads/deliveries.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                        // Connectivity is read again here because it may have changed while the
                        // media upload ran.
                        await messageQueue.PushAsync();
                }
 
                // Registration needs both: the prompt accepted and an installation id from the
                // push service; either one alone does nothing.
                if (PushHelper.IsPushConfirmationShown() &&
                    !string.IsNullOrWhiteSpace(PushInstallationId))
                {
                    // Checked last, so an offline start skips registration but keeps the
                    // confirmation state for the next start.
                    if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                        await PushHelper.RegisterUserForPushAsync();
                }
            }
        }

		/// <summary>
		/// async void: Android or iOS may suspend the process before the awaited upload finishes,
		/// so delivery here is best effort. No connectivity check is made, unlike OnStart.
		/// </summary>
		protected override async void OnSleep ()
		{
			// Cleared before the upload starts, so code reading IsVisible sees the app as
			// backgrounded at once.
			IsVisible = false;
			// Handle when your app sleeps
            using (var scope = Container.BeginLifetimeScope())
            {
                // Resolved before InitializeRESTService, which also runs on every sleep, not only
                // on the first start.
                var messageQueue = scope.Resolve<IChatMessageRepository>();
                await InitializeRESTService();
                // The push runs on a thread-pool thread, but is awaited so the scope is not
                // disposed before it finishes.
                await Task.Run(async () =>
                {
                    // Sync all new messages queued in the ChatMessage table.
                    await messageQueue.PushAsync();
                });
            }
		}

		protected override void OnResume ()
		{
            // Set synchronously; unlike OnStart, resume does no syncing of its own.
            IsVisible = true;
            // Unsubscribe first so repeated resumes never attach the handler more than once.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            // Removing then adding leaves exactly one subscription of this handler, however many
            // times resume fires.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            // Handle when your app resumes
        }
        #endregion
    }
}
