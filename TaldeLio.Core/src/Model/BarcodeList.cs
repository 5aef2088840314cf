/*
 * Entity for a template row with primary and secondary codes, name and price, keyed by a Guid
 * created at construction and optionally linked to an ApiKey.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeLio.Core.Model
{
    public class BarcodeList
    {
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();
        
        public string Code { get; set; }
        public string SecondaryCode { get; set; }
        public string Name { get; set; }
        
        public decimal Price { get;set; }
        /// <summary>
        /// No default here; RestService stamps it with the local download time.
        /// </summary>
        public DateTime Added { get; set; }

        //foreign key
        public Guid? ApiKeyId { get; set; }
        [ForeignKey("ApiKeyId")]
        public virtual ApiKey ApiKey { get; set; }
    }
}
