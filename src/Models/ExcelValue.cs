/*
 * Defines the cell-value types that Employee properties hold: generic values, two date types that
 * turn Excel day serials into ISO strings with or without hyphens, and a money type that parses
 * decimals. Each keeps the cell reference it came from and offers ToDisplayString for listing. The
 * constructors of the parsing types throw FormatException naming the cell when the text cannot be
 * read. The attribute ties a property to its column header.
 */
using System.Globalization;

namespace T2200DocAutomation.Core.Models;

[AttributeUsage(AttributeTargets.Property)]
public class ExcelColumnAttribute : Attribute
{
    public string Header {get;}

    public ExcelColumnAttribute(string header)
    {
        Header = header;
    }
}

public class ExcelValue<T> : IExcelCellValue
{
    public T Value {get;}

    public string CellReference {get;}

    public ExcelValue(T value, string cellReference)
    {
        // For string T, both null and empty input become string.Empty, so text values are never
        // null; values of any other T are stored as given.
        Value =
            typeof(T) == typeof(string)
                ? ((value as string) is null or "" ? (T) (object) string.Empty : value)
                : value;

        CellReference = cellReference;
    }

    public override string ToString()
    {
        return Value?.ToString() ?? string.Empty;
    }
    
    public string ToDisplayString() => ToString();
}

/// <summary>
/// A value that stores the raw string along with its cell reference. 
/// </summary>
public class ExcelDateValueIso8601 : IExcelCellValue
{
    public string RawValue {get;}
    public string CellReference {get;}
    public DateTime ActualDate {get;}

    public ExcelDateValueIso8601(string rawValue, string cellReference, bool isDate1904)
    {
        RawValue = rawValue;
        CellReference = cellReference;

        // Null or empty raw text means no date; DateTime.MinValue is the marker that
        // ConvertExcelDateToIso8601 turns back into an empty string.
        if (string.IsNullOrEmpty(rawValue))
        {
            ActualDate = DateTime.MinValue;
            return;
        }

        if (double.TryParse(rawValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double dateFigure))
        {
            // Day 0 of the 1900 system is placed at 1899-12-30 so that serials after February 1900
            // line up despite Excel counting a nonexistent 29 February 1900; a fractional part
            // adds the time of day.
            var epoch = isDate1904 ? new DateTime(1904, 1, 1) : new DateTime(1899, 12, 30);
            ActualDate = epoch.AddDays(dateFigure);
        }
        else
        {
            throw new FormatException($"Invalid date figure '{rawValue}' at cell {cellReference}");
        }
    }

    public string ConvertExcelDateToIso8601()
    {
        return ActualDate == DateTime.MinValue ? string.Empty : ActualDate.ToString("yyyy-MM-dd");
    }

    public string ToDisplayString()
    {
        return ConvertExcelDateToIso8601();
    }
}

public class ExcelDateValueIso8601NoHyphen : IExcelCellValue
{
    public string RawValue {get;}
    public string CellReference {get;}
    public DateTime ActualDate {get;}

    public ExcelDateValueIso8601NoHyphen(string rawValue, string cellReference, bool isDate1904)
    {
        RawValue = rawValue;
        CellReference = cellReference;

        if (string.IsNullOrEmpty(rawValue))
        {
            ActualDate = DateTime.MinValue;
            return;
        }

        // Parsing and epochs match ExcelDateValueIso8601; only the output format differs.
        if (double.TryParse(rawValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double dateFigure))
        {
            var epoch = isDate1904 ? new DateTime(1904, 1, 1) : new DateTime(1899, 12, 30);
            ActualDate = epoch.AddDays(dateFigure);
        }
        else
        {
            throw new FormatException($"Invalid Date figure '{rawValue}' at cell {cellReference}");
        }
    }

    public string ToYYYYMMDD()
    {
        return ActualDate == DateTime.MinValue ? string.Empty : ActualDate.ToString("yyyyMMdd");
    }

    public string ToDisplayString()
    {
        return ToYYYYMMDD();
    }
}

/// <summary>
/// A value that stores the raw string along with its cell reference. 
/// </summary>
public class FinancialCellValue : IExcelCellValue
{
    public string Value {get;} = string.Empty;

    public string CellReference {get;} = string.Empty;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly decimal _amount;

    public decimal Amount => _amount;

    private readonly bool _isEmpty;

    /// <summary>
    /// A value that comes from no cell, such as a default.
    /// </summary>
    public FinancialCellValue(string rawValue) : this(rawValue, string.Empty)
    {
    }

    public FinancialCellValue(string rawValue, string cellReference)
    {
        Value = rawValue;
        CellReference = cellReference;

        // An empty cell is recorded apart from a parsed zero so that the two print differently.
        if (string.IsNullOrEmpty(rawValue))
        {
            _isEmpty = true;
            _amount = 0;
        }
        else
        {
            // NumberStyles.Any with the invariant culture accepts thousands separators, a decimal
            // point, an exponent and parentheses for negatives; for example "(1,234.5)" parses to
            // -1234.5.
            if (decimal.TryParse(rawValue, NumberStyles.Any, CultureInfo.InvariantCulture,
                                 out decimal amount))
                _amount = amount;
            else
                throw new FormatException(
                    $"Invalid financial figure '{rawValue}' at cell {cellReference}");
        }
    }

    /// <summary>
    /// N2 gives two decimals with comma grouping: 1234.5 prints as 1,234.50, and a filled "0"
    /// prints as 0.00, while an empty cell prints nothing.
    /// </summary>
    public string ToFinancialString()
    {
        if (_isEmpty)
            return string.Empty; // return empty string if not filled.
        else
            return Amount.ToString("N2", CultureInfo.InvariantCulture);
    }

    public string ToDisplayString() => ToFinancialString();
}
