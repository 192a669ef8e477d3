// Stand-in of the site's HTTP API and its Solr search, so that the app and the services can run
// without the real servers. Every answer is computed from data.json and the request; what is
// written (users, tokens, segments) lives in memory until the server stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RayApi
{
    public class ApiServer : IDisposable
    {
        static readonly string[] Cores = { "news", "node", "layoutinstance", "gallery", "printedition" };
        static readonly string[] ProfileFields = { "Email", "FirstName", "LastName", "Address", "CellPhone", "Country", "State", "City", "Neighborhood", "ZipCode", "Description", "IdentificationNumber", "Reference" };

        readonly JsonObject data;
        readonly JsonArray users;
        readonly Dictionary<string, JsonObject> tokens = new Dictionary<string, JsonObject>();
        WebApplication app;

        /// <summary>
        /// The address it listens on, ending in "/".
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// The segments saved so far, by UserId.
        /// </summary>
        public Dictionary<string, JsonObject> Segments { get; } = new Dictionary<string, JsonObject>();

        public static void Main(string[] args)
        {
            using (var server = Start(args.Length > 0 ? args[0] : "http://localhost:5080"))
            {
                Console.WriteLine("RayApi escucha en " + server.Url);
                server.app.WaitForShutdown();
            }
        }

        /// <summary>
        /// Starts a server over a fresh copy of data.json; port 0 takes a free port.
        /// </summary>
        public static ApiServer Start(string url)
        {
            var server = new ApiServer(url);
            server.Url = server.app.Urls.First().TrimEnd('/') + "/";
            return server;
        }

        ApiServer(string url)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
            users = data["users"].AsArray();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            app = builder.Build();
            Map();
            app.Start();
        }

        public IEnumerable<JsonObject> Users
        {
            get { lock (users) return users.Select(u => u.AsObject()).ToList(); }
        }

        void Map()
        {
            app.MapGet("/", () => "RayApi");
            app.MapGet("/solr/{core}/select", (string core, HttpRequest r) =>
            {
                if (!Cores.Contains(core)) return Results.NotFound();
                try
                {
                    return Json(Solr.Select(data[core].AsArray(), r.Query["q"], r.Query["sort"], r.Query["start"], r.Query["rows"]));
                }
                catch (FormatException e)
                {
                    return Results.BadRequest(e.Message);
                }
            });

            app.MapPost("/token", async (HttpRequest r) =>
            {
                var form = await r.ReadFormAsync();
                var user = FindUser(form["username"]);
                // A wrong grant_type is answered here with invalid_grant, where OAuth 2.0 names
                // that error unsupported_grant_type. A success carries access_token alone, without
                // the token_type that an OAuth 2.0 token response must include. It has no expiry,
                // since a token stays in the dictionary until the server stops.
                if (form["grant_type"] != "password" || user == null || (string)user["Password"] != form["password"])
                    return Results.BadRequest(new { error = "invalid_grant" });
                return Results.Ok(new { access_token = NewToken(user) });
            });
            app.MapGet("/api/account/userinfo", (HttpRequest r) => UserOf(r) is JsonObject user ? Json(Public(user)) : Results.Unauthorized());
            app.MapPut("/api/account/profile", async (HttpRequest r) =>
            {
                var user = UserOf(r);
                if (user == null) return Results.Unauthorized();
                var form = await r.ReadFormAsync();
                if (string.IsNullOrWhiteSpace(form["FirstName"]) || !IsEmail(form["Email"]))
                    return Results.BadRequest("El nombre y un correo válido son obligatorios");
                lock (users)
                {
                    foreach (var field in ProfileFields.Where(f => form.ContainsKey(f)))
                        user[field] = (string)form[field];
                }
                return Json(Public(user));
            });
            app.MapPost("/api/account/register", async (HttpRequest r) =>
            {
                var form = await r.ReadFormAsync();
                lock (users)
                {
                    if (!IsEmail(form["Email"])) return Results.BadRequest("El correo no es válido");
                    if (FindUser(form["Email"]) != null) return Results.BadRequest("El correo ya está registrado");
                    if (form["Password"] != form["ConfirmPassword"]) return Results.BadRequest("Las contraseñas no coinciden");
                    users.Add(new JsonObject
                    {
                        ["Id"] = users.Max(u => (int)u["Id"]) + 1,
                        ["Email"] = (string)form["Email"],
                        ["Password"] = (string)form["Password"],
                        ["FirstName"] = (string)form["FirstName"],
                        ["LastName"] = (string)form["LastName"],
                        ["Gender"] = int.TryParse(form["Gender"], out var gender) ? gender : null,
                        ["FacebookId"] = (string)form["FacebookId"],
                        ["HasRegistered"] = true,
                        ["CreationDate"] = DateTime.Now.ToString("s")
                    });
                }
                return Results.Ok();
            });
            app.MapPost("/api/account/forgotpassword", () => Results.Ok());
            app.MapPost("/api/account/externallogin", async (HttpRequest r) =>
            {
                var form = await r.ReadFormAsync();
                var user = FindUser(form["email"]);
                if (user == null || string.IsNullOrEmpty(form["facebookId"]) || (string)user["FacebookId"] != form["facebookId"])
                    return Results.BadRequest(new { error = "invalid_grant" });
                return Results.Ok(new { access_token = NewToken(user) });
            });

            app.MapPost("/api/notifications/segments", async (HttpRequest r) =>
            {
                var segment = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()) as JsonObject;
                var userId = (string)segment?["UserId"];
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty((string)segment["AppId"])) return Results.BadRequest();
                lock (Segments) Segments[userId] = segment;
                return Results.Ok();
            });

            app.MapGet("/api/menu/{id}", (int id) => data["menus"].AsArray().FirstOrDefault(m => (int)m["Id"] == id) is JsonNode menu ? Json(menu) : Results.NotFound());
            app.MapGet("/api/header", () => Json(data["header"]));
            app.MapGet("/api/theme", () => Json(new JsonObject { ["Data"] = new JsonObject { ["Structure"] = data["theme"].ToJsonString() } }));
            app.MapGet("/api/app/version", () => Json(data["appVersion"]));
            app.MapGet("/api/weather/cities", () => Json(new JsonArray(data["weather"].AsObject().Select(c => (JsonNode)c.Key).ToArray())));
            app.MapGet("/api/weather", (string city) =>
            {
                if (!(data["weather"][city ?? ""] is JsonArray days)) return Results.NotFound();
                var spanish = CultureInfo.GetCultureInfo("es");
                return Json(new JsonArray(days.Select(d =>
                {
                    var day = d.DeepClone().AsObject();
                    var date = DateTime.Today.AddDays((int)day["DaysFromToday"]);
                    day["DayAndDate"] = date.ToString("s");
                    day["DayOfWeek"] = spanish.DateTimeFormat.GetDayName(date.DayOfWeek);
                    return (JsonNode)day;
                }).ToArray()));
            });
        }

        static IResult Json(JsonNode node)
        {
            return Results.Text(node.ToJsonString(), "application/json");
        }

        static bool IsEmail(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        JsonObject FindUser(string email)
        {
            lock (users) return users.Select(u => u.AsObject()).FirstOrDefault(u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase));
        }

        string NewToken(JsonObject user)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (tokens) tokens[token] = user;
            return token;
        }

        JsonObject UserOf(HttpRequest request)
        {
            var header = (string)request.Headers.Authorization;
            // The scheme must be written exactly as "Bearer" followed by one space, although HTTP
            // treats authentication scheme names without regard to case. The rest of the header
            // must be the token exactly as NewToken gave it.
            lock (tokens) return header != null && header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var user) ? user : null;
        }

        static JsonObject Public(JsonObject user)
        {
            var copy = user.DeepClone().AsObject();
            copy.Remove("Password");
            return copy;
        }

        public void Dispose()
        {
            app.StopAsync().Wait();
        }
    }
}
