using System.Collections.Generic;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// The promoter's last guest-list offer terms, kept as a setting and reused as defaults.
    /// </summary>
    public class OfferSettings
    {
        public decimal EntryPrice { get; set; }

        public bool IsFreeEntry { get; set; }

        public bool IsFreeDrinks { get; set; }

        public bool IsFreeDinner { get; set; }

        public bool IsFreeTaxi { get; set; }

        public bool IsGoodyBag { get; set; }

        public bool IsOther { get; set; }

        public List<string> SelectedClubs { get; set; }
    }
}
