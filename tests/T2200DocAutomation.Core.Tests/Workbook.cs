/*
 * Builds a one-sheet .xlsx in the temp folder from rows of values and returns its path. Rows are
 * numbered from 1, and ColumnName turns each value's position into an A1-style reference. Each
 * string cell adds its own shared string entry, so equal strings are not merged.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using SheetWorkbook = DocumentFormat.OpenXml.Spreadsheet.Workbook;

namespace T2200DocAutomation.Core.Tests;

/// <summary>
/// Text written as an inline string rather than into the shared string table.
/// </summary>
public record Inline(string Text);

/// <summary>
/// Writes .xlsx workbooks for the tests: a string cell goes to the shared string table, a double
/// is a number, an Inline is an inline string and null leaves the cell out.
/// </summary>
public static class Workbook
{
    public static string Write(IEnumerable<object?[]> rows, string sheetName = "Import Sheet", bool date1904 = false)
    {
        // A GUID name keeps concurrent tests from colliding; nothing here deletes the file.
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        using var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
        var workbookPart = document.AddWorkbookPart();
        var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
        var strings = workbookPart.AddNewPart<SharedStringTablePart>();
        strings.SharedStringTable = new SharedStringTable();
        var sheetData = new SheetData();
        uint rowIndex = 0;
        foreach (var values in rows)
        {
            var row = new Row { RowIndex = ++rowIndex };
            for (int column = 0; column < values.Length; column++)
            {
                var cell = new Cell { CellReference = ColumnName(column) + rowIndex };
                // Any other type, such as a boxed int, matches no case and yields an empty cell
                // with only its reference.
                switch (values[column])
                {
                    // Continue skips AppendChild, so a null leaves no cell at all rather than an
                    // empty one.
                    case null:
                        continue;
                    case double number:
                        cell.CellValue = new CellValue(number);
                        break;
                    case Inline inline:
                        cell.DataType = CellValues.InlineString;
                        cell.InlineString = new InlineString(new Text(inline.Text));
                        break;
                    case string text:
                        strings.SharedStringTable.AppendChild(new SharedStringItem(new Text(text)));
                        cell.DataType = CellValues.SharedString;
                        // The index is the position of the item just appended: the second string
                        // written gives count 2, so index 1.
                        cell.CellValue = new CellValue(strings.SharedStringTable.ChildElements.Count - 1);
                        break;
                }
                row.AppendChild(cell);
            }
            sheetData.AppendChild(row);
        }
        worksheetPart.Worksheet = new Worksheet(sheetData);
        workbookPart.Workbook = new SheetWorkbook(
            new WorkbookProperties { Date1904 = date1904 },
            new Sheets(new Sheet
            {
                Name = sheetName, SheetId = 1, Id = workbookPart.GetIdOfPart(worksheetPart)
            }));
        return path;
    }

    /// <summary>
    /// Bijective base 26: 25 gives Z, 26 gives A then A (26/26-1 = 0, 26%26 = 0), so AA, and 701
    /// gives ZZ.
    /// </summary>
    private static string ColumnName(int column) =>
        (column < 26 ? "" : ColumnName(column / 26 - 1)) + (char) ('A' + column % 26);
}
