using System.Collections.Generic;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of the two-dimensional gallery: one picture list per group member.
    /// </summary>
    public class MediaGallery2DOptions
    {
        public Group Group { get; set; }

        public IList<IList<Media>> Medias { get; set; }

        public int SelectedPosition { get; set; }

        public bool ShowHint { get; set; }

        public bool IsProfile { get; set; }
    }
}
