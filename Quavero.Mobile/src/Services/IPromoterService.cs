using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services
{
    public interface IPromoterService
    {
        Task MakeOffer(Group group, Action<AddEditResult<Offer>> onSave);

        Task RequestBetterPhotos(Group group);
    }
}
