/*
 * Authorisation result with a flag, a status text and a date held as a long.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class IsAuthorisedResponse
    {
        public bool Authorised { get; set; }
        public long AuthDate { get; set; }
        public string Status { get; set; }
    }
}
