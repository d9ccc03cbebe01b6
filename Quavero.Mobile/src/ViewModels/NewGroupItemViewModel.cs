using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.DTO.Requests;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Card for one group: tracks whether it was seen and whether the user is already invited, and
    /// opens the members' gallery.
    /// </summary>
    public class NewGroupItemViewModel : ViewModel {
        private ObservableCollection<Media> _invitationsMedias;
        private Group _group;
        private bool _seen;
        private bool _alreadyInvitedToTable;

        private readonly ISeenGroupsProcessor _seenGroupsProcessor;

        public NewGroupItemViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISeenGroupsProcessor seenGroupsProcessor, Group group) : base(app,
            dialogsService,
            navigationService, insightsService)
        {
            Group = group;
            _seenGroupsProcessor = seenGroupsProcessor;
            // Seen state is read once here; later updates come only through the Seen setter.
            Seen = _seenGroupsProcessor.GetSeenGroupsIds().Contains(group.Id);
            AlreadyInvitedToTable = group.IsAlreadyInvitedToTable(app.CurrentUser.Id);
            InvitationsMedias = new ObservableCollection<Media>();
        }

        public ObservableCollection<Media> InvitationsMedias
        {
            get { return _invitationsMedias; }
            set
            {
                if (Equals(_invitationsMedias, value))
                {
                    return;
                }
                _invitationsMedias = value;
                OnPropertyChanged("InvitationsMedias");
            }
        }

        public Group Group
        {
            get { return _group; }
            set
            {
                if (Equals(_group, value))
                {
                    return;
                }
                _group = value;
                // The ShouldShow flags read Group, so they are raised with it. Changes inside
                // Group.Offers raise nothing.
                OnPropertyChanged("ShouldShowOfferSent");
                OnPropertyChanged("ShouldShowRequestedListings");
                OnPropertyChanged("Group");
            }
        }

        public bool Seen
        {
            get { return _seen; }
            set
            {
                if (_seen == value)
                {
                    return;
                }
                _seen = value;
                OnPropertyChanged("ShouldShowSeenLabel");
                OnPropertyChanged("Seen");
            }
        }

        public bool ShouldShowOfferSent => Group?.Offers != null && Group.Offers.Count > 0;
        public bool ShouldShowRequestedListings => Group?.RequestedListings != null && Group.RequestedListings.Count > 0;
        /// <summary>
        /// An invitation to the table hides the seen label.
        /// </summary>
        public bool ShouldShowSeenLabel => Seen && !AlreadyInvitedToTable;

        public bool ShouldShowAgesLabel
        {
            get { return App.AppMode == AppMode.PromoterMode; }
        }

        public bool AlreadyInvitedToTable
        {
            get { return _alreadyInvitedToTable; }
            set
            {
                if (_alreadyInvitedToTable == value)
                {
                    return;
                }
                _alreadyInvitedToTable = value;
                OnPropertyChanged("ShouldShowSeenLabel");
                OnPropertyChanged("AlreadyInvitedToTable");
            }
        }

        public ICommand OpenGallery => new RelayCommandWithArgsAsync<Media>(
            async (media) =>
            {
                if (InvitationsMedias == null || !InvitationsMedias.Any())
                {
                    return;
                }

                // One inner list per invitation, in InvitationsMedias order, so SelectedPosition
                // indexes this outer list.
                var medias = new List<IList<Media>>();
                foreach (var item in InvitationsMedias)
                {
                    var userProfileMedias = ProfileMediaHelper.GetProfileMedias(item.UserProfile);

                    // A profile without media still gets one entry built from its profile image,
                    // so every member has a page. The returned list must accept Add.
                    if (!userProfileMedias.Any())
                    {
                        userProfileMedias.Add(new Media
                        {
                            ThumbnailUrl = (string) new ProfileImageConverter().Convert(item.UserProfile, null, null,
                                null),
                            Url = (string) new ProfileImageConverter().Convert(item.UserProfile, null, null, null),
                            UserProfileId = item.UserProfileId,
                            UserProfile = item.UserProfile
                        });
                    }

                    // Url is the primary key, so the admin test only reorders entries with equal
                    // Url: Urls "b" and "a" stay b, a whoever the admin is.
                    medias.Add(userProfileMedias.OrderByDescending(x => x.Url).ThenByDescending(arg => arg.UserProfileId == Group.AdminId).ToList());
                }

                await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions
                {
                    Group = Group,
                    Medias = medias,
                    SelectedPosition = InvitationsMedias.IndexOf(media),
                    ShowHint = !App.GetSetting(AppSettings.CheckedSeenTab, false)
                });

                // Marked only after navigation returns; if it throws, the group stays unseen.
                Seen = true;
                _seenGroupsProcessor.SetSeenGroup(Group.Id);
            }, this, null);
    }
}
