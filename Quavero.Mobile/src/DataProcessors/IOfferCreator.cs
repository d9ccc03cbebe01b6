using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.DataProcessors
{
	public interface IOfferCreator
	{
		Task<bool> CreateJoinTableOffer(Group hostGroup, Group invitedGroup);
	}
}
