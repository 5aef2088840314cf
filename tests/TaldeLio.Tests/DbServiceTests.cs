/*
 * Checks DbService directly on database files in the temp folder. The tests cover scanning codes
 * into lists, changing quantities, grouping lists, replacing or appending the item and partner
 * templates, and storing API keys. xUnit builds a new class instance for each test, so each test
 * starts with its own empty file. The other test classes use NewPath as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using Xunit;

namespace TaldeLio.Tests
{
    public class DbServiceTests
    {
        public static string NewPath() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        /// <summary>
        /// One new file per test instance, so no test sees another test's rows.
        /// </summary>
        private readonly DbService _db = new DbService(NewPath());

        private static BarcodeList Item(string code, string secondary, string name, decimal price)
            => new BarcodeList { Code = code, SecondaryCode = secondary, Name = name, Price = price, Added = DateTime.Now };

        [Fact]
        public async Task AddCodeNamesFromCatalogueAndRaisesCountOnRepeat()
        {
            await _db.UpdateBarcodeTemplateAsync(new List<BarcodeList> { Item("111", "S111", "Mlieko", 1.2m) });

            // The first element reports success and the second reports whether the code was new to
            // the list. 111 and S111 resolve to the same catalogue item but are stored as separate
            // rows, and repeating 111 gives (true, false).
            Assert.Equal((true, true), await _db.AddCodeAsync("111", "0001P1"));
            Assert.Equal((true, true), await _db.AddCodeAsync("S111", "0001P1"));
            Assert.Equal((true, true), await _db.AddCodeAsync("999", "0001P1"));
            Assert.Equal((true, false), await _db.AddCodeAsync("111", "0001P1"));

            var byCode = await _db.GetBarcodeAsync("111", "0001P1");
            // The list id 0001P1 carries the partner code after the four-digit number, so the row
            // gets PartnerId P1; its count is 2 after the repeat.
            Assert.Equal(("Mlieko", 1.2m, 2, "P1"), (byCode.Name, byCode.Price, byCode.Count, byCode.PartnerId));
            var bySecondary = await _db.GetBarcodeAsync("S111", "0001P1");
            Assert.Equal(("Mlieko", 1.2m), (bySecondary.Name, bySecondary.Price));
            var unknown = await _db.GetBarcodeAsync("999", "0001P1");
            // A code missing from the catalogue uses itself as the name and 0 as the price.
            Assert.Equal(("999", 0m), (unknown.Name, unknown.Price));
            // Lists are kept apart: 111 is not in list 0002 yet.
            Assert.Null((await _db.GetBarcodeAsync("111", "0002")));
            await _db.AddCodeAsync("111", "0002");
            // A list id with nothing after the number gives a row with no partner.
            Assert.Null((await _db.GetBarcodeAsync("111", "0002")).PartnerId);
        }

        [Fact]
        public async Task QuantitiesChangeAndRowGoesAtZero()
        {
            await _db.AddCodeAsync("111", "0001");
            await _db.AddCodeAsync("222", "0001");

            // Each change returns true only when the row exists. Taking the last unit deletes the
            // row rather than leaving a count of zero.
            Assert.True(await _db.AddQuantityAsync("111", "0001"));
            Assert.Equal(2, (await _db.GetBarcodeAsync("111", "0001")).Count);
            Assert.True(await _db.TakeQuantityAsync("111", "0001"));
            Assert.Equal(1, (await _db.GetBarcodeAsync("111", "0001")).Count);
            Assert.True(await _db.TakeQuantityAsync("111", "0001"));
            Assert.Null(await _db.GetBarcodeAsync("111", "0001"));

            Assert.True(await _db.SetQuantityAsync(7, "222", "0001"));
            Assert.Equal(7, (await _db.GetBarcodesAsync("0001")).Single().Count);
            // A negative quantity removes the row just as zero does.
            Assert.True(await _db.SetQuantityAsync(-1, "222", "0001"));
            Assert.Empty(await _db.GetBarcodesAsync("0001"));

            // Code 333 was never added, so all three calls report false.
            Assert.False(await _db.AddQuantityAsync("333", "0001"));
            Assert.False(await _db.TakeQuantityAsync("333", "0001"));
            Assert.False(await _db.SetQuantityAsync(1, "333", "0001"));
        }

        [Fact]
        public async Task SingleCodeIsStoredChangedAndRemoved()
        {
            // Separate DbService instances on one path show that each change is written to the
            // file and not only held in memory.
            var path = NewPath();
            var db = new DbService(path);
            await db.SaveItemAsync(new Barcode { CodeId = "10001", Code = "1", ListId = "0001", Count = 3 });
            await db.SaveItemAsync(new Barcode { CodeId = "20001", Code = "2", ListId = "0001", Count = 1 });

            var first = await db.GetBarcodeAsync("1", "0001");
            first.Count = 5;
            await db.UpdateBarcodeAsync(first);
            Assert.Equal(5, (await new DbService(path).GetBarcodeAsync("1", "0001")).Count);

            first.Count = 0;
            // Updating to a count of 0 deletes the row.
            await db.UpdateBarcodeAsync(first);
            Assert.Null(await new DbService(path).GetBarcodeAsync("1", "0001"));

            await db.DeleteItemAsync(await db.GetBarcodeAsync("2", "0001"));
            Assert.Empty(await new DbService(path).GetBarcodesAsync());
        }

        [Fact]
        public async Task ListsAreGroupedWithPartnerNameOrNumber()
        {
            await _db.UpdatePartnerTemplateAsync(new List<Partner> { new Partner { Name = "Acme", Code = "P1", Added = DateTime.Now } });
            await _db.AddCodeAsync("1", "0001");
            await _db.AddCodeAsync("1", "0002P1");
            await _db.AddCodeAsync("2", "0002P1");

            // Sorting by Id puts 0001 first. The list without a partner gets a numbered name
            // ending in ". zoznam", and the partner list takes the partner's name.
            var lists = (await _db.GetBarcodeArraysAsync()).OrderBy(a => a.Id).ToList();

            Assert.Equal(2, lists.Count);
            Assert.Equal(("0001", 1, null, null), (lists[0].Id, lists[0].Count, lists[0].PartnerId, lists[0].PartnerName));
            Assert.EndsWith(". zoznam", lists[0].Name);
            Assert.Equal(("0002P1", "Acme", 2, "P1", "Acme"), (lists[1].Id, lists[1].Name, lists[1].Count, lists[1].PartnerId, lists[1].PartnerName));

            // Three code rows were stored, one in 0001 and two in 0002P1, and the call reports 3.
            Assert.Equal(3, await _db.DeleteDatabaseAsync());
            Assert.Empty(await _db.GetBarcodeArraysAsync());
        }

        [Fact]
        public async Task TemplatesAreReplacedOrAppended()
        {
            // With no template rows, the latest date is DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, await _db.LatestBarcodeTemplateAsync());
            await _db.UpdateBarcodeTemplateAsync(new List<BarcodeList> { Item("1", null, "A", 1), Item("2", null, "B", 1) });
            // Update replaces the whole table, so item 1 from the first call is gone afterwards;
            // Append keeps what is already there.
            await _db.UpdateBarcodeTemplateAsync(new List<BarcodeList> { Item("3", null, "C", 1) });
            var appended = Item("4", null, "D", 1);
            appended.Added = DateTime.Now.AddDays(1);
            await _db.AppendBarcodeTemplateAsync(new List<BarcodeList> { appended });

            Assert.Null(await _db.GetItemNameAndPriceAsync("1"));
            Assert.Equal("C", (await _db.GetItemNameAndPriceAsync("3")).Name);
            Assert.Equal("D", (await _db.GetItemNameAndPriceAsync("4")).Name);
            // The latest date is the largest Added value, here the appended item's date, one day
            // ahead.
            Assert.Equal(appended.Added, await _db.LatestBarcodeTemplateAsync());

            var partner = new Partner { Name = "Bistro", Code = "P2", Added = DateTime.Now.AddDays(1) };
            await _db.UpdatePartnerTemplateAsync(new List<Partner> { new Partner { Name = "Acme", Code = "P1", Added = DateTime.Now } });
            await _db.AppendPartnerTemplateAsync(new List<Partner> { partner });
            Assert.Equal(partner.Added, await _db.LatestPartnerTemplateAsync());
        }

        [Fact]
        public async Task KeysAreStoredLoggedInAndOut()
        {
            var key = new ApiKey { Id = Guid.NewGuid(), Email = "a@b.sk" };
            Assert.True(await _db.CreateApiKeyAsync(key));
            // The created key has Logged left false, so no key counts as logged in yet.
            Assert.Null(await _db.GetLoggedUserKeyAsync());

            // Update finds the key by Id and overwrites its email and logged state; an unknown Id
            // gives false.
            Assert.True(await _db.UpdateApiKeyAsync(new ApiKey { Id = key.Id, Email = "c@d.sk", Logged = true }));
            var logged = await _db.GetLoggedUserKeyAsync();
            Assert.Equal((key.Id, "c@d.sk"), (logged.Id, logged.Email));
            Assert.Equal("c@d.sk", (await _db.GetApiKeyAsync(key.Id)).Email);

            Assert.True(await _db.LogOutAsync(logged));
            Assert.Null(await _db.GetLoggedUserKeyAsync());
            // Logging out with no key succeeds, while a key that is not in the table gives false.
            Assert.True(await _db.LogOutAsync(null));
            Assert.False(await _db.LogOutAsync(new ApiKey { Id = Guid.NewGuid() }));
            Assert.False(await _db.UpdateApiKeyAsync(new ApiKey { Id = Guid.NewGuid() }));
        }
    }
}
