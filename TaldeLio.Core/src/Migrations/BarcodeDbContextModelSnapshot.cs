/*
 * Describes the database model of BarcodeDbContext as EF Core currently sees it: four tables,
 * ApiKeys, Barcodes, BarcodeList and Partners. Barcodes, BarcodeList and Partners each carry an
 * optional ApiKeyId foreign key into ApiKeys. When the next migration is added, EF Core compares
 * the entity classes against this snapshot to work out the schema change, so the snapshot must
 * stay in step with the last migration. Properties are set up in one pass per entity, and the
 * relationships in a second pass after all four entities.
 */
using System;
using TaldeLio.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace TaldeLio.Core.Migrations
{
    [DbContext(typeof(BarcodeDbContext))]
    partial class BarcodeDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version this model was built with.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Partners only appears here and in DbUpdate_0003, which adds it with a default of
            // true.
            modelBuilder.Entity("TaldeLio.Core.Model.ApiKey", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Email");

                    b.Property<bool>("Logged");

                    b.Property<bool>("Partners");

                    b.HasKey("Id");

                    b.ToTable("ApiKeys");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.Barcode", b =>
                {
                    // A string primary key marked ValueGeneratedOnAdd gets a Guid string from EF
                    // Core on insert when none is set.
                    b.Property<string>("CodeId")
                        .ValueGeneratedOnAdd();

                    // Added arrived with DbUpdate_0002 and is non-nullable, so rows that existed
                    // before hold DateTime.MinValue.
                    b.Property<DateTime>("Added");

                    // The nullable Guid makes the link to ApiKeys optional, so rows can exist
                    // without a key; HasIndex below indexes this column.
                    b.Property<Guid?>("ApiKeyId");

                    b.Property<string>("Code");

                    b.Property<int>("Count");

                    // ListId and PartnerId are plain strings with no foreign key, so the database
                    // does not check them against BarcodeList or Partners.
                    b.Property<string>("ListId");

                    b.Property<string>("Name");

                    b.Property<string>("PartnerId");

                    b.Property<decimal>("Price");

                    b.HasKey("CodeId");

                    b.HasIndex("ApiKeyId");

                    b.ToTable("Barcodes");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.BarcodeList", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("Added");

                    b.Property<Guid?>("ApiKeyId");

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.Property<decimal>("Price");

                    // SecondaryCode comes from DbUpdate_0001 and is nullable.
                    b.Property<string>("SecondaryCode");

                    b.HasKey("Id");

                    b.HasIndex("ApiKeyId");

                    b.ToTable("BarcodeList");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.Partner", b =>
                {
                    // Partners use an int key, unlike the Guid keys of ApiKeys and BarcodeList.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("Added");

                    b.Property<Guid?>("ApiKeyId");

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.HasIndex("ApiKeyId");

                    b.ToTable("Partners");
                });

            // WithMany() has no inverse navigation, so one ApiKey relates to many rows while
            // ApiKey itself exposes no collection of them.
            modelBuilder.Entity("TaldeLio.Core.Model.Barcode", b =>
                {
                    b.HasOne("TaldeLio.Core.Model.ApiKey", "ApiKey")
                        .WithMany()
                        .HasForeignKey("ApiKeyId");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.BarcodeList", b =>
                {
                    b.HasOne("TaldeLio.Core.Model.ApiKey", "ApiKey")
                        .WithMany()
                        .HasForeignKey("ApiKeyId");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.Partner", b =>
                {
                    b.HasOne("TaldeLio.Core.Model.ApiKey", "ApiKey")
                        .WithMany()
                        .HasForeignKey("ApiKeyId");
                });
#pragma warning restore 612, 618
        }
    }
}
