using System;
using System.Linq;
using Quavero.Mobile.Repositories;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.Enum;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Booking choice for a group with no boys: a VIP package or standard entry.
	/// </summary>
	public class GroupNoBoysViewModel : GroupConfirmationViewModel
	{
        public GroupNoBoysViewModel(IRepository<Quavero.DTO.Responses.Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository, IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IClubListingRepository clubListingRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository, clubListingRepository)	
		{
            // Cleared here and again after base.Init, so this screen shows no toolbar items
            // whatever the base sets up.
            ToolbarItems.Clear();
        }

		public override void Init(object args)
		{
			base.Init(args);
			ToolbarItems.Clear();
		}

		public ICommand NoBoysRequestVipCommand
		{
			get
			{
				return new RelayCommandAsync(async() => 
				{
                    Model.BookingType = BookingType.Package;
                    // Existing offers take priority. Otherwise exactly one requested listing goes
                    // straight to its table prices. A null list or any other count goes to venue
                    // choice.
                    if (Model.Offers != null && Model.Offers.Count > 0)
					    await NextStep();
                    else if (Model.RequestedListings?.Count() == 1)
						await NavigateToTablePrices();
					else
						await NavigateToWhere();
				},
				this, null);
			}
		}

        public ICommand NoBoysNoOfferCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    Model.BookingType = BookingType.Standard;
                    // Standard entry needs the admin's date of birth, so it is asked for before
                    // continuing.
                    if (Model.Admin.Profile.DateOfBirth == null)
                        await NavigateToDateOfBirthPage();
                    else 
					    await NextStep();
                },
                this, null);
            }
        }
	}
}
