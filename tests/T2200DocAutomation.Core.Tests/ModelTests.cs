/*
 * Checks the cell value models directly, without a workbook. It covers amounts formatted with
 * separators and two decimals, Excel serial dates turned into hyphenated or plain YYYYMMDD text in
 * either date system, and blank raw text that stays blank. It also covers the defaults of a new
 * Employee, the stripping of a reference down to its column, and the layout of ToString.
 */
using T2200DocAutomation.Core.Models;
using T2200DocAutomation.Core.Utils;

namespace T2200DocAutomation.Core.Tests;

public class ModelTests
{
    [Theory]
    [InlineData("", "")]
    [InlineData("0", "0.00")]
    [InlineData("(1,234.5)", "-1,234.50")]
    public void FinancialCellValue_FormatsAmountsAndKeepsBlankApart(string raw, string expected)
    {
        // "(1,234.5)" in parentheses is read as negative, giving "-1,234.50"; "" stays empty while
        // "0" gives "0.00", so a blank cell and a zero amount print differently.
        Assert.Equal(expected, new FinancialCellValue(raw, "B2").ToFinancialString());
    }

    [Fact]
    public void CellParsers_RejectTextThatIsNotANumber()
    {
        // Each parser throws FormatException from its constructor: text with units, ISO date text
        // and the comma-grouped serial "45,292" are all rejected.
        Assert.Throws<FormatException>(() => new FinancialCellValue("12 dollars", "B2"));
        Assert.Throws<FormatException>(() => new ExcelDateValueIso8601("2024-01-01", "C2", false));
        Assert.Throws<FormatException>(() => new ExcelDateValueIso8601NoHyphen("45,292", "C2", false));
        // SafeFactory hands on the constructor's own exception rather than a TargetInvocationException.
        Assert.Throws<FormatException>(() => SafeFactory.CreateInstance<FinancialCellValue>("x", "B2"));
    }

    [Theory]
    [InlineData("", false, "", "")]
    [InlineData("45292.5", false, "2024-01-01", "20240101")]
    [InlineData("0", true, "1904-01-01", "19040101")]
    public void DateValues_ConvertSerialsOfBothDateSystems(string raw, bool isDate1904, string iso, string noHyphen)
    {
        // The fraction of 45292.5 is dropped, giving 2024-01-01; with isDate1904 serial 0 gives
        // 1904-01-01; empty text stays empty in both formats.
        Assert.Equal(iso, new ExcelDateValueIso8601(raw, "C2", isDate1904).ToDisplayString());
        Assert.Equal(noHyphen, new ExcelDateValueIso8601NoHyphen(raw, "C2", isDate1904).ToDisplayString());
    }

    [Fact]
    public void NewEmployee_StartsWithEmptyCellValues()
    {
        var employee = new Employee();

        // A new Employee holds empty values and empty references rather than nulls, Surname
        // included.
        Assert.Equal(("", ""), (employee.LastName.Value, employee.LastName.CellReference));
        Assert.Equal(("", ""), (employee.Surname.Value, employee.Surname.CellReference));
        Assert.Equal("", employee.Q1StartPeriod.ToYYYYMMDD());
        Assert.Equal("", employee.Q8AmountOnT4.ToFinancialString());
        Assert.Equal("", employee.SignatureDate);
    }

    [Fact]
    public void StripCellReference_KeepsOnlyTheColumnLetters()
    {
        // A null Value comes back as "" and "AB12" keeps only "AB"; a null argument throws
        // ArgumentException.
        var stripped = Employee.StripCellReference(new ExcelValue<string>(null!, "AB12"))!;

        Assert.Equal(("", "AB"), (stripped.Value, stripped.CellReference));
        Assert.Throws<ArgumentException>(() => Employee.StripCellReference(null));
    }

    [Fact]
    public void ToString_ShowsTheNameThenEveryPropertyWithItsCell()
    {
        var employee = new Employee
        {
            LastName = new ExcelValue<string>("Doe", "A3"),
            FirstName = new ExcelValue<string>("Jane", "B3"),
            Q2CommissionsPaid = new FinancialCellValue("1234.5", "D3")
        };

        var text = employee.ToString();

        Assert.Contains("│ Employee: Doe, Jane", text);
        Assert.Contains("LastName: Doe (cell A3)", text);
        Assert.Contains("Q2CommissionsPaid: 1,234.50 (cell D3)", text);
        Assert.Contains("IsDate1904: False", text);
        // Counting the lines that start with "(" against Employee's public properties checks that
        // each property, IsDate1904 included, is printed on exactly one such line.
        Assert.Equal(typeof(Employee).GetProperties().Length, text.Split('\n').Count(l => l.StartsWith('(')));
    }
}
