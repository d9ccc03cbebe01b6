using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Who of the group paid: the group's invitations, ticked by a tap. Next saves the ticked
    /// profiles' ids as the answer and asks how much was spent.
    /// </summary>
    public class WhoPaidViewModel : SurveyQuestionViewModel
    {
        private ObservableCollection<Selection<GroupInvitation>> _invitations;

        public WhoPaidViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "WhoPaid";

        public override ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>();

        public ObservableCollection<Selection<GroupInvitation>> Invitations
        {
            get { return _invitations; }
            set
            {
                if (Equals(_invitations, value))
                    return;
                _invitations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Always null: a tapped row is ticked or unticked, and the list shows no selection.
        /// </summary>
        public ISelection SelectableSelectedItem
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    value.Selected = !value.Selected;
                }
                OnPropertyChanged();
            }
        }

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            var answer = string.Join(",", Invitations?.Where(x => x.Selected).Select(x => x.Item.ToProfileId) ?? Enumerable.Empty<string>());
            SelectSurveyAnswer(answer, QuestionText);
            await WhenAnswered(answer);
        }, this);

        public override async void OnStart()
        {
            base.OnStart();
            try
            {
                var group = await LoadGroup();
                Invitations = new ObservableCollection<Selection<GroupInvitation>>(
                    (group?.Invitations ?? Enumerable.Empty<GroupInvitation>()).Where(x => !x.Deleted).Select(x => new Selection<GroupInvitation> { Item = x }));
            }
            catch (System.Exception e)
            {
                ReportError(e);
            }
        }

        protected override async Task WhenAnswered(string answer)
        {
            await Navigation.NavigateToAsync<SpendViewModel>(Survey);
        }
    }
}
