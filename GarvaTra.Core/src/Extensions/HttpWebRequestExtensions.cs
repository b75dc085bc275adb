/*
 * Wraps the Begin/End asynchronous pattern of HttpWebRequest in tasks, so callers can await the
 * request stream and the response. Each method creates a TaskCompletionSource and starts the Begin
 * call with a callback that completes the task from the End call. It returns the task at once.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace GarvaTra.Core.Extensions
{
    public static class HttpWebRequestExtensions
    {
        public static Task<System.IO.Stream> GetRequestStreamAsync(this HttpWebRequest request)
        {
            var tcs = new TaskCompletionSource<System.IO.Stream>();

            try
            {
                request.BeginGetRequestStream(iar =>
                {
                    try
                    {
                        // The caller owns the returned stream and disposes it, as RemoteApiService
                        // does with a using block.
                        var stream = request.EndGetRequestStream(iar);
                        tcs.SetResult(stream);
                    }
                    catch (Exception exc) { tcs.SetException(exc); }
                },
                    null);
            }
            catch (Exception exc)
            {
                // An error thrown while starting the call, such as one from BeginGetRequestStream
                // itself, faults the task instead of escaping from this method.
                tcs.SetException(exc);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Any exception from EndGetResponse faults the task, so the task always finishes.
        /// </summary>
        public static Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request)
        {
            var tcs = new TaskCompletionSource<HttpWebResponse>();
            try
            {
                request.BeginGetResponse(iar =>
                {
                    try
                    {
                        var response = (HttpWebResponse)request.EndGetResponse(iar);
                        tcs.SetResult(response);
                    }
                    catch (Exception exc) { tcs.SetException(exc); }
                }, null);
            }
            catch (Exception exc)
            {
                tcs.SetException(exc);
            }
            return tcs.Task;
        }
    }
}
