/*
 * Reads employee rows from a named worksheet of an .xlsx workbook into Employee objects, working
 * on a temporary copy of the file that is deleted afterward. ReadWorkbookValues opens the copy
 * with the Open XML SDK and finds the sheet through GetSheetByName. It then matches header-row
 * text against the ExcelColumn attributes on Employee's public properties to learn which column
 * index feeds which property. Each later row becomes one Employee: GetCellText turns each cell
 * into text, and the property's type decides how that text is converted. A tab-separated text dump
 * of the sheet is built alongside, but ReadAsync keeps only the employee list.
 */
using System.Reflection;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using T2200DocAutomation.Core.Interfaces;
using T2200DocAutomation.Core.Models;
using T2200DocAutomation.Core.Utils;

namespace T2200DocAutomation.Core.Excel._2024;

public class ExcelReader : IExcelReader
{
    /// <summary>
    /// Reads the sheet named "Import Sheet" and skips one row, so the second Row element is taken
    /// as the header.
    /// </summary>
    public async Task<List<Employee>> ReadAsync(string filepath)
    {
        // The delay makes the method yield once; the workbook reading that follows runs
        // synchronously.
        await Task.Delay(1);
        return ReadWorkbookValues(filepath, 1, "Import Sheet").employees;
    }

    /// <summary>
    /// Read the rows of a excel sheet as text
    /// </summary>
    /// <param name="excelFilePath"></param>
    /// <param name="numberOfRowsToSkip"></param>
    /// <param name="sheetName"></param>
    /// <returns></returns>
    private static (string content, List<Employee> employees) ReadWorkbookValues( 
        string excelFilePath, int numberOfRowsToSkip = 0, string sheetName = "Sheet1")
    {
        var employees = new List<Employee>();

        if (!File.Exists(excelFilePath))
            throw new FileNotFoundException("Excel file not found", excelFilePath);

        // Create a unique temporary file name to copy the excel file into.
        // By copying the file we can be exceptionally confident that the source file will never get locked up by this app.
        string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + Path.GetExtension(excelFilePath));

        Console.WriteLine(tempPath);
        
        // Copy to avoid locks
        File.Copy(excelFilePath, tempPath, overwrite: false);

        // Collects a tab-separated copy of every data row, headed by the sheet's name and
        // relationship id; it becomes the content half of the returned tuple.
        var sb = new StringBuilder();

        // The finally block removes the temporary copy whether parsing succeeds or throws.
        try
        {
            // Opened read-only, and only the copy is opened, so the source file is not held open
            // by the SDK.
            using (var document = SpreadsheetDocument.Open(tempPath, false))
            {
                var workbookPart = document.WorkbookPart;
                if (workbookPart == null)
                    throw new InvalidOperationException("Part of the Workbook is missing in the Excel file.");

                // Null when the workbook stores no shared strings; GetCellText then returns an
                // empty string for shared-string cells with a numeric index.
                var sharedStrings = workbookPart.SharedStringTablePart?.SharedStringTable;

                // Whether serial dates count from the 1904 date system; it is copied onto every
                // Employee and passed into each ExcelDateValueIso8601NoHyphen.
                bool is1904 = workbookPart.Workbook.WorkbookProperties?.Date1904?.Value ?? false;

                if (workbookPart.Workbook.Sheets == null)
                {
                    throw new InvalidOperationException("Workbook does not contain any sheets.");
                }

                var sheets = workbookPart.Workbook.Sheets.Elements<Sheet>();
                // Throws ArgumentException when no sheet carries this name.
                var sheet = GetSheetByName(sheets, sheetName);

                sb.AppendLine($"--- Sheet Name: {sheet.Name} ---");
                sb.AppendLine($"--- Sheet Id: {sheet.Id} ---");
                // The sheet's Id is a relationship id that resolves to the worksheet part holding
                // the cells.
                var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id!);
                var sheetData = worksheetPart.Worksheet.Elements<SheetData>().FirstOrDefault();
                if (sheetData == null)
                {
                    sb.AppendLine("(no data)");
                }

                var propType = typeof(Employee);
                // Maps each ExcelColumn header text to its property; properties without the
                // attribute are never filled from the sheet, and two properties sharing a header
                // make ToDictionary throw.
                var headerToProp = propType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { Prop = p, Attr = p.GetCustomAttribute<ExcelColumnAttribute>() })
                .Where(x => x.Attr != null)
                .ToDictionary(x => x.Attr!.Header, x => x.Prop);

