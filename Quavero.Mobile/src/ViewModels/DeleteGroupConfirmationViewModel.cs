using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Last step of deleting a group: yes deletes it, with the reason given before, and goes back
    /// to the main view; no goes back to the group. Opened with the group and the reason.
    /// </summary>
    public class DeleteGroupConfirmationViewModel : ViewModel
    {
        private readonly IGroupRepository _groupRepository;
        private Group _group;
        private string _reason;

        public DeleteGroupConfirmationViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
        }

        public string QuestionText => "AreYouSureYouWishToCancel";

        public ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>
        {
            "Yes",
            "No"
        };

        public ICommand SelectCommand => new RelayCommandWithArgsAsync<string>(async answer =>
        {
            // Any answer other than "Yes", null included, counts as no and returns to the group
            // without deleting anything.
            if (answer != "Yes")
            {
                await Navigation.GoBackTo<GroupDetailsViewModel>();
                return;
            }

            // The delete is awaited before the groups list is told to refresh, so its local
            // refresh runs after the group is gone.
            await _groupRepository.DeleteAsync(_group, true);
            // _reason is null when Init got no tuple, and the event is then sent with a null
            // reason.
            Insights.TrackEvent(AnalyticsEvents.GuestGroupDeleted, new Dictionary<string, string> { { "Reason", _reason } });
            Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            await Navigation.PopToRootAsync();
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            // Any argument that is not a Tuple<Group, string> leaves both the group and the reason
            // null.
            var groupAndReason = args as Tuple<Group, string>;
            _group = groupAndReason?.Item1;
            _reason = groupAndReason?.Item2;
        }
    }
}
