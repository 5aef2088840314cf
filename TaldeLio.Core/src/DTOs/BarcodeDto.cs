/*
 * Holds one code with its count and partner id, posted in nested lists by PostCodesAsync.
 */
namespace TaldeLio.Core.DTOs
{
    public class BarcodeDto
    {
        public string Code { get; set; }
        public int Count { get; set; }
        public string PartnerId { get; set; }
    }
}
