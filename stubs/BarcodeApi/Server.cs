// Stand-in for the REST server that the app talks to (BarcodeApi and ApkFileApi at
// api.barcode-store.example), which can't be had here. A small working replacement on ASP.NET
// Core's own web server: only the endpoints that RestService calls, its data read from the JSON
// file named by --data, registrations and uploads kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BarcodeApi
{
    public class Account
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public Guid Key { get; set; }
    }

    public class Item
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string SecondaryCode { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    public class Partner
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }

    public class ScannedCode
    {
        public string Code { get; set; }
        public int Count { get; set; }
        public string PartnerId { get; set; }
    }

    public class Data
    {
        public List<Account> Accounts { get; set; } = new List<Account>();
        public List<Item> Items { get; set; } = new List<Item>();
        public List<Partner> Partners { get; set; } = new List<Partner>();
        public DateTime BarcodeTemplateDate { get; set; }
        public DateTime PartnerTemplateDate { get; set; }
        public string Version { get; set; }
        /// <summary>The APK file that the download serves, relative to the data file.</summary>
        public string ApkFile { get; set; }
        /// <summary>Every list received by AddBarcodes, in order.</summary>
        public List<List<ScannedCode>> Uploads { get; } = new List<List<ScannedCode>>();
    }

    public static class Server
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// The server for the data file given as --data; --urls sets where it listens.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var path = Path.GetFullPath(builder.Configuration["data"]);
            var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), json);
            builder.Services.AddSingleton(data);
            var app = builder.Build();

            Account Find(Func<Account, bool> match)
            {
                lock (data)
                {
                    return data.Accounts.FirstOrDefault(match);
                }
            }
            IResult ForKey(Guid key, Func<object> answer)
                => Find(a => a.Key == key) == null ? Results.Unauthorized() : Results.Json(answer());

            var api = app.MapGroup("/BarcodeApi");
            api.MapGet("GetKey/{email}/{password}", (string email, string password)
                => Find(a => a.Email == email && a.Password == password)?.Key.ToString() ?? "");
            api.MapGet("VerifyKey/{email}/{password}", (string email, string password)
                => Find(a => a.Email == email && a.Password == password) != null);
            api.MapGet("VerifyKey/{key}", (Guid key) => Find(a => a.Key == key) != null);
            api.MapGet("Register/{name}/{email}/{password}", (string name, string email, string password) =>
            {
                lock (data)
                {
                    if (data.Accounts.Any(a => a.Email == email))
                    {
                        return false;
                    }
                    data.Accounts.Add(new Account { Name = name, Email = email, Password = password, Key = Guid.NewGuid() });
                    return true;
                }
            });
            api.MapGet("GetLatestBarcodeTemplateDate/{key}", (Guid key) => ForKey(key, () => data.BarcodeTemplateDate));
            api.MapGet("GetBarcodesCount/{key}", (Guid key) => ForKey(key, () => data.Items.Count));
            api.MapGet("GetBarcodesWithOffset/{key}/{size}/{page}", (Guid key, int size, int page)
                => ForKey(key, () => data.Items.Skip(size * page).Take(size)));
            api.MapGet("GetLatestPartnerTemplateDate/{key}", (Guid key) => ForKey(key, () => data.PartnerTemplateDate));
            api.MapGet("GetPartnersCount/{key}", (Guid key) => ForKey(key, () => data.Partners.Count));
            api.MapGet("GetPartnersWithOffset/{key}/{size}/{page}", (Guid key, int size, int page)
                => ForKey(key, () => data.Partners.Skip(size * page).Take(size)));
            api.MapPost("AddBarcodes", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                if (!Guid.TryParse(form["key"], out var key) || Find(a => a.Key == key) == null)
                {
                    return Results.Unauthorized();
                }
                List<List<ScannedCode>> lists;
                try
                {
                    lists = JsonSerializer.Deserialize<List<List<ScannedCode>>>(form["barcodes"].ToString(), json);
                }
                catch (JsonException)
                {
                    return Results.BadRequest();
                }
                lock (data)
                {
                    foreach (var list in lists)
                    {
                        data.Uploads.Add(list);
                        Console.WriteLine("upload from " + key + ": " + string.Join(", ", list.Select(c => c.Code + " x" + c.Count + " (partner " + (c.PartnerId ?? "-") + ")")));
                    }
                }
                return Results.Ok();
            });

            var apk = app.MapGroup("/ApkFileApi");
            apk.MapGet("GetLatestVersion", () => data.Version);
            apk.MapGet("GetLatestApk", (HttpRequest request) => request.Scheme + "://" + request.Host + "/ApkFileApi/Download");
            apk.MapGet("Download", () => Results.File(Path.Combine(Path.GetDirectoryName(path), data.ApkFile), "application/vnd.android.package-archive"));
            return app;
        }
    }
}
