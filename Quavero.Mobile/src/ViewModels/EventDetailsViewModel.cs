using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.Mobile.Converters;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Shows one event, with links to edit it, open its venue, groups, promoter and gallery, and to
    /// open a contact's profile.
    /// </summary>
    public class EventDetailsViewModel : DetailsViewModel<Event>
    {
        private ObservableCollection<ChatMessage> _messages;
        private User _selectedContact;
        private bool _isOwnPicture;
        private string _mainPicture;
        
        public ObservableCollection<ChatMessage> Messages
        {
            get => _messages;
            set
            {
                if (Equals(_messages, value)) return;
                _messages = value;
                OnPropertyChanged();
            }
        }

        public User SelectedContact
        {
            get => _selectedContact;
            set
            {
                if (Equals(_selectedContact, value)) return;
                _selectedContact = value;
                OnPropertyChanged();
            }
        }

        public bool IsOwnPicture
        {
            get => _isOwnPicture;
            set
            {
                if (_isOwnPicture == value) return;
                _isOwnPicture = value;
                OnPropertyChanged();
            }
        }

        public string MainPicture
        { 
            get => _mainPicture;
            set
            {
                if (string.Equals(_mainPicture, value, StringComparison.Ordinal)) return;
                _mainPicture = value;
                OnPropertyChanged();
            }
        }

        public ICommand EditButton => new RelayCommandAsync(async () =>
        {
            // An event without an Id cannot be edited; the user gets the CantEditOpenDayEvent
            // alert instead.
            if(Model.Id == null)
                await Dialogs.AlertAsync(QuaveroRes.CantEditOpenDayEvent);
            else
            {
                var result = await Navigation.NavigateToAddEditModel<AddEditEventViewModel, Event>(Model);
                // The shown event is replaced only on Success, so a cancelled or failed edit
                // leaves it as it was.
                if (result.Status == Enums.AddEditResultStatus.Saved)
                    Model = result.Model;
            };
        });

        public ICommand ClubProfileCommand => new RelayCommandAsync(async () =>
        {
            // Tapping does nothing when the event has no ClubListing.
            if (Model.ClubListing != null)
                await Navigation.NavigateToAsync<ClubListingDetailsViewModel>(Model.ClubListing);
        });

        public ICommand ListOfGroupsCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<GroupsForTheEventViewModel>(Model);
        });

        public ICommand OpenGallery => new RelayCommandWithArgsAsync<object>(async args =>
        {
            // The gallery holds one item built from the event's own picture. SelectedMedia is null
            // when args is not a Media.
            await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
            {
                Medias = new ObservableCollection<Media> 
                { 
                    new Media 
                    {
                        Url = Model.MainPicture
                    } 
                },
                SelectedMedia = args as Media
            });
        });

        public ICommand UserProfileCommand => new RelayCommandWithArgsAsync<object>(async (args) =>
        {
            // Tapping does nothing when the event has no Admin.
            if (Model.Admin != null)
                await Navigation.NavigateToAsync<PromoterProfileViewModel>(Model.Admin);
        });

        public EventDetailsViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
            // Starts empty so that bindings never see a null collection.
            Messages = new ObservableCollection<ChatMessage>();
        }

        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Picking a contact opens their profile and then clears the selection. Clearing
            // re-enters here with null, which is ignored, and lets the same contact be picked
            // again.
            if (propertyName == nameof(SelectedContact))
            {
                if (SelectedContact != null)
                {
                    await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(SelectedContact);
                    SelectedContact = null;
                }
            }
        }

        public override void Init(object args)
        {
            base.Init(args);

            // Falls back to the location's picture when the event has none. `as string` gives null
            // for a value that is not a string. With no Model, MainPicture stays unset.
            if (Model != null)
                MainPicture = (Model.MainPicture ?? Model.Location?.MainPicture) as string;
        }
    }
}
