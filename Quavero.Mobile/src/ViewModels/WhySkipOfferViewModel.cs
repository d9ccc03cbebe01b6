using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The organiser says why he skips the offer his group accepted; the offer is then skipped as
    /// from its details, and the reason goes with the event tracked. Opened with the offer.
    /// </summary>
    public class WhySkipOfferViewModel : ViewModel
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly ICityRepository _cityRepository;
        private Offer _offer;

        public WhySkipOfferViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IOfferRepository offerRepository, IGroupRepository groupRepository, ICityRepository cityRepository)
            : base(app, dialogsService, navigationService, insightsService)
        {
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            _cityRepository = cityRepository;
        }

        public string QuestionText => "WhySkipOffer";

        public ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>
        {
            "ChangedMyMind",
            "GroupCancelled",
            "PromoterNotResponding",
            "Other"
        };

        public ICommand SelectCommand => new RelayCommandWithArgsAsync<string>(async answer =>
        {
            // The skip is refused once the night is too late, which is read in the group's city.
            var group = await _groupRepository.Get(_offer.GroupId);
            group.City = group.City ?? await _cityRepository.Get(group.CityId);
            if (!await OfferHelper.SkipOffer(Dialogs, Insights, _offerRepository, _groupRepository, _offer, group))
                return;

            Insights.TrackEvent("Guest Offer Skipped", new Dictionary<string, string> { { "Reason", answer } });
            Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            await Navigation.GoBackTo<GroupDetailsViewModel>();
            await _offerRepository.PushAsync();
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            _offer = args as Offer;
        }
    }
}
