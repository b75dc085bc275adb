/*
 * String helpers for values read back from services.
 */
namespace GarvaTra.Droid.Common.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text without surrounding white space, or an empty string when there is none.
        /// </summary>
        public static string TrimOrDefault(this string value)
        {
            return value == null ? string.Empty : value.Trim();
        }
    }
}
