using Quavero.DTO.Club;
using Quavero.DTO.Interest;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Pages.Member;
using Quavero.Mobile.Services;
using Quavero.Mobile.Services.Payment;
using Quavero.Mobile.Services.User;
using Quavero.Mobile.Utilities;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Logic;
using Quavero.Mobile.ViewModels.Member;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Config;
using Quavero.Mobile.Services.Synchronisation;
using Quavero.DTO.Member;
using Quavero.Mobile.ViewModels.General;

namespace Quavero.Mobile.Pages
{
	public partial class ClubListingDetailsPage : QuaveroPage
	{
		/// <summary>
		/// Named elements from the markup are created only during construction, so code touching
		/// them must run after InitializeComponent.
		/// </summary>
		public ClubListingDetailsPage ()
		{
			// This loads the markup layout and assigns the named elements.
			InitializeComponent();
		}
	}
}
