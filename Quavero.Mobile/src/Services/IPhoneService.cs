using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    public interface IPhoneService
    {
        void MakeCall(string mobileNumber);

        void SendSMS(string mobileNumber, string smsText);

        void SendEmail(string email, string text);

        Task CallPromoter(Group group);

        Task CallGroupAdmin(Group group);
    }
}
