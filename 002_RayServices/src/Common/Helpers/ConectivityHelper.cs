using System.Net;

namespace Ray.Common.Helpers
{
    public static class ConectivityHelper
    {
        /// <summary>
        /// Asks the API's address; any answer, even an error status, means it can be reached.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadString(AppSettings.ApiUrl);
                    return true;
                }
            }
            catch (WebException ex)
            {
                return ex.Response != null;
            }
        }
    }
}
