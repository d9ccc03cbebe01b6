using System.Collections.ObjectModel;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of the full-screen gallery: the pictures and the one shown first.
    /// </summary>
    public class MediaGalleryOptions
    {
        public ObservableCollection<Media> Medias { get; set; }

        public Media SelectedMedia { get; set; }

        public bool IsProfile { get; set; }
    }
}
