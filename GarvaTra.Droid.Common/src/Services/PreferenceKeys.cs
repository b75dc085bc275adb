/*
 * Preference key names for the push registration flags and for the stored registration key.
 */
namespace GarvaTra.Droid.Common.Services
{
    public static class PreferenceKeys
    {
        public const string SENT_TOKEN_TO_SERVER = "sentTokenToServer";
        public const string REGISTRATION_COMPLETE = "registrationComplete";
        public const string GCM_REGISTRATION_KEY = "gcmRegistrationKey";
    }
}
