/*
 * Declares the asynchronous storage operations over the barcode model. These cover reading and
 * changing scanned Barcode rows, looked up by code and list id. They also replace or append the
 * BarcodeList and Partner templates and manage the stored ApiKey records.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TaldeLio.Core.Model;

namespace TaldeLio.Core.Services.Interface
{
    public interface IDbService
    {
        Task<List<Barcode>> GetBarcodesAsync();
        /// <summary>
        /// The listId overload narrows the result to one list, while the parameterless one takes no
        /// filter.
        /// </summary>
        Task<List<Barcode>> GetBarcodesAsync(string listId);
        Task<Barcode> GetBarcodeAsync(string code, string listId);
        Task<BarcodeList> GetItemNameAndPriceAsync(string code);
        Task<List<BarcodeArray>> GetBarcodeArraysAsync();

        Task<int> UpdateBarcodeAsync(Barcode item);
        Task<int> SaveItemAsync(Barcode item);
        Task<int> DeleteItemAsync(Barcode item);
        Task<int> RemoveBarcodeRangeAsync(List<Barcode> items);
        Task<int> DeleteDatabaseAsync();

        Task<DateTime> LatestBarcodeTemplateAsync();
        /// <summary>
        /// Update and Append come in pairs for both barcode and partner templates, each taking the
        /// whole list of incoming rows.
        /// </summary>
        Task<bool> UpdateBarcodeTemplateAsync(List<BarcodeList> templates);
        Task<bool> AppendBarcodeTemplateAsync(List<BarcodeList> templates);

        Task<DateTime> LatestPartnerTemplateAsync();
        Task<bool> UpdatePartnerTemplateAsync(List<Partner> templates);
        Task<bool> AppendPartnerTemplateAsync(List<Partner> templates);
        Task<string> GetPartnerIdAsync(string code);
        Task<string> GetPartnerNameAsync(string id);
        Task<List<Partner>> GetPartnersAsync();

        /// <summary>
        /// The ApiKeys table keeps a Logged flag next to each key.
        /// </summary>
        Task<ApiKey> GetLoggedUserKeyAsync();
        Task<bool> LogOutAsync(ApiKey logged);
        Task<bool> CreateApiKeyAsync(ApiKey apiKey);
        Task<ApiKey> GetApiKeyAsync(Guid key);
        Task<bool> UpdateApiKeyAsync(ApiKey apiKey);
        /// <summary>
        /// The two flags in the tuple are unnamed, so their order is part of the contract.
        /// </summary>
        Task<(bool, bool)> AddCodeAsync(string code, string listId);
        Task<bool> AddQuantityAsync(string code, string listId);
        Task<bool> TakeQuantityAsync(string code, string listId);
        /// <summary>
        /// The count comes first here, ahead of code and listId, unlike the other quantity methods.
        /// </summary>
        Task<bool> SetQuantityAsync(int count, string code, string listId);
    }
}
