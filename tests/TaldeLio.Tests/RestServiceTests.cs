/*
 * Calls RestService against the local server from Api, with a fresh database file for each test.
 * The tests cover getting keys, registering and verifying accounts, fetching and checking the item
 * and partner templates, posting code lists and checking for a newer app version. LoggedInAsync
 * stores the shared key as logged in before it builds the service, for the tests that act as the
 * test account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TaldeLio.Core;
using TaldeLio.Core.DTOs;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using Xunit;

namespace TaldeLio.Tests
{
    public class RestServiceTests
    {
        private readonly string _path = DbServiceTests.NewPath();

        private async Task<RestService> LoggedInAsync()
        {
            await new DbService(_path).CreateApiKeyAsync(new ApiKey { Id = Api.Key, Email = "test@firma.sk", Logged = true });
            return new RestService(Api.Key, new DbService(_path));
        }

        [Fact]
        public async Task KeyIsGivenForRightCredentialsOnly()
        {
            var rest = new RestService(null, new DbService(_path));
            Assert.Null(await rest.GetKeyAsync("test@firma.sk", "zle"));
            // With no key given and a failed login, ReturnApiKey gives Guid.Empty; a correct login
            // sets it.
            Assert.Equal(Guid.Empty, rest.ReturnApiKey());
            Assert.Equal(Api.Key, await rest.GetKeyAsync("test@firma.sk", "heslo"));
            Assert.Equal(Api.Key, rest.ReturnApiKey());
        }

        [Fact]
        public async Task RegisteredAccountGetsVerifiedKey()
        {
            var rest = new RestService(null, new DbService(_path));
            var email = Guid.NewGuid() + "@firma.sk";

            // A random email keeps this account apart from the others on the server. Verification
            // works by credentials or by key, and a second registration with the same email fails.
            Assert.True(await rest.RegisterAsync("Nový", email, "tajne?1"));
            var key = await rest.GetKeyAsync(email, "tajne?1");
            Assert.NotNull(key);
            Assert.True(await rest.VerifyAsync(email, "tajne?1"));
            Assert.False(await rest.VerifyAsync(email, "tajne?2"));
            Assert.True(await rest.VerifyAsync(key.Value));

            Assert.False(await rest.RegisterAsync("Iný", email, "ine"));
            Assert.False(await rest.VerifyAsync(email, "zle"));
            Assert.False(await rest.VerifyAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task TemplatesAreFetchedPageByPageAndCheckedEachAgainstItsTable()
        {
            var rest = await LoggedInAsync();
            // Before any fetch, the check fails on the empty local table.
            Assert.False(await rest.CheckBarcodeTemplatesAsync());

            Assert.True(await rest.GetBarcodeTemplatesAsync());
            var codes = new BarcodeDbContext(_path).BarcodeList.Select(b => b.Code).ToList();
            Assert.Equal(1200, codes.Count);
            // 1200 distinct codes show that all three pages were fetched and that none was
            // repeated.
            Assert.Equal(1200, codes.Distinct().Count());
            Assert.True(await rest.CheckBarcodeTemplatesAsync());
            // Each check looks at its own table: the items are in, but the partners are not yet.
            Assert.False(await rest.CheckPartnerTemplatesAsync());

            Assert.True(await rest.GetPartnerTemplatesAsync());
            Assert.Equal(new[] { "Acme", "Bistro" }, (await new DbService(_path).GetPartnersAsync()).Select(p => p.Name));
            Assert.True(await rest.CheckPartnerTemplatesAsync());
        }

        [Fact]
        public async Task CodesArePostedForKnownKeyOnly()
        {
            var codes = new List<List<BarcodeDto>>
            {
                new List<BarcodeDto> { new BarcodeDto { Code = "111", Count = 2, PartnerId = "P1" } },
                new List<BarcodeDto> { new BarcodeDto { Code = "222", Count = 1 } }
            };
            var before = Api.Data.Uploads.Count;

            Assert.True(await (await LoggedInAsync()).PostCodesAsync(codes));
            // Each inner list becomes one upload; an empty partner shows up as the trailing space
            // in "222 1 ".
            Assert.Equal(new[] { "111 2 P1", "222 1 " }, Api.Data.Uploads.Skip(before).Select(l => l.Single()).Select(c => c.Code + " " + c.Count + " " + c.PartnerId));

            Assert.False(await new RestService(Guid.NewGuid(), new DbService(_path)).PostCodesAsync(codes));
            // With an unknown key, nothing new is uploaded.
            Assert.Equal(before + 2, Api.Data.Uploads.Count);
        }

        [Fact]
        public async Task NewVersionIsToldAndItsApkAddressGiven()
        {
            var rest = new RestService(null, new DbService(_path));
            // The server reports 1.0, so the same version is not newer and an older one is.
            Assert.False(await rest.CheckForNewVersion("1.0"));
            Assert.True(await rest.CheckForNewVersion("0.9"));
            // The APK address is built from the app's fixed base address, not from the local
            // server's port.
            Assert.Equal("http://api.barcode-store.example/ApkFileApi/Download", await rest.GetNewApkUrlAsync());
        }
    }
}
