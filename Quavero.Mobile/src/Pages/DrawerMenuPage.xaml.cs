using System;
using Quavero.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class DrawerMenuPage : QuaveroPage
    {
        public static readonly BindableProperty BadgeValueProperty = BindableProperty.Create(nameof(BadgeValue), typeof(string), typeof(DrawerMenuPage));

        public  string BadgeValue
        {
            get { return GetValue(BadgeValueProperty) as string; }

            set
            {
                // Equal values, null included, return early without notifying; ordinal comparison
                // treats case changes as new values.
                if (string.Equals(BadgeValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(BadgeValueProperty, value);
                OnPropertyChanged();
            }
        }

		public DrawerMenuPage()
		{
			InitializeComponent();
			// Hides the back button if shown inside a NavigationPage.
			NavigationPage.SetHasBackButton(this, false);
			Icon = "Menu.png";
		}
	}
}
