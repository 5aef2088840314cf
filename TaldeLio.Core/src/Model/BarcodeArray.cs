/*
 * Plain holder of name, count and partner fields; each instance gets a fresh Guid string Id.
 */
using System;

namespace TaldeLio.Core.Model
{
    public class BarcodeArray
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public string PartnerId { get; set; }
        public string PartnerName { get; set; }
        public string Id { get; set; } = Guid.NewGuid().ToString();

    }
}
