/*
 * Stores login token fields, duty and operator flags, push registration values and the last known
 * location in the app's default shared preferences. One preferences object and one editor are
 * fetched at construction and shared by every property. Each getter reads straight from
 * preferences and falls back to a default. Each setter writes one key and commits at once, so the
 * value survives a restart. SaveTokenSettings and DeleteTokenSettings write the whole token group
 * through those same properties.
 */
namespace GarvaTra.Droid.Common.Services
{
    using Android.App;
    using Android.Content;
    using Android.Locations;
    using Android.Preferences;
    using GarvaTra.Core.Models;
    using GarvaTra.Core.Services;
    using Location = Android.Locations.Location;

    public class GarvaTraPreferencesService : ISettingsService
    {
        /// <summary>
        /// Read side of the default preferences; it stays null if no application context existed
        /// when the instance was built.
        /// </summary>
        private ISharedPreferences prefs;
        /// <summary>
        /// A single editor is reused for every write; each setter puts one value and commits it, so
        /// no write waits on a later batch.
        /// </summary>
        private ISharedPreferencesEditor prefsEditor;

        public GarvaTraPreferencesService()
        {
            this.GetPrefs();
        }
        
        /// <summary>
        /// Both fields are set only when Application.Context is available; without them the
        /// instance can neither read nor write.
        /// </summary>
        private void GetPrefs()
        {
            var context = Application.Context;

            if (context != null)
            {
                this.prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                this.prefsEditor = this.prefs.Edit();
            }
        }

        public string InstanceIdKey
        {
            // A missing key reads as an empty string, so callers should test for emptiness rather
            // than null.
            get { return this.prefs.GetString("InstanceIdKey", string.Empty); }
            set
            {
                this.prefsEditor.PutString("InstanceIdKey", value);
                this.prefsEditor.Commit();
            }
        }

        public string GCMRegId
        {
            get { return this.prefs.GetString("GCMRegId", string.Empty); }
            set
            {
                this.prefsEditor.PutString("GCMRegId", value);
                this.prefsEditor.Commit();
            }
        }

        public bool GCMRegIdSentToServer
        {
            get { return this.prefs.GetBoolean("GCMRegIdSentToServer", false); }
            set
            {
                this.prefsEditor.PutBoolean("GCMRegIdSentToServer", value);
                this.prefsEditor.Commit();
            }
        }

        /// <summary>
        /// Prefix for every token key; the other token fields append a suffix such as _ExpiresAt to
        /// it, so changing it orphans all token values already stored.
        /// </summary>
        private const string authStr = "authToken_garvaTra_Driver";

        public string AuthToken
        {
            get { return this.prefs.GetString(authStr, string.Empty); }
            set
            {
                this.prefsEditor.PutString(authStr, value);
                this.prefsEditor.Commit();
            }
        }

        public string AuthToken_ExpiresAt
        {
            get { return this.prefs.GetString(authStr + "_ExpiresAt", string.Empty); }
            set
            {
                this.prefsEditor.PutString(authStr + "_ExpiresAt", value);
                this.prefsEditor.Commit();
            }
        }

        public int AuthToken_ExpiresIn
        {
            // -1 marks an unknown lifetime, the same value DeleteTokenSettings writes back.
            get { return this.prefs.GetInt(authStr + "_ExpiresIn", -1); }
            set
            {
                this.prefsEditor.PutInt(authStr + "_ExpiresIn", value);
                this.prefsEditor.Commit();
            }
        }

        public string AuthToken_IssuedAt
        {
            get { return this.prefs.GetString(authStr + "_IssuedAt", string.Empty); }
            set
            {
                this.prefsEditor.PutString(authStr + "_IssuedAt", value);
                this.prefsEditor.Commit();
            }
        }

        public string AuthToken_TokenType
        {
            get { return this.prefs.GetString(authStr + "_TokenType", string.Empty); }
            set
            {
                this.prefsEditor.PutString(authStr + "_TokenType", value);
                this.prefsEditor.Commit();
            }
        }

        public string AuthToken_Username
        {
            get { return this.prefs.GetString(authStr + "_Username", string.Empty); }
            set
            {
                this.prefsEditor.PutString(authStr + "_Username", value);
                this.prefsEditor.Commit();
            }
        }

        public bool IsOnDuty
        {
            get { return this.prefs.GetBoolean("IsOnDuty", false); }
            set
            {
                this.prefsEditor.PutBoolean("IsOnDuty", value);
                this.prefsEditor.Commit();
            }
        }

        public bool IsOnDutyOperator
        {
            get { return this.prefs.GetBoolean("IsOnDutyOperator", false); }
            set
            {
                this.prefsEditor.PutBoolean("IsOnDutyOperator", value);
                this.prefsEditor.Commit();
            }
        }

        public bool IsOperator
        {
            get { return this.prefs.GetBoolean("IsOperator", false); }
            set
            {
                this.prefsEditor.PutBoolean("IsOperator", value);
                this.prefsEditor.Commit();
            }
        }

        /// <summary>
        /// Copies six fields from the login response; each assignment commits on its own, so this
        /// makes six separate commits.
        /// </summary>
        public void SaveTokenSettings(TokenResponseModel loginResponse)
        {
            this.AuthToken = loginResponse.AccessToken;
            this.AuthToken_ExpiresAt = loginResponse.ExpiresAt;
            this.AuthToken_ExpiresIn = loginResponse.ExpiresIn;
            this.AuthToken_IssuedAt = loginResponse.IssuedAt;
            this.AuthToken_TokenType = loginResponse.TokenType;
            this.AuthToken_Username = loginResponse.Username;
        }

        /// <summary>
        /// Resets every token field to its empty default and clears the operator flag; the duty
        /// flags and the last location are left as they are.
        /// </summary>
        public void DeleteTokenSettings()
        {
            if (this.AuthToken != null)
            {
                this.AuthToken = "";
                this.AuthToken_ExpiresAt = "";
                this.AuthToken_ExpiresIn = -1;
                this.AuthToken_IssuedAt = "";
                this.AuthToken_TokenType = "";
                this.AuthToken_Username = "";
                this.IsOperator = false;
            }
        }

        /// <summary>
        /// Kept as two float keys; when nothing has been saved yet, the result is latitude 0,
        /// longitude 0 rather than null.
        /// </summary>
        public Location LastKnownLocation
        {
            get
            {
                float lat = prefs.GetFloat("LastKnownLocation_lat", 0);
                float lng = prefs.GetFloat("LastKnownLocation_lng", 0);

                var location = new Location("");
                location.Latitude = lat;
                location.Longitude = lng;

                return location;
            }
            set
            {
                // Doubles are narrowed to float, so a latitude of 51.5 comes back accurate only to
                // about 0.000002 degrees.
                this.prefsEditor.PutFloat("LastKnownLocation_lat", (float)value.Latitude);
                this.prefsEditor.PutFloat("LastKnownLocation_lng", (float)value.Longitude);
                this.prefsEditor.Commit();
            }
        }
    }
}
