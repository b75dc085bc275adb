/*
 * Turns a WebExceptionStatus into a short text for error reports; RemoteAuthService.IsAuthorised
 * puts the result in the Status of its failed response.
 */
using System.Net;

namespace GarvaTra.Core.Services
{
    public static class Helpers
    {
        public static string HandleWebExceptionStatus(WebExceptionStatus status)
        {
            var statusDescription = "Unknown";

            switch (status)
            {
                case WebExceptionStatus.ConnectFailure:
                    statusDescription = "ConnectFailure";
                    break;
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    statusDescription = "MessageLengthLimitExceeded";
                    break;

                case WebExceptionStatus.RequestCanceled:
                    statusDescription = "RequestCanceled";
                    break;

                // Every other status, such as Timeout or NameResolutionFailure, maps to this one
                // text, so only the three cases above are reported by name.
                default:
                    statusDescription = "Failed with unspecified reason";
                    break;
            }

            return statusDescription;
        }
    }
}
