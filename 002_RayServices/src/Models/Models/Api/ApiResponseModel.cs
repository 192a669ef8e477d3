/*
 * An API call's outcome: its HTTP status, a success flag and the raw result text.
 */
using System.Net;

namespace Ray.Models.Models.Api
{
    public class ApiResponseModel
    {
        public HttpStatusCode StatusCode { get; set; }
        public bool Success { get; set; }
        public string Result { get; set; }
    }
}
