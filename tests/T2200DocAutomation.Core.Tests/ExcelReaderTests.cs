/*
 * Checks the workbook reader that the library's service registration resolves, using workbooks
 * built by Workbook.Write. The first row is skipped, the second holds the headers, and every later
 * row becomes an employee whose values keep their cell references. Other tests cover the 1904 date
 * system, a missing file, sheet or header row, amounts and dates that fail to parse, and the
 * static helpers that turn a cell reference into column letters or a column number and find a
 * sheet by name or relationship id.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Extensions.DependencyInjection;
using T2200DocAutomation.Core.Excel._2024;
using T2200DocAutomation.Core.Interfaces;

namespace T2200DocAutomation.Core.Tests;

public class ExcelReaderTests
{
    /// <summary>
    /// Shared header row; "Surname" lands in column G and "Not a column" in column H, so a row can
    /// show that a header the reader does not know is passed over rather than failing the read.
    /// </summary>
    private static readonly object?[] Headers =
    [
        "Last Name", "First Name", "Tax Year", "Question 2 commissions paid", "Question 1 start period",
        "Signature date", "Surname", "Not a column"
    ];

    private static IExcelReader Reader() =>
        new ServiceCollection().T2200DocAutomationCore().BuildServiceProvider().GetRequiredService<IExcelReader>();

    [Fact]
    public async Task ReadAsync_ReadsEveryRowAfterTheHeadersAsAnEmployee()
    {
        // Row 3 holds Jane, whose serials 45292 and 45306 come back below as 20240101 and
        // 2024-01-15; row 4 is written through Inline and leaves its last four cells null.
        var path = Workbook.Write([
            ["Employees 2024"],
            Headers,
            ["Doe", "Jane", 2024d, "1234.5", 45292d, 45306d, "Doe-Smith", "ignored"],
            [new Inline("Roe"), new Inline("Rick"), 2024d, null, null, null, null]
        ]);

        var employees = await Reader().ReadAsync(path);

        // Two employees from four rows shows that neither the title row nor the header row is read
        // as an employee.
        Assert.Equal(2, employees.Count);
        var jane = employees[0];
        Assert.Equal(("Doe", "A3"), (jane.LastName.Value, jane.LastName.CellReference));
        Assert.Equal("Jane", jane.FirstName.Value);
        Assert.Equal("2024", jane.TaxYear.Value);
        // The amount is stored as the text "1234.5" yet is read as a number and formatted with a
        // thousands separator and two decimals.
        Assert.Equal(("1,234.50", "D3"), (jane.Q2CommissionsPaid.ToFinancialString(), jane.Q2CommissionsPaid.CellReference));
        Assert.Equal("20240101", jane.Q1StartPeriod.ToYYYYMMDD());
        Assert.Equal("2024-01-15", jane.SignatureDate);
        // Surname's reference is only the column letter "G", without the row number that
        // LastName's "A3" carries.
        Assert.Equal(("Doe-Smith", "G"), (jane.Surname.Value, jane.Surname.CellReference));
        var rick = employees[1];
        Assert.Equal(("Roe", "Rick"), (rick.LastName.Value, rick.FirstName.Value));
        // Null cells read as empty, so a blank amount and a blank date print as empty strings, not
        // "0.00" or a date.
        Assert.Equal("", rick.Q2CommissionsPaid.ToFinancialString());
        Assert.Equal("", rick.SignatureDate);
    }

    [Fact]
    public async Task ReadAsync_ReadsDatesOfA1904Workbook()
    {
        // With date1904 set, serial 0 is read as 1 January 1904 and serial 1 as 2 January 1904.
        var path = Workbook.Write([["skipped"], Headers, ["Doe", "Jane", 2024d, "1", 0d, 1d]], date1904: true);

        var jane = (await Reader().ReadAsync(path)).Single();

        Assert.True(jane.IsDate1904);
        Assert.Equal("19040101", jane.Q1StartPeriod.ToYYYYMMDD());
        Assert.Equal("1904-01-02", jane.SignatureDate);
    }

    [Fact]
    public async Task ReadAsync_RejectsAMissingFileSheetOrHeaderRow()
    {
        // Each failure has its own exception type: FileNotFoundException for a missing path,
        // ArgumentException for a sheet named "Sheet1", and InvalidOperationException for a
        // workbook with no header row.
        await Assert.ThrowsAsync<FileNotFoundException>(() => Reader().ReadAsync("/nonexistent/book.xlsx"));
        await Assert.ThrowsAsync<ArgumentException>(
            () => Reader().ReadAsync(Workbook.Write([["skipped"], Headers], sheetName: "Sheet1")));
        await Assert.ThrowsAsync<InvalidOperationException>(() => Reader().ReadAsync(Workbook.Write([["skipped"]])));
    }

    [Theory]
    [InlineData("twelve", 45292d)]
    [InlineData("12", "2024-01-01")]
    public async Task ReadAsync_RejectsABadAmountOrDate(string amount, object startPeriod)
    {
        // "twelve" in the amount column, or a start period typed as date text instead of a serial
        // number, each makes the whole read throw FormatException.
        var path = Workbook.Write([["skipped"], Headers, ["Doe", "Jane", 2024d, amount, startPeriod]]);

        await Assert.ThrowsAsync<FormatException>(() => Reader().ReadAsync(path));
    }

    [Fact]
    public void ColumnHelpers_ReadTheColumnLettersOfACell()
    {
        var cell = new Cell { CellReference = "AB12" };

        Assert.Equal("AB", ExcelReader.GetColumnName(cell));
        // Letters count in base 26 with A as 1: "AB" is 1×26+2 = 28 and "AA" is 1×26+1 = 27; a
        // cell with no reference throws.
        Assert.Equal(28, ExcelReader.GetColumnIndex(cell));
        Assert.Equal(27, ExcelReader.GetColumnIndex(new Cell { CellReference = "AA1" }));
        Assert.Equal(("AB", 28), ExcelReader.GetCellColumnInfo(cell));
        Assert.Throws<InvalidOperationException>(() => ExcelReader.GetColumnIndex(new Cell()));
    }

    [Fact]
    public void GetSheetByName_FindsBySheetNameThenRelationshipId()
    {
        Sheet[] sheets = [new() { Name = "Import Sheet", Id = "rId1" }, new() { Name = "Other", Id = "rId2" }];

        // The name wins over the relationship id: "rId2" belongs to "Other", yet "Import Sheet"
        // comes back; with the id alone "Other" is found, and because names match case by case
        // "import sheet" throws.
        Assert.Same(sheets[0], ExcelReader.GetSheetByName(sheets, "Import Sheet", "rId2"));
        Assert.Same(sheets[1], ExcelReader.GetSheetByName(sheets, sheetRelationshipId: "rId2"));
        Assert.Throws<ArgumentException>(() => ExcelReader.GetSheetByName(sheets, "import sheet"));
    }
}
