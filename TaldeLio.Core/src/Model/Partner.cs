/*
 * Entity for a partner's name, code and Added time, keyed by an int Id and optionally linked to an
 * ApiKey.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace TaldeLio.Core.Model
{
    public class Partner
    {
        [Key]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public DateTime Added { get; set; }

        //foreign key
        public Guid? ApiKeyId { get; set; }
        [ForeignKey("ApiKeyId")]
        public virtual ApiKey ApiKey { get; set; }
    }
}
