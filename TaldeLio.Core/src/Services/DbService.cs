/*
 * Stores scanned barcodes, price and name templates, partners and login keys in an Entity
 * Framework Core database. The constructor applies migrations and reads the logged-in key's id
 * once. Most queries then filter by that id, so a login or logout after construction is not seen
 * by this instance. AddCodeAsync and the quantity methods find a row with GetBarcodeAsync, change
 * the count on that tracked entity and save it. A count at or below zero deletes the row. The
 * template and partner update methods clear the whole table before inserting.
 */
using System;
using System.Threading.Tasks;
using TaldeLio.Core.Model;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using TaldeLio.Core.Services.Interface;

namespace TaldeLio.Core.Services
{
	public class DbService : IDbService
	{
		#region fields & props

		/// <summary>
		/// This instance creates the context and every method shares it. Entities read without
		/// AsNoTracking stay tracked, so changing them and then calling SaveChangesAsync writes the
		/// change.
		/// </summary>
		private readonly BarcodeDbContext _db;
		/// <summary>
		/// Set only in the constructor. It is null when no ApiKey is flagged Logged.
		/// </summary>
		private Guid? _apiKeyId;

		#endregion
		
		/// <summary>
		/// The path goes to BarcodeDbContext. Migrate runs before the first query so the tables
		/// exist when the logged-in key is read.
		/// </summary>
		public DbService(string path)
		{
			_db = new BarcodeDbContext(path);
			_db.Database.Migrate();
			// With no logged-in key, _apiKeyId stays null and the ApiKeyId filters match only rows
			// whose key is null.
			var key = GetLoggedUserKeyAsync().Result;
			_apiKeyId = key?.Id;
		}

		#region crud operations

		/// <summary>
		/// Returns the current key's rows, newest Added first. AsNoTracking means a returned row is
		/// attached again when it is passed to UpdateBarcodeAsync.
		/// </summary>
		public async Task<List<Barcode>> GetBarcodesAsync()
		{
			return await _db.Barcodes
				.Where(b => b.ApiKeyId.Equals(_apiKeyId))
				.OrderByDescending(x => x.Added)
				.AsNoTracking()
				.ToListAsync();
		}

		public async Task<List<Barcode>> GetBarcodesAsync(string listId)
		{
			return await _db.Barcodes.Where(i => i.ListId.Equals(listId))
				.Where(b => b.ApiKeyId.Equals(_apiKeyId))
				.OrderByDescending(x => x.Added)
				.AsNoTracking()
				.ToListAsync();
		}

		/// <summary>
		/// No AsNoTracking, so callers can change the returned row's Count and save it. Returns
		/// null when no row matches code, key and list.
		/// </summary>
		public async Task<Barcode> GetBarcodeAsync(string code, string listId)
		{
			return await _db.Barcodes
				.Where(i => i.Code.Equals(code))
				.Where(b => b.ApiKeyId.Equals(_apiKeyId))
				.Where(i => i.ListId.Equals(listId))
				.FirstOrDefaultAsync();
		}

		/// <summary>
		/// Matches either the primary or the secondary code. Only Name and Price are copied into a
		/// new BarcodeList, so its other fields keep their defaults. Returns null on no match.
		/// </summary>
		public async Task<BarcodeList> GetItemNameAndPriceAsync(string code)
		{
			return await _db.BarcodeList
				.Where(i => i.Code.Equals(code) || i.SecondaryCode.Equals(code))
				.Where(b => b.ApiKeyId.Equals(_apiKeyId))
				.Select(x => new BarcodeList
				{
					Name = x.Name,
					Price = x.Price
				})
				.FirstOrDefaultAsync();
		}

		public async Task<List<BarcodeArray>> GetBarcodeArraysAsync()
		{
			var lists = await GetBarcodesAsync();
			// GroupBy keeps the order in which each ListId first appears, so groups come
			// newest-first, like the list they are made from.
			var grouped = lists.GroupBy(a => a.ListId).ToList();
			var partners = await GetPartnersAsync();

			List<BarcodeArray> resultingList = new List<BarcodeArray>();
			int i = 0;
			
			foreach (var item in grouped)
			{
				var partnerId = item?.FirstOrDefault()?.PartnerId;
				// The counter advances for every group, even when a partner name is used. If the
				// first group is named after a partner, an unnamed second group becomes "2.
				// zoznam".
				var name =  string.Format("{0}. zoznam", ++i);
				// The partner is found by matching Partner.Code to the PartnerId of the group's
				// first barcode.
				var partnerName = partners?.Where(x => x.Code.Equals(partnerId))?.FirstOrDefault()?.Name;
				if (!string.IsNullOrEmpty(partnerName))
				{
					name = partnerName;
				}
				var newArray = new BarcodeArray
				{
					Name = name,
					Id = item.Key,
					Count = item.Count(),
					PartnerId = partnerId,
					PartnerName = partnerName
				};
				resultingList.Add(newArray);
			}

			return resultingList;
		}

