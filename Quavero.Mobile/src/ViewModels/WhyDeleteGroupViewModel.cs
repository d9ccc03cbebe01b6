using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// First step of deleting a group: the organiser says why. The answer goes on with the group
    /// to the confirmation.
    /// </summary>
    public class WhyDeleteGroupViewModel : ViewModel
    {
        private Group _group;

        public WhyDeleteGroupViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        public string QuestionText => "WhyDeleteGroup";

        public ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>
        {
            "ChangedMyMind",
            "NotGoingOut",
            "GroupCancelled",
            "Other"
        };

        public ICommand SelectCommand => new RelayCommandWithArgsAsync<string>(async answer =>
        {
            await Navigation.NavigateToAsync<DeleteGroupConfirmationViewModel>(Tuple.Create(_group, answer));
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            _group = args as Group;
        }
    }
}
