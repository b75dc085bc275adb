/*
 * Login result: whether the user is authenticated, the access token and the auth date.
 */
using System;
using System.Xml.Serialization;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class LoginResponse
    {
        public bool IsAuthenticated { get; set; }
        public string AccessToken { get; set; }
        public DateTime AuthDate { get; set; }
    }
}
