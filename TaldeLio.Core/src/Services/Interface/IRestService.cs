/*
 * Declares the calls to the remote service. These post scanned codes grouped as lists of
 * BarcodeDto and register or verify a user by email and password or by key. They also fetch
 * templates and check for a newer app package.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using TaldeLio.Core.DTOs;

namespace TaldeLio.Core.Services.Interface
{
    public interface IRestService
    {
        Task<bool> PostCodesAsync(List<List<BarcodeDto>> codes);
        Task<bool> RegisterAsync(string name, string email, string password);
        Task<bool> VerifyAsync(string email, string password);
        Task<bool> VerifyAsync(Guid key);
        Task<Guid?> GetKeyAsync(string email, string password);
        Task<bool> CheckBarcodeTemplatesAsync();
        Task<bool> GetBarcodeTemplatesAsync();
        Task<bool> CheckPartnerTemplatesAsync();
        Task<bool> GetPartnerTemplatesAsync();
        /// <summary>
        /// ReturnApiKey is the only synchronous member here.
        /// </summary>
        Guid ReturnApiKey();
        Task<bool> CheckForNewVersion(string current);
        Task<string> GetNewApkUrlAsync();
    }
}
