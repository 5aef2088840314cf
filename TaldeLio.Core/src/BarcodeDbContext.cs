using Microsoft.EntityFrameworkCore;
using TaldeLio.Core.Model;

namespace TaldeLio.Core
{
    /// <summary>
    /// The local SQLite database of the phone, one file at the given path.
    /// </summary>
    public class BarcodeDbContext : DbContext
    {
        private readonly string _path;

        public BarcodeDbContext(string path)
        {
            _path = path;
        }

        public DbSet<ApiKey> ApiKeys { get; set; }
        public DbSet<Barcode> Barcodes { get; set; }
        public DbSet<BarcodeList> BarcodeList { get; set; }
        public DbSet<Partner> Partners { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Filename=" + _path);
        }
    }
}