                if (sheetData == null)
                {
                    throw new InvalidOperationException("Sheet data is not found. Cannot read header row.");
                }

                // Build a map of column index to PropertyInfo
                var headerRow = sheetData.Elements<Row>().Skip(numberOfRowsToSkip).First();
                // The header row is found by skipping Row elements present in the XML, not by
                // worksheet row number, and First throws if too few rows exist. The map keys on
                // one-based column index, e.g. a "Tools" header in cell D2 maps 4 to the Tools
                // property; header cells whose text matches no attribute are dropped.
                Dictionary<int, PropertyInfo> colIndexToProp = headerRow.Elements<Cell>()
                    .Select(cell => 
                    {
                        int index = GetColumnIndex(cell);
                        string cellValue = GetCellText(cell, sharedStrings);
                        if (headerToProp.TryGetValue(cellValue, out var propInfo))
                            return new { index, propInfo };
                        else
                            return null;  // Return null for non-matching cell values
                    })
                    .Where(x => x != null)  // Filter out the null results
                    .ToDictionary(x => x!.index, x => x!.propInfo);

                // Starts one Row element after the header; every remaining row, blank or not,
                // yields an Employee.
                foreach (Row row in sheetData.Elements<Row>().Skip(numberOfRowsToSkip + 1))
                {
                    var employee = new Employee();
                    employee.IsDate1904 = is1904;

                    bool isFirstCell = true;

                    foreach (Cell cell in row.Elements<Cell>())
                    {
                        // A tab goes before every cell except the first; cells absent from the row
                        // XML add no tab, so text columns can shift.
                        if (!isFirstCell) sb.Append('\t');
                        isFirstCell = false;

                        int colIndex = GetColumnIndex(cell);
                        // Only columns whose header matched a property are converted; the others
                        // appear in the text dump only.
                        if (colIndexToProp.TryGetValue(colIndex, out var propertyInfo))
                        {
                            string cellValue =  GetCellText(cell, sharedStrings);
                            // A reference such as "D5"; the ExcelValue<string> setters on Employee
                            // reduce it to "D".
                            string cellReference = cell.CellReference!;

                            // Set the value
                            object propertyInstance;

                            if (propertyInfo.PropertyType == typeof(string))
                            {
                                propertyInstance = cellValue;
                            }
                            else if (propertyInfo.PropertyType.IsGenericType 
                                    && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(ExcelValue<>))
                            {
                                var genericType = propertyInfo.PropertyType.GetGenericArguments()[0];
                                // Parses the cell text into the ExcelValue's type argument; for
                                // string this keeps the text, while text that does not parse for a
                                // numeric argument, such as an empty cell, throws FormatException.
                                var convertedValue = Convert.ChangeType(cellValue, genericType);

                                // Builds the ExcelValue<T> through SafeFactory from the converted
                                // value and the cell reference.
                                propertyInstance = SafeFactory.CreateInstance(
                                    propertyInfo.PropertyType, convertedValue, cellReference);
                            }
                            else if (propertyInfo.PropertyType == typeof(FinancialCellValue))
                            {
                                propertyInstance = new FinancialCellValue(cellValue, cellReference);
                            }
                            else if (propertyInfo.PropertyType == typeof(ExcelDateValueIso8601NoHyphen))
                            {
                                propertyInstance = new ExcelDateValueIso8601NoHyphen(cellValue, cellReference, is1904);
                            }
                            else
                            {
                                // Any other property type is converted from the cell text
                                // directly, e.g. "12.5" into a decimal.
                                propertyInstance = Convert.ChangeType(cellValue, propertyInfo.PropertyType);
                            }

                            // For the ExcelValue<string> properties this runs the setter that
                            // strips the row digits from the reference. If two sheet columns carry
                            // the same header, both map to one property and the later cell in the
                            // row overwrites the earlier.
                            propertyInfo.SetValue(employee, propertyInstance);
                        }

                        // We dont need to worry about converting string back to ExcelValue<T>, because the cells in Excel
                        // where the ExcelValue<string> are from is also a string representation of the given value

                        sb.Append(GetCellText(cell, sharedStrings));
                    }

                    // Added even if no cell matched, leaving every mapped property at its default.
                    employees.Add(employee);

                    sb.AppendLine();
                }

