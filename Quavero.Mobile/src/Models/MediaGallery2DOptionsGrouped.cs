using System.Collections.ObjectModel;
using Quavero.DTO.Responses;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// One group member in the two-dimensional gallery, with the member's pictures.
    /// </summary>
    public class MediaGallery2DOptionsGrouped
    {
        public string UserProfileId { get; set; }

        public UserProfile UserProfile { get; set; }

        public bool IsVisibleAge { get; set; }

        public int? PartyAge { get; set; }

        public ObservableCollection<MediaViewModel> MediaModel { get; set; }
    }
}
