/*
 * Checks CSVLoad's parsing, its row and cell splitting, and its reading from resources and files.
 */
using System.IO;
using Xunit;

public class CsvTests
{
	[Fact]
	public void ParsesRowsUnderTheHeader()
	{
		// The # line and blank line are skipped, and the next line is the header. Doubled quotes
		// inside quotes become one. A short row leaves later columns null, and a trailing comma
		// gives "".
		var rows = CSVLoad.ParseCsv("# comment\nid,name\n\n1,\"a,\"\"b\"\"\"\n2,\"c\"\n3\n4,");
		Assert.Equal(4, rows.Count);
		Assert.Equal("a,\"b\"", rows[0]["name"]);
		Assert.Equal("c", rows[1]["name"]);
		Assert.Null(rows[2]["name"]);
		Assert.Equal("4", rows[3]["id"]);
		Assert.Equal("", rows[3]["name"]);
	}

	[Fact]
	public void AQuotedLastCellEndsItsRow()
	{
		var grid = CSVLoad.SplitCSV("1,\"a,b\"\n2,c\n", true);
		Assert.Equal(2, grid.Count);
		Assert.Equal(new[] { "1", "a,b" }, grid[0]);
		Assert.Equal(new[] { "2", "c" }, grid[1]);
		Assert.Single(CSVLoad.SplitCSV("a,\"b\"", true));
	}

	[Fact]
	public void ReadsResourcesAndFiles()
	{
		Assert.Equal(50, CSVLoad.ReadCsvResource("mountain").Count);
		string path = Path.GetTempFileName();
		File.WriteAllText(path, "k,v\nx,1\n");
		Assert.Equal("1", CSVLoad.ReadCsv(path)[0]["v"]);
		File.WriteAllText(path, "");
		Assert.ThrowsAny<System.Exception>(() => CSVLoad.ReadCsv(path));
		File.Delete(path);
	}
}