                sb.AppendLine();
            }
        }
        finally
        {
            // Best effort removal of the temporary copy.
            try { File.Delete(tempPath); } catch { /* ignore */ }
        }

        var content = sb.ToString();
        return (content, employees);
    }

    /// <summary>
    /// Extract the cell string text from the sheet row regardless of source
    /// </summary>
    /// <param name="cell"></param>
    /// <param name="sharedStrings"></param>
    /// <returns></returns>
    private static string GetCellText(Cell cell, SharedStringTable? sharedStrings)
    {
        // A formula cell returns its cached result before the type checks, so a boolean formula
        // yields "1" rather than "TRUE".
        if (cell.CellFormula != null && cell.CellValue != null)
            return cell.CellValue.InnerText;

        if (cell.DataType != null && cell.DataType == CellValues.SharedString)
        {
            // If the index does not parse, control falls through to the final return and the raw
            // value text comes back.
            if (int.TryParse(cell.CellValue?.InnerText, out int index))
            {
                // ElementAt walks the table's child items to the zero-based index; an index past
                // the end throws.
                string? item = sharedStrings?.ElementAt(index)?.InnerText;
                return item ?? string.Empty; 
            }
        }

        if (cell.DataType != null && cell.DataType == CellValues.InlineString)
            return cell.InlineString?.Text?.Text ?? string.Empty;

        // Booleans are stored as "1" or "0"; anything other than "1", including a missing value,
        // becomes "FALSE".
        if (cell.DataType != null && cell.DataType == CellValues.Boolean)
            return cell.CellValue?.InnerText == "1" ? "TRUE" : "FALSE";

        // This includes numbers and dates
        return cell.CellValue?.InnerText ?? string.Empty;
    }

    /// <summary>
    /// Returns the letters of the cell reference and their one-based column number, reading the
    /// letters as base 26 with A as 1, e.g. "AA10" gives ("AA", 27).
    /// </summary>
    public static (string Column, int Index) GetCellColumnInfo(Cell cell)
    {
        if (cell.CellReference == null)
            throw new InvalidOperationException("CellReference is null");

        string cellRef = cell.CellReference.Value!;

        // 1. Strip out digits to get the alphabetical portion (e.g. "A", "B", "AA", etc.).
        string columnString = new string(cellRef.Where(ch => !char.IsDigit(ch)).ToArray());

        // 2. Convert that alphabetical portion to a one-based integer index.
        int index = 0;
        foreach (char c in columnString)
        {
            index = (index * 26) + (c - 'A' + 1);
        }

        // Return the tuple
        return (Column: columnString, Index: index);
    }

    /// <summary>
    /// Same base-26 calculation as GetCellColumnInfo, over the letters from GetColumnName; e.g. for
    /// "AB3", A gives 1, then 1 * 26 + 2 = 28.
    /// </summary>
    public static int GetColumnIndex(Cell cell)
    {
        string columnString = GetColumnName(cell);

        int index = 0;
        foreach (char c in columnString)
        {
            // Letters are expected in uppercase, as Excel writes references.
            index = index * 26 + (c - 'A' + 1);
        }
        return index;
    }

    public static string GetColumnName(Cell cell)
    {
        // Throws when the cell has no reference, so both column helpers and the reader fail on
        // such a cell.
        if (cell.CellReference == null)
            throw new InvalidOperationException("CellReference is null");

        // The CellReference looks like "A1", "B2", etc.
        string cellRef = cell.CellReference.Value!;

        // 1. Strip out digits to get the alphabetical portion (e.g. "A", "B", "AA", etc.).
        string columnString = new string(cellRef.Where(ch => !char.IsDigit(ch)).ToArray());
        return columnString;
    }

    /// <summary>
    /// Looks up by name when one is given, otherwise by relationship id; a given name wins even if
    /// it matches nothing. With neither, or with no match, it throws ArgumentException.
    /// </summary>
    public static Sheet GetSheetByName(IEnumerable<Sheet> sheets, string? sheetName = default, string? sheetRelationshipId = default)
    {
        Sheet? sheet =  
            !string.IsNullOrEmpty(sheetName) ? sheets.FirstOrDefault(s => s.Name == sheetName) :
            !string.IsNullOrEmpty(sheetRelationshipId) ? sheets.FirstOrDefault(s => s.Id!.Value == sheetRelationshipId) : 
            null;
        if (sheet == null)
        {
            throw new ArgumentException($"Could not find sheet '{sheetName ?? sheetRelationshipId}' in workbook.");
        }
        return sheet;
    }
}
