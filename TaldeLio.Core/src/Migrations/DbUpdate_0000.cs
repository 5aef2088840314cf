/*
 * Builds the starting schema of the barcode database through EF Core's MigrationBuilder. ApiKeys
 * comes first; Barcodes, BarcodeList and Partners follow, each pointing back at ApiKeys through a
 * nullable ApiKeyId; last comes one index per such column. The order matters: a foreign key can
 * only name a principal table that already exists, and an index can only go on an existing table.
 * The Migration attribute ties the class to BarcodeDbContext and gives the id by which EF Core
 * orders this step before the later updates and records it as applied.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace TaldeLio.Core.Migrations
{
    [DbContext(typeof(BarcodeDbContext))]
    [Migration("20190218080000_DbUpdate_0000")]
    public partial class DbUpdate_0000 : Migration
    {
        /// <summary>
        /// Creates the four tables as they stood before DbUpdate_0001; the later updates add
        /// BarcodeList.SecondaryCode, Barcodes.Added and ApiKeys.Partners.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Email is nullable and has no unique index, so two keys may carry the same address or
            // none; Logged is a required flag.
            migrationBuilder.CreateTable(
                name: "ApiKeys",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Email = table.Column<string>(nullable: true),
                    Logged = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApiKeys", x => x.Id);
                });

            // Barcodes is keyed by the string CodeId rather than by Code, so Code may repeat or be
            // null. ListId is a plain string with no foreign key, so nothing in the database
            // checks it against BarcodeList.Id, which is a Guid.
            migrationBuilder.CreateTable(
                name: "Barcodes",
                columns: table => new
                {
                    CodeId = table.Column<string>(nullable: false),
                    Code = table.Column<string>(nullable: true),
                    ListId = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Count = table.Column<int>(nullable: false),
                    Price = table.Column<decimal>(nullable: false),
                    PartnerId = table.Column<string>(nullable: true),
                    ApiKeyId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Barcodes", x => x.CodeId);
                    // Restrict makes the database refuse to delete an ApiKeys row while a barcode
                    // still points at it; a null ApiKeyId leaves the row with no key and is not
                    // checked.
                    table.ForeignKey(
                        name: "FK_Barcodes_ApiKeys_ApiKeyId",
                        column: x => x.ApiKeyId,
                        principalTable: "ApiKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateTable(
                name: "BarcodeList",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Code = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Price = table.Column<decimal>(nullable: false),
                    Added = table.Column<DateTime>(nullable: false),
                    ApiKeyId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BarcodeList", x => x.Id);
                    table.ForeignKey(
                        name: "FK_BarcodeList_ApiKeys_ApiKeyId",
                        column: x => x.ApiKeyId,
                        principalTable: "ApiKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // The annotation makes the SQLite provider declare Id as AUTOINCREMENT, so SQLite
            // assigns the next number on insert and never hands out again the number of a deleted
            // row.
            migrationBuilder.CreateTable(
                name: "Partners",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(nullable: true),
                    Code = table.Column<string>(nullable: true),
                    Added = table.Column<DateTime>(nullable: false),
                    ApiKeyId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Partners", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Partners_ApiKeys_ApiKeyId",
                        column: x => x.ApiKeyId,
                        principalTable: "ApiKeys",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // One non-unique index per ApiKeyId column, so that finding all rows of a key, and the
            // Restrict check when a key is deleted, need not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Barcodes_ApiKeyId",
                table: "Barcodes",
                column: "ApiKeyId");

            migrationBuilder.CreateIndex(
                name: "IX_BarcodeList_ApiKeyId",
                table: "BarcodeList",
                column: "ApiKeyId");

            migrationBuilder.CreateIndex(
                name: "IX_Partners_ApiKeyId",
                table: "Partners",
                column: "ApiKeyId");
        }
    }
}
