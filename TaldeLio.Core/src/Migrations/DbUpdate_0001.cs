/*
 * Adds a nullable SecondaryCode column to BarcodeList. Existing rows get null, so no default is
 * needed.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace TaldeLio.Core.Migrations
{
    public partial class DbUpdate_0001 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "SecondaryCode",
                table: "BarcodeList",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored secondary codes.
            migrationBuilder.DropColumn(
                name: "SecondaryCode",
                table: "BarcodeList");
        }
    }
}
