using System;
using System.Threading.Tasks;

namespace Quavero.Mobile.DataProcessors
{
	public interface IGroupCreator
	{
		Task CreateNewGroup();
        Task CreateNewGroupForInviteFlow(string adminId, DateTimeOffset partyDate);
        Task CreateNewGroupForJoinFlow(string adminId, DateTimeOffset partyDate);
    }
}
