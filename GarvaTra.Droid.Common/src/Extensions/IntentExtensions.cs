/*
 * Carries an object in an intent extra as JSON.
 */
namespace GarvaTra.Droid.Common.Extensions
{
    using Android.Content;
    using Newtonsoft.Json;

    public static class IntentExtensions
    {
        public static void PutJsonSerialized<T>(this Intent intent, string name, T value)
        {
            intent.PutExtra(name, JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Returns the default value when the extra is missing.
        /// </summary>
        public static T GetJsonSerialized<T>(this Intent intent, string name)
        {
            var json = intent.GetStringExtra(name);
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
