/*
 * Writes rows to a temporary file with CSVFile, reads them back with a second instance, and
 * compares them field by field.
 */
using System.IO;
using ADMS14;
using Xunit;

public class CSVFileTests
{
    [Fact]
    public void WritesAndReadsRowsWithJapaneseFieldsInTheDefaultEncoding()
    {
        string path = Path.GetTempFileName();
        try
        {
            // Japanese text, a field with leading and trailing spaces, and an empty last field all
            // must come back unchanged.
            string[][] rows = { new[] { "1", "145.000", "東京タワー", "3" }, new[] { "2", "433.500", " FM ", "" } };
            CSVFile writer = new CSVFile { FileName = path, Data = rows };
            Assert.True(writer.Write());

            CSVFile reader = new CSVFile { FileName = path };
            Assert.True(reader.Read());
            Assert.Equal(rows, reader.Data);

            // A failed Read returns false and leaves Data as the previous read left it.
            reader.FileName = path + ".missing";
            Assert.False(reader.Read());
            Assert.Equal(rows, reader.Data);
        }
        finally
        {
            // The temporary file is deleted even when an assertion fails.
            File.Delete(path);
        }
    }

    [Fact]
    public void FieldsHoldingACommaQuoteOrLineBreakReadBackAsOneField()
    {
        string path = Path.GetTempFileName();
        try
        {
            // Fields that need quoting: a comma, embedded quotes, a newline and a lone quote.
            string[][] rows = { new[] { "1", "A,B", "say \"hi\"", "two\nlines", "\"" }, new[] { "2", "x" } };
            Assert.True(new CSVFile { FileName = path, Data = rows }.Write());

            CSVFile reader = new CSVFile { FileName = path };
            Assert.True(reader.Read());
            Assert.Equal(rows, reader.Data);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