		/// <summary>
		/// Only an exact zero removes the row. Any other count, negative ones included, is saved
		/// through Update.
		/// </summary>
		public async Task<int> UpdateBarcodeAsync(Barcode item)
		{
			// A zero count removes the row.
			if (item.Count == 0)
			{
				_db.Remove(item);
				return await _db.SaveChangesAsync();
			}
			_db.Barcodes.Update(item);
			return await _db.SaveChangesAsync();
		}

		public async Task<int> SaveItemAsync(Barcode item)
		{
			await _db.AddAsync(item);
			return await _db.SaveChangesAsync();
		}

		public async Task<int> DeleteItemAsync(Barcode item)
		{
			_db.Remove(item);
			return await _db.SaveChangesAsync();
		}
		
		public async Task<int> RemoveBarcodeRangeAsync(List<Barcode> items)
		{
			// Each CodeId gets its own DELETE, which runs at once. The value goes in through the
			// {0} parameter.
			foreach(var codeId in items.Select(x => x.CodeId))
			{
				var commandText = "DELETE FROM \"Barcodes\" WHERE CodeId = {0}";
				await _db.Database.ExecuteSqlRawAsync(commandText, codeId);
			}
			// The returned number counts only tracked changes saved here, not rows removed by the
			// raw statements.
			return await _db.SaveChangesAsync();
		}
		
		public async Task<int> DeleteDatabaseAsync()
		{
			// Removes only the current key's barcodes. Other keys' rows stay.
			var barcodes = await _db.Barcodes.Where(b => b.ApiKeyId.Equals(_apiKeyId)).ToListAsync();
			_db.Barcodes.RemoveRange(barcodes);
			return await _db.SaveChangesAsync();
		}

		#endregion
		
		#region Barcode templates
		/*
		 * Returns the time the templates were added
		 * So if datetime is:
		 * 0001.01.01 - datetime.minvalue - this meens, that table is empty
		 * other - there are some items in table
		 */
		public async Task<DateTime> LatestBarcodeTemplateAsync()
		{
			// Takes the newest Added among the current key's templates.
			var item = await _db.BarcodeList
				.Where(b => b.ApiKeyId.Equals(_apiKeyId))
				.OrderByDescending(b => b.Added)
				.FirstOrDefaultAsync();
			if (item == null)
			{
				return DateTime.MinValue;
			}
			return item.Added;
		}
		
		public async Task<bool> AppendBarcodeTemplateAsync(List<BarcodeList> templates)
		{
			// Null or empty input counts as success and writes nothing. Otherwise the result is
			// true when at least one row was saved.
			if (templates == null || templates.Count == 0)
			{
				return true;
			}

			await _db.AddRangeAsync(templates);
			return await _db.SaveChangesAsync() > 0;
		}
		
		public async Task<bool> UpdateBarcodeTemplateAsync(List<BarcodeList> templates)
		{
			if (templates == null || templates.Count == 0)
			{
				return true;
			}
			// This statement runs at once and removes every BarcodeList row, not only the current
			// key's. It is skipped for empty input, so the old rows then stay.
			await _db.Database.ExecuteSqlRawAsync("DELETE FROM \"BarcodeList\"");
			await _db.AddRangeAsync(templates);
			return await _db.SaveChangesAsync() > 0;
		}
		#endregion
		
		#region Partners

			public async Task<DateTime> LatestPartnerTemplateAsync()
			{
				var item = await _db.Partners
					.Where(b => b.ApiKeyId.Equals(_apiKeyId))
					.OrderByDescending(b => b.Added)
					.FirstOrDefaultAsync();
				if (item == null)
				{
					return DateTime.MinValue;
				}
				return item.Added;
			} 
			public async Task<bool> AppendPartnerTemplateAsync(List<Partner> templates)
			{
				if (templates == null || templates.Count == 0)
				{
					return true;
				}

				await _db.AddRangeAsync(templates);
				return await _db.SaveChangesAsync() > 0;
			}
			
			public async Task<bool> UpdatePartnerTemplateAsync(List<Partner> templates)
			{
				if (templates == null || templates.Count == 0)
				{
					return true;
				}
				// Like the template update, this clears the Partners table for all keys before the
				// insert.
				await _db.Database.ExecuteSqlRawAsync("DELETE FROM \"Partners\"");
				await _db.AddRangeAsync(templates);
				return await _db.SaveChangesAsync() > 0;
			}
			
			/// <summary>
			/// There is no key filter here. The method returns the given code when a partner has
			/// it, otherwise null.
			/// </summary>
			public async Task<string> GetPartnerIdAsync(string code)
			{
				var result = await _db.Partners
					.Where(x => x.Code.Equals(code))
					.FirstOrDefaultAsync();
				return result?.Code;
			}
			
