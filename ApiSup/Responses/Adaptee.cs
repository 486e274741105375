/*
 * Sends HTTP requests and hands back the response body as a string: one GET, and three POSTs that
 * serialize a model to JSON first. Every method sets the process-wide ServicePointManager options,
 * creates its own HttpClient and disposes it when the call finishes. The GET logs a failure and
 * then rethrows it. The POSTs read the body whatever the status code and return an empty string
 * only when no response object comes back.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ApiSup.Models;
using Newtonsoft.Json;

namespace ApiSup.Responses
{
    class Adaptee {
        public async Task<String> SpecificRequest(String url)
        {
            // Only add if secure 
            System.Net.ServicePointManager.Expect100Continue = true;
            // ServicePointManager is static, so this OR of flags sets the allowed protocols for
            // every later connection in the process, not just this call.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            using (var client = new HttpClient())
            {
                // When these 20 seconds pass, GetStringAsync throws TaskCanceledException, which
                // is caught below.
                client.Timeout = TimeSpan.FromSeconds(20);  // Timeout is 20s
                // Built outside the try, so a malformed or relative url throws UriFormatException
                // to the caller without being logged.
                var uri = new Uri(url);

                try
                {
                    // GetStringAsync throws HttpRequestException for a non-success status code, so
                    // a 404 never reaches the caller as a string.
                    return await client.GetStringAsync(uri);
                }
                
                catch (HttpRequestException ex)
                {
                    // Only failures with an inner exception are logged; an HttpRequestException
                    // without one is rethrown with no log entry.
                    if(ex.InnerException != null)
                    {
                        Logger.Write("SpecificRequest GetStringAsync HttpRequestException: " + ex.Message
                            + " InnerException: " + ex.InnerException.Message, false);
                    }

                    throw ex;   // Any exception must be rethrow for the client to handle for UX on what to do next
                }
                catch (TaskCanceledException ex)
                {
                    // The same exception type also covers the 20-second timeout set above.
                    Logger.Write("SpecificRequest GetStringAsync TaskCanceledException: " + ex.Message
                            + " StackTrace: " + ex.StackTrace, false);
                    throw ex;
                }
                catch (Exception ex)
                {
                    Logger.Write("SpecificRequest GetStringAsync Exception: " + ex.Message
                            + " StackTrace: " + ex.StackTrace, false);
                    throw ex;
                }
            }
        }

        public async Task<String> ActivateRequest(String url, KeyActivateModel keyActivateModel)
        {
            // Only add if secure 
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            // Newtonsoft default settings apply, so a null model is sent as the JSON literal null.
            var postData = new StringContent(JsonConvert.SerializeObject(keyActivateModel), Encoding.UTF8, "application/json");

            string jsonString = string.Empty;

            using (var client = new HttpClient())
            {
                var uri = new Uri(url);
                // No timeout is set here, so HttpClient's default of 100 seconds applies.
                // PostAsync does not throw on an error status; the error body is read and returned
                // like a success.
                var response = await client.PostAsync(uri, postData);

                if (response != null)
                {
                    jsonString = await response.Content.ReadAsStringAsync();
                }
            }

            // Stays empty only when PostAsync returned null.
            return jsonString;
        }


        /// <summary>
        /// Follows the same post-and-read steps as ActivateRequest, with an InstallStatsModel
        /// payload.
        /// </summary>
        public async Task<String> InstallStatsPost(String url, InstallStatsModel installStatsModel)
        {
            // Only add if secure 
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            
            var postData = new StringContent(JsonConvert.SerializeObject(installStatsModel), Encoding.UTF8, "application/json");
            
            string jsonString = string.Empty;

            using (var client = new HttpClient())
            {
                var uri = new Uri(url);
                var response = await client.PostAsync(uri, postData);

                if (response != null)
                {
                    jsonString = await response.Content.ReadAsStringAsync();
                }
            }

            return jsonString;
        }

        /// <summary>
        /// Follows the same steps again, with a Statistics payload and no timeout or status check.
        /// </summary>
        public async Task<String> StatisticsPost(String url, Statistics statisticsModel)
        {
            // Only add if secure 
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            var postData = new StringContent(JsonConvert.SerializeObject(statisticsModel), Encoding.UTF8, "application/json");

            string jsonString = string.Empty;

            using (var client = new HttpClient())
            {
                var uri = new Uri(url);
                var response = await client.PostAsync(uri, postData);

                if (response != null)
                {
                    jsonString = await response.Content.ReadAsStringAsync();
                }
            }

            return jsonString;
        }

    }
}
