using System.Linq;
using System.Windows.Input;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Invites friends from the phone's contacts: each one picked gets a text message from the
    /// user.
    /// </summary>
    public class InviteFriendsMultiSelectionViewModel : SelectMultiplePhoneContactsViewModel
    {
        private readonly IPhoneService _phoneService;

        public InviteFriendsMultiSelectionViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IPhoneContactsService phoneContactsService, IPhoneContactRepository phoneContactRepository, IPhoneService phoneService)
            : base(app, dialogsService, navigationService, insightsService, phoneContactsService, phoneContactRepository)
        {
            _phoneService = phoneService;
            Title = QuaveroRes.Menu_InviteFriends;
        }

        public override ICommand Done => new RelayCommandAsync(async () =>
        {
            // Called before anything is sent, so the selection is finished even when no text goes
            // out.
            Finish();
            // Contacts without a phone number are dropped silently, and the alert counts only
            // those texted.
            var contacts = MultiSelectionResult.SelectedItems.Where(x => !string.IsNullOrWhiteSpace(x.Friend?.Profile?.PhoneNumber)).ToList();
            // With no one to text there is no alert and the page is not popped.
            if (!contacts.Any())
                return;

            foreach (var contact in contacts)
            {
                _phoneService.SendSMS(contact.Friend.Profile.PhoneNumber, string.Format(QuaveroRes.DefaultMessage, contact.Friend.Profile.FirstName));
            }

            await Dialogs.AlertAsync(string.Format(QuaveroRes.CountOfPhoneContactsInvited, contacts.Count));
            await Navigation.PopAsync();
        }, this);
    }
}
