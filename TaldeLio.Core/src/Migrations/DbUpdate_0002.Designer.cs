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
    [Migration("20190311085307_DbUpdate_0002")]
    partial class DbUpdate_0002
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            modelBuilder.Entity("TaldeLio.Core.Model.ApiKey", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Email");

                    b.Property<bool>("Logged");

                    b.HasKey("Id");

                    b.ToTable("ApiKeys");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.Barcode", b =>
                {
                    b.Property<string>("CodeId")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("Added");

                    b.Property<Guid?>("ApiKeyId");

                    b.Property<string>("Code");

                    b.Property<int>("Count");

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

                    b.Property<string>("SecondaryCode");

                    b.HasKey("Id");

                    b.HasIndex("ApiKeyId");

                    b.ToTable("BarcodeList");
                });

            modelBuilder.Entity("TaldeLio.Core.Model.Partner", b =>
                {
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
