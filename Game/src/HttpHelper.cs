using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

/// <summary>
/// HTTP requests to the game's web API. The reply text (or "error" when the request fails or times
/// out) reaches the callback on the main thread, in a later frame.
/// </summary>
public class HttpHelper
{
    private static readonly HttpClient mClient = new HttpClient();

    /// <summary>
    /// Posts the parameters as a form to url; timeout is in milliseconds.
    /// </summary>
    public static void CreatePostHttpResponse(string url, IDictionary<string, string> parameters, EventHandler callback, int timeout)
    {
        ThreadPool.QueueUserWorkItem(delegate
        {
            string result;
            string error = null;
            try
            {
                using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(parameters))
                using (HttpResponseMessage response = mClient.PostAsync(url, content, cancel.Token).Result)
                {
                    response.EnsureSuccessStatusCode();
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (System.Exception e)
            {
                error = e.Message;
                result = "error";
            }
            UpdateManager.GetInstance().DelayCallNextFrame((object arg) => {
                if (error != null) Logger.Log("http failed<" + url + ">: " + error);
                callback(arg);
            }, result);
        });
    }
}
