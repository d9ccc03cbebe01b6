using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The first wizard step: the party date, today, tomorrow or a day from the calendar (in the
    /// current city's days).
    /// </summary>
    public class GroupWhenViewModel : GroupWizardViewModel
    {
        private readonly IDateTimeResolver _dateTimeResolver;

        public GroupWhenViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IDateTimeResolver dateTimeResolver)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _dateTimeResolver = dateTimeResolver;
        }

        public ICommand TodayCommand => new RelayCommandAsync(async () =>
        {
            // Today comes from the resolver and not the device clock, so it follows the city's
            // days.
            await SetPartyDate(_dateTimeResolver.GetToday());
        }, this);

        public ICommand TomorrowCommand => new RelayCommandAsync(async () =>
        {
            // One calendar day after the resolved today.
            await SetPartyDate(_dateTimeResolver.GetToday().AddDays(1));
        }, this);

        public ICommand PickDateCommand => new RelayCommandAsync(async () =>
        {
            // A picked date goes through SetPartyDate like the two buttons, so every choice leads
            // to the same next step.
            await PickDate(SetPartyDate);
        }, this);

        public ICommand WhatIsThisCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<TextViewModel>(new Tuple<string, string>(QuaveroRes.GroupWizardHelp, QuaveroRes.HelpPageDescriptionForGuest));
        }, this);

        public ICommand CancelCommand => new RelayCommandAsync(async () =>
        {
            // Leaving here stores nothing, because this is the first step.
            await Navigation.PopAsync();
        }, this);

        private async Task SetPartyDate(DateTimeOffset partyDate)
        {
            // Set on Model before navigating, because the next steps read it from there.
            Model.PartyDate = partyDate;
            await Navigation.NavigateToAsync<GroupHowViewModel>(Model);
        }
    }
}
