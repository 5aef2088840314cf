/*
 * Entity keyed by a Guid that holds an email and two flags; Logged starts false and Partners
 * starts true.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeLio.Core.Model
{
    public class ApiKey
    {
        [Key]
        public Guid Id { get; set; }

        public string Email { get; set; }

        public bool Logged { get; set; } = false;

        public bool Partners { get; set; } = true;
    }
}
