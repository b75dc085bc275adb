using Newtonsoft.Json.Linq;

namespace GarvaTra.Core.Extensions
{
    public static class JObjectExtensions
    {
        /// <summary>
        /// True when the reply's "status" field is exactly the given text; no reply (a 401 passed
        /// to AuthenticationError) or no "status" field gives false.
        /// </summary>
        public static bool HasStatus(this JObject reply, string status)
        {
            return reply != null && (string)reply["status"] == status;
        }
    }
}