			/// <summary>
			/// There is no key filter here. Returns null when no partner has this code.
			/// </summary>
			public async Task<string> GetPartnerNameAsync(string id)
			{
				return await _db.Partners
					.Where(x => x.Code.Equals(id))
					.Select(x => x.Name)
					.FirstOrDefaultAsync();
			}

			public async Task<List<Partner>> GetPartnersAsync()
			{
				return await _db.Partners
					.Where(b => b.ApiKeyId.Equals(_apiKeyId))
					.OrderBy(b => b.Name)
					.ToListAsync();
			}

		#endregion
		
		#region User

		/// <summary>
		/// Returns the first key flagged Logged, or null. The constructor relies on this to set
		/// _apiKeyId.
		/// </summary>
		public async Task<ApiKey> GetLoggedUserKeyAsync()
			=> await _db.ApiKeys
				.Where(x => x.Logged)
				.FirstOrDefaultAsync();
		/// <summary>
		/// A null argument counts as success. An unknown id returns false. Otherwise the stored
		/// key's Logged flag is cleared.
		/// </summary>
		public async Task<bool> LogOutAsync(ApiKey logged)
		{
			if (logged == null)
			{
				return true;
			}

			var current = await _db.ApiKeys
				.Where(k => k.Id.Equals(logged.Id))
				.SingleOrDefaultAsync();
			
			if (current == null)
			{
				return false;
			}
			current.Logged = false;
			_db.Update(current);
			return await _db.SaveChangesAsync() > 0;
		}
		
		public async Task<bool> CreateApiKeyAsync(ApiKey apiKey)
		{
			await _db.AddAsync(apiKey);
			return await _db.SaveChangesAsync() > 0;
		}

		public async Task<ApiKey> GetApiKeyAsync(Guid key)
			=> await _db.ApiKeys
				.Where(x => x.Id.Equals(key))
				.FirstOrDefaultAsync();

		/// <summary>
		/// Only Logged and Email are copied onto the stored key.
		/// </summary>
		public async Task<bool> UpdateApiKeyAsync(ApiKey apiKey)
		{
			var current = await _db.ApiKeys
				.Where(k => k.Id.Equals(apiKey.Id))
				.SingleOrDefaultAsync();
			
			if (current == null)
			{
				return false;
			}
			
			current.Logged = apiKey.Logged;
			current.Email = apiKey.Email;
			_db.Update(current);
			return await _db.SaveChangesAsync() > 0;
		}
			
		
		#endregion
		
		#region other operations

		/// <summary>
		/// The tuple is (succeeded, created a new row). An existing row gets its count raised by
		/// one and yields (true, false).
		/// </summary>
		public async Task<(bool, bool)> AddCodeAsync(string code, string listId)
		{
			var bcode = await GetBarcodeAsync(code, listId);
			if (bcode != null)
			{
				bcode.Count++;
				await _db.SaveChangesAsync();
				return (true, false);
			}

			var bcodeFromList = await GetItemNameAndPriceAsync(code);

			var barcode = new Barcode()
			{
				ApiKeyId = _apiKeyId,
				CodeId = code + listId,
				Code = code,
				ListId = listId,
				Name = bcodeFromList != null ? bcodeFromList.Name : code,
				Price = bcodeFromList?.Price ?? 0,
				Count = 1,
				PartnerId = listId.Length > 4 ? listId.Substring(4) : null
			};
			await _db.AddAsync(barcode);
			await _db.SaveChangesAsync();
			return (true, true);
		}
		
		/// <summary>
		/// Returns false when the list has no row for the code.
		/// </summary>
		public async Task<bool> AddQuantityAsync(string code, string listId)
		{
			var item = await GetBarcodeAsync(code, listId);
			if (item != null)
			{
				item.Count++;
				await UpdateBarcodeAsync(item);
				return true;
			}

			return false;
		}
		
		public async Task<bool> TakeQuantityAsync(string code, string listId)
		{
			var item = await GetBarcodeAsync(code, listId);
			if (item != null)
			{
				// A count of 1 drops to 0 and the row is removed directly instead of going through
				// UpdateBarcodeAsync.
				item.Count--;
				if (item.Count <= 0)
				{
					_db.Remove(item);
					return await _db.SaveChangesAsync() > 0;
				}
				await UpdateBarcodeAsync(item);
				return true;
			}

			return false;
		}
		
		public async Task<bool> SetQuantityAsync(int count, string code, string listId)
		{
			var item = await GetBarcodeAsync(code, listId);
			if (item != null)
			{
				// Any count of zero or below deletes the row.
				item.Count = count;
				if (item.Count <= 0)
				{
					_db.Remove(item);
					return await _db.SaveChangesAsync() > 0;
				}
				await UpdateBarcodeAsync(item);
				return true;
			}

			return false;
		}

		#endregion

	}
}
