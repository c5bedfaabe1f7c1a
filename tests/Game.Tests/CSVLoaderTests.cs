/*
 * Parses CSV where lines starting with two backticks are skipped, a quoted field keeps its comma
 * and row 2's Grade is empty, then reads cells by column name.
 */
using System.IO;
using System.Text;
using Xunit;

public class CSVLoaderTests
{
	[Fact]
	public void LoadSkipsCommentLinesAndReadsQuotedFieldsByColumnName()
	{
		string text = "``comment before the header\nID,Name,Grade\n1,\"Sword, long\",Rare\n``comment between rows\n2,Shield,\n";
		CSVData data = CSVLoader.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));

		Assert.Equal(3, data.ColumnCount);
		Assert.Equal(2, data.RowCount);
		Assert.Equal(1, data.GetRow(0).GetInt("ID"));
		Assert.Equal("Sword, long", data.GetRow(0).GetString("Name"));
		Assert.Equal("Shield", data.GetRow(1)["Name"]);
		// The empty Grade gives SafeGetInt's default, 7.
		Assert.Equal(7, data.GetRow(1).SafeGetInt("Grade", 7));
		Assert.Throws<System.Exception>(() => data.GetRow(0).GetString("Missing"));
	}
}
