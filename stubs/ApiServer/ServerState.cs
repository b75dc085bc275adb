/*
 * Stand-in for the booking web API's database: the accounts, tokens, bookings and reference data
 * of the stand-in server, kept in memory and saved as state.json in the data directory. A new
 * data directory starts from seed.json, shipped beside this file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using Newtonsoft.Json;
using static GarvaTra.Core.Models.AccountBindingModels;

namespace GarvaTra.Stubs.ApiServer
{
    public class Account
    {
        public string UserGuid { get; set; }
        public string Password { get; set; }
        public string Roles { get; set; }
        public RegisterBindingModel Profile { get; set; }
        /// <summary>A passenger's card is set up / a passenger may pay by account.</summary>
        public bool CardSetUp { get; set; }
        public bool AccountHolder { get; set; }
        public bool Duty { get; set; }
        public bool OperatorDuty { get; set; }
        public decimal Cash { get; set; }
        public List<CreditActionResponse> CreditActions { get; set; } = new List<CreditActionResponse>();
        public string DeviceToken { get; set; }
        public string InstanceId { get; set; }
        public string RegId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<RecentMessage> Messages { get; set; } = new List<RecentMessage>();

        public bool IsDriver => Roles.Split(',').Contains("Driver");
        public int Credits => CreditActions.Sum(c => c.ActionValue);
    }

    public class ServerBooking
    {
        public CabBookingResponse Response { get; set; }
        public DateTime Created { get; set; }
        public bool Cancelled { get; set; }
        public string CancelReason { get; set; }
        public bool PreBookConfirmed { get; set; }
        public decimal AmountPaid { get; set; }

        [JsonIgnore]
        public CabBookingRequest Request => Response.CabBookingRequest;
        [JsonIgnore]
        public bool IsPending => Request.PreBookDate > DateTime.Now && !Cancelled;
    }

    public class Place
    {
        public string Premise { get; set; }
        public string StreetNumber { get; set; }
        public string Route { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public class FareRates
    {
        public decimal BaseFare { get; set; }
        public decimal PerMile { get; set; }
        public decimal Spread { get; set; }
    }

    public class ServerState
    {
        public List<Account> Accounts { get; set; } = new List<Account>();
        public Dictionary<string, string> Tokens { get; set; } = new Dictionary<string, string>();
        public List<ServerBooking> Bookings { get; set; } = new List<ServerBooking>();
        public List<Charity> Charities { get; set; } = new List<Charity>();
        public List<string> CouncilAreas { get; set; } = new List<string>();
        public AppVersionsResponse AppVersions { get; set; }
        public FareRates Fares { get; set; }
        public List<Place> Gazetteer { get; set; } = new List<Place>();

        [JsonIgnore]
        public string FilePath { get; private set; }

        public static ServerState Load(string dataDirectory)
        {
            Directory.CreateDirectory(dataDirectory);
            var path = Path.Combine(dataDirectory, "state.json");
            var source = File.Exists(path) ? path : Path.Combine(AppContext.BaseDirectory, "seed.json");
            var state = JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(source));
            state.FilePath = path;
            return state;
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public Account AccountByEmail(string email)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.Profile.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Account AccountByToken(string token)
        {
            string guid;
            return token != null && Tokens.TryGetValue(token, out guid) ? Accounts.FirstOrDefault(a => a.UserGuid == guid) : null;
        }

        public Account AccountByGuid(string guid)
        {
            return Accounts.FirstOrDefault(a => a.UserGuid == guid);
        }

        public ServerBooking BookingByGuid(string guid)
        {
            return Bookings.FirstOrDefault(b => b.Request.BookingIdGuid == guid);
        }

        public void Notify(Account account, string type, string message, object payload)
        {
            account?.Messages.Add(new RecentMessage
            {
                Type = type,
                Message = message,
                Payload = JsonConvert.SerializeObject(payload),
                Sent = DateTime.Now
            });
        }
    }
}
