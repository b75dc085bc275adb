using Newtonsoft.Json;

namespace GarvaTra.Core.Models
{
    /// <summary>
    /// The OAuth token reply of the Token endpoint; Roles is a comma separated list and the dates
    /// are kept as the server's text.
    /// </summary>
    public class TokenResponseModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("userName")]
        public string Username { get; set; }

        [JsonProperty("roles")]
        public string Roles { get; set; }

        [JsonProperty(".issued")]
        public string IssuedAt { get; set; }

        [JsonProperty(".expires")]
        public string ExpiresAt { get; set; }
    }
}
