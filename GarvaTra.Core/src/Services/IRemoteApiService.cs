/*
 * Async token-based calls that fetch a user GUID and update a registration ID.
 */
using System.Threading.Tasks;

namespace GarvaTra.Core.Services
{
    public interface IRemoteApiService
    {
        Task<string> GetUserGuid(string authToken);
        Task<bool> UpdateUserGCMRegId(string regId, string authToken);
    }
}
