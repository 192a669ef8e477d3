/*
 * Performs the HTTP calls behind the API wrappers: a GET and a form POST that deserialize JSON
 * into the caller's type, a form PUT that reports status in an ApiResponseModel, and a JSON POST
 * that yields a flag. ParamService carries the URL and the request headers into each call. Every
 * call builds its own client, so no state is shared between calls. Get and both POSTs catch every
 * exception and return a default, while Put catches only web errors.
 */
using Newtonsoft.Json;
using Ray.Models.Models.Api;
using Ray.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Ray.Services
{
    /// <summary>
    /// Request settings: the absolute URL to call and the headers to add. Header starts empty, so
    /// callers can leave it unset.
    /// </summary>
    public class ParamService
    {
        public string Url { get; set; }

        public Dictionary<string, string> Header = new Dictionary<string, string>();
    }

    public class Services : IServices
    {
        /// <summary>
        /// Returns default(T), which is null for reference types, when the status is an error, the
        /// connection or URL fails, the body is empty or the JSON doesn't parse. WebClient throws
        /// on error statuses, so those land in the catch.
        /// </summary>
        public T Get<T>(ParamService parameters)
        {
            try
            {
                // UTF-8 decoding keeps non-ASCII text in the JSON intact.
                using (var client = new WebClient
                {
                    Encoding = Encoding.UTF8,
                })
                {
                    // Header values are added as given; for example, UserService sends
                    // "Authorization: Bearer <token>".
                    foreach (var key in parameters.Header.Keys)
                        client.Headers.Add(key, parameters.Header[key]);
                    var response = client.DownloadString(parameters.Url);
                    if (!string.IsNullOrEmpty(response))
                    {
                        return JsonConvert.DeserializeObject<T>(response);
                    }
                    else
                        return default(T);
                }

            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Sends data as a form-encoded body. Returns the deserialized body, default(T) when the call
        /// fails, and default(T) or "" for a string when the body is empty.
        /// </summary>
        public T Post<T>(ParamService param, NameValueCollection data)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(param.Url);
                var postData = "";


                if (param.Header != null)
                {
                    foreach (var header in param.Header)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }

                foreach (string key in data.Keys)
                {
                    postData += "&" + key + "=" + Uri.EscapeDataString(data[key] ?? string.Empty);
                }

                // Once the values are escaped, the body is ASCII, and ContentLength must match the
                // number of bytes written to the request stream.
                byte[] postBytes = Encoding.ASCII.GetBytes(postData);

                request.Method = "POST";

                request.ContentType = "application/x-www-form-urlencoded";

                request.ContentLength = postBytes.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postBytes, 0, postBytes.Length);
                }

                // GetResponse throws a WebException for error statuses, which the catch below
                // handles.
                var responseObject = (HttpWebResponse)request.GetResponse();
                using (var responseStream = responseObject.GetResponseStream())
                using (var reader = new StreamReader(responseStream))
                {
                    var finalResponse = reader.ReadToEnd();
                    if (!string.IsNullOrEmpty(finalResponse))
                    {
                        return JsonConvert.DeserializeObject<T>(finalResponse);
                    }
                    else
                        // An empty body is a success; a string caller gets "" to tell it from a failure.
                        return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
                }
            }
            catch (WebException ex)
            {
                // Handles an error status that came with a response. For a 400 or 500, the body is
                // parsed as T, so callers can receive the server's error object. Other statuses,
                // and bodies that fail to parse, give default(T).
                if (ex.Status == WebExceptionStatus.ProtocolError &&
                 ex.Response != null)
                {
                    // Disposed at the end of this if block, which releases the response.
                    using var resp = (HttpWebResponse)ex.Response;
                    var stream = resp.GetResponseStream();
                    if (resp.StatusCode == HttpStatusCode.BadRequest || resp.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        using (var sr = new StreamReader(stream, true))
                        {
                            try
                            {
                                return JsonConvert.DeserializeObject<T>(
                                       sr.ReadToEnd());
                            }
                            catch (Exception)
                            {
                                return default(T);
                            }
                        }
                    }
                }

                // Reached by network failures, such as timeouts or name resolution errors, and by
                // error statuses other than 400 or 500.
                return default(T);

            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Sends the json string as the body and returns true only for status 200, so a 201 or 204
        /// reply also gives false. Error statuses throw from GetResponse and, like any other
        /// exception, give false.
        /// </summary>
        public bool PostJson(ParamService param, string json)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(param.Url);
                request.ContentType = "application/json";
                request.Method = "POST";

                if (param.Header != null)
                {
                    foreach (var header in param.Header)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }

                // The writer must be closed before GetResponse so that the whole body has been
                // sent.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(json);
                }

                var httpResponse = (HttpWebResponse)request.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    else
                        return false;

                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike Post, only WebException is caught, so other exceptions, such as an invalid URL,
        /// reach the caller. A successful reply gives Success true, with the body, if any, in
        /// Result. A 400 gives Success false with the body in Result, and other failures return
        /// returnMessage as first constructed.
        /// </summary>
        public ApiResponseModel Put(ParamService param, NameValueCollection data)
        {
            // Starts as a new model, so a web error that is not a 400 still returns a non-null
            // result.
            var returnMessage = new ApiResponseModel();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(param.Url);
                var postData = "";

                if (param.Header != null)
                {
                    foreach (var header in param.Header)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }

                // Same form encoding as Post, leading "&" included.
                foreach (string key in data.Keys)
                {
                    postData += "&" + key + "=" + Uri.EscapeDataString(data[key] ?? string.Empty);
                }

                byte[] postBytes = Encoding.ASCII.GetBytes(postData);

                request.Method = "Put";

                request.ContentType = "application/x-www-form-urlencoded";

                request.ContentLength = postBytes.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postBytes, 0, postBytes.Length);
                }

                var responseObject = (HttpWebResponse)request.GetResponse();
                using (var responseStream = responseObject.GetResponseStream())
                using (var reader = new StreamReader(responseStream))
                {
                    var finalResponse = reader.ReadToEnd();

                    if (!string.IsNullOrEmpty(finalResponse))
                    {
                        returnMessage = new ApiResponseModel
                        {
                            StatusCode = HttpStatusCode.OK,
                            Success = true,
                            Result = finalResponse
                        };
                    }
                    else
                        returnMessage = new ApiResponseModel
                        {
                            StatusCode = HttpStatusCode.OK,
                            Success = true
                        };
                }

            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.ProtocolError &&
                    ex.Response != null)
                {
                    using var resp = (HttpWebResponse)ex.Response;
                    var stream = resp.GetResponseStream();
                    // Only a 400 body is read into Result; other statuses keep the initial model.
                    if (resp.StatusCode == HttpStatusCode.BadRequest)
                    {
                        using (var sr = new StreamReader(stream, true))
                        {
                            var finalResult = sr.ReadToEnd();

                            returnMessage = new ApiResponseModel
                            {
                                StatusCode = HttpStatusCode.InternalServerError,
                                Success = false,
                                Result = finalResult
                            };
                        }

                    }
                }
            }

            return returnMessage;
        }
    }
}
