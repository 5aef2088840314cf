/*
 * Adds a required Partners flag to ApiKeys, and Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace TaldeLio.Core.Migrations
{
    public partial class DbUpdate_0003 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being non-nullable, the column needs a default; every existing key is therefore set
            // to true.
            migrationBuilder.AddColumn<bool>(
                name: "Partners",
                table: "ApiKeys",
                nullable: false,
                defaultValue: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Partners",
                table: "ApiKeys");
        }
    }
}
