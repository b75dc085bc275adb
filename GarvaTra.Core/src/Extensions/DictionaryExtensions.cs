/*
 * Turns a string dictionary into key=value pairs joined by ampersands, in enumeration order, as
 * text for a URL query or request body.
 */
using System.Text;
using System.Collections.Generic;


namespace GarvaTra.Core.Extensions
{
    public static class DictionaryExtensions
    {
        public static string ToQueryString(this IDictionary<string, string> dict)
        {
            // A null or an empty dictionary both give an empty string.
            if (dict!=null)
            {
                if (dict.Count == 0)
                    return string.Empty;
          
                var sb = new StringBuilder();
                var i = 0;
                var last = false;
                foreach (var key in dict.Keys)
                {
                    // Counting keys finds the last one, so no trailing ampersand is added: keys a
                    // and b with values 1 and 2 give a=1&b=2.
                    if (i == dict.Count - 1)
                    {
                        last = true;
                    }
                    if (last)
                    {
                        sb.AppendFormat("{0}={1}", key, dict[key]);
                    }
                    else
                    {
                        sb.AppendFormat("{0}={1}&", key, dict[key]);
                    }

                    i++;
                }
                return sb.ToString();
            }

            return "";
        }
    }
}
