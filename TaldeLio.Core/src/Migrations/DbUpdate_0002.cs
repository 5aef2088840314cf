/*
 * Adds a required Added timestamp to Barcodes. Because the column is non-nullable, existing rows
 * are filled with the default of 1 January of year 1.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace TaldeLio.Core.Migrations
{
    public partial class DbUpdate_0002 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<DateTime>(
                name: "Added",
                table: "Barcodes",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the column together with every stored timestamp.
            migrationBuilder.DropColumn(
                name: "Added",
                table: "Barcodes");
        }
    }
}
