using Newtonsoft.Json;
using Ray.Common;
using Ray.Models.Models.Notifications;
using System.Collections.Specialized;

namespace Ray.Services.Api
{
    public class SendService
    {
        /// <summary>
        /// Returns true whenever PostJson does not throw. The success flag from the post is
        /// ignored, so a failed send still reports true.
        /// </summary>
        public bool SetSegments(SegmentModel segment)
        {
            try
            {
                var parameters = new ParamService
                {
                    Url = AppSettings.PostSegments,
                };
                var response = new Services().PostJson(parameters, JsonConvert.SerializeObject(segment));
                return true;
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
