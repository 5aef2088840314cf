/*
 * Entity for one scanned code, keyed by the string CodeId, with its count, price, list and partner
 * ids, and a nullable foreign key to ApiKey.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeLio.Core.Model
{
    public class Barcode
    {
        [Key]
        public string CodeId { get; set; }

        public string Code { get; set; }

        public string ListId { get; set; }

        public string Name { get; set; }

        public int Count { get; set; }

        public decimal Price { get; set; }

        /// <summary>
        /// Set from the local clock, not UTC, when the object is constructed.
        /// </summary>
        public DateTime Added { get; set; } = DateTime.Now;

        public string PartnerId { get; set; }

        //foreign key
        public Guid? ApiKeyId { get; set; }
        [ForeignKey("ApiKeyId")]
        public virtual ApiKey ApiKey { get; set; }
    }

}
