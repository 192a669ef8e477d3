/*
 * Posts notification segments to their endpoint as a JSON body and reports acceptance as a bool;
 * any exception, from serialization or from the request, becomes false.
 */
using Newtonsoft.Json;
using Ray.Common;
using Ray.Models.Models.Notifications;
using System.Collections.Specialized;

namespace Ray.Services.Api
{
    public class SendService
    {
        /// <summary>
        /// Returns the post's result: true only when the server accepted the segments.
        /// </summary>
        public bool SetSegments(SegmentModel segment)
        {
            try
            {
                var parameters = new ParamService
                {
                    Url = AppSettings.PostSegments,
                };
                // Json.NET serializes the whole SegmentModel, and PostJson is true only for status
                // 200.
                return new Services().PostJson(parameters, JsonConvert.SerializeObject(segment));
            }
            catch
            {
                return false;
            }

        }

        private NameValueCollection ParseSegmentsToPost(SegmentModel segments)
        {
            return new NameValueCollection();
        }
    }
}
