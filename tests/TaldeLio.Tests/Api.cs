/*
 * Starts one local web server for the whole test run, fed from a JSON data file written to a
 * temporary folder, and points every HttpClient at it through the default proxy. Other tests read
 * Key to log in, and read or change the live Data to check uploads or the version the server
 * reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using BarcodeApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TaldeLio.Tests
{
    /// <summary>
    /// The REST stand-in on a free loopback port, with the tests' own data: one account, 1200 items
    /// (three pages), two partners; the app's constant addresses reach it through the proxy setting.
    /// </summary>
    public static class Api
    {
        public static readonly Guid Key = Guid.NewGuid();
        public static readonly Data Data;

        /// <summary>
        /// Runs once, on the first use of Key or Data, and blocks until the server is listening.
        /// </summary>
        static Api()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var data = new Data
            {
                Accounts = { new Account { Name = "Test", Email = "test@firma.sk", Password = "heslo", Key = Key } },
                Partners = { new BarcodeApi.Partner { Name = "Acme", Code = "P1" }, new BarcodeApi.Partner { Name = "Bistro", Code = "P2" } },
                BarcodeTemplateDate = new DateTime(2019, 5, 2),
                PartnerTemplateDate = new DateTime(2019, 5, 2),
                Version = "1.0",
                ApkFile = "app.apk"
            };
            data.Items.AddRange(Enumerable.Range(0, 1200).Select(i => new Item { Id = Guid.NewGuid(), Code = "C" + i, SecondaryCode = "S" + i, Name = "Item " + i, Price = i }));
            File.WriteAllText(Path.Combine(dir, "data.json"), JsonSerializer.Serialize(data));
            File.WriteAllText(Path.Combine(dir, "app.apk"), "apk");
            // Port 0 lets the system pick a free port, and app.Urls then reports the bound address
            // that the proxy setting uses.
            var app = Server.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", Path.Combine(dir, "data.json") });
            app.StartAsync().Wait();
            // This is the running server's own Data service, so changes made through it show up in
            // what the server serves.
            Data = app.Services.GetRequiredService<Data>();
            HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
        }
    }
}
