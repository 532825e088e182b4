/*
 * Declares the personal and expense part of Employee, whose ExcelColumn attributes name the header
 * text that the workbook reader matches to fill each property. Only attributed properties are
 * filled from the sheet; the rest keep their initial values. Surname, GivenName and SIN store
 * their ExcelValue with the cell reference cut to its column letters. The expense amounts start at
 * "0.00", so a missing column or cell leaves zero.
 */
using T2200DocAutomation.Core.Interfaces;
using T2200DocAutomation.Core.Utils;

namespace T2200DocAutomation.Core.Models;

public partial class Employee : IEmployee
{
    /// <summary>
    /// These fields only receive the output of StripCellReference, so they hold column letters,
    /// e.g. "B" for a name read from B7.
    /// </summary>
    private ExcelValue<string> _surname;
    private ExcelValue<string> _givenName;
    private ExcelValue<string> _sin;

    #region Personal Information

    [ExcelColumn("Surname")]
    public ExcelValue<string> Surname
    {
        get => _surname;
        set => _surname = StripCellReference(value);
    }

    [ExcelColumn("Given name")]
    public ExcelValue<string> GivenName
    {
        get => _givenName;
        set => _givenName = StripCellReference(value);
    }

    [ExcelColumn("SIN")]
    public ExcelValue<string> SIN
    {
        get => _sin;
        set => _sin = StripCellReference(value);
    }

    /// <summary>
    /// Has no ExcelColumn attribute, so the reader leaves this and the other unattributed
    /// properties at their initial values.
    /// </summary>
    public string ContractStartDate { get; set; } = string.Empty;

    /// <summary>
    /// Unlike the name fields, this keeps any reference unchanged and has no initial value.
    /// </summary>
    public ExcelValue<string> ContractEndDate { get; set; }

    public string CompleteDate { get; set; } = string.Empty;

    public string Position { get; set; } = string.Empty;

    public string Street { get; set; } = string.Empty;

    public string City { get; set; } = string.Empty;

    public string Postal_Code { get; set; } = string.Empty;

    #endregion

    #region Worked Hours Information

    public string WorkDate { get; set; } = string.Empty;

    public string EffectiveDate { get; set; } = string.Empty;

    /// <summary>
    /// Not read from the sheet, so it stays zero unless set elsewhere.
    /// </summary>
    public decimal Hours { get; set; } = 0;

    #endregion

    #region Allowable Expenses Info

    /// <summary>
    /// The default stands when the sheet has no "Vehicle kms" header or the row omits that cell;
    /// the same holds for each expense property below.
    /// </summary>
    [ExcelColumn("Vehicle kms")]
    public FinancialCellValue? VehicleKM { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Vehicle expenses")]
    public FinancialCellValue? VehicleExpenses { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Tools")]
    public FinancialCellValue? Tools { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Supplies")]
    public FinancialCellValue? Supplies { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Safety attire footwear")]
    public FinancialCellValue? SafetyAttireAndFootwear { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Uniform attire footwear")]
    public FinancialCellValue? UniformAndFootwear { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Cell costs")]
    public FinancialCellValue? CellCosts { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Office costs")]
    public FinancialCellValue? OfficeCosts { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Childcare costs")]
    public FinancialCellValue? ChildcareCosts { get; set; } = new FinancialCellValue("0.00");

    [ExcelColumn("Subscription and misc costs")]
    public FinancialCellValue? SubscriptionsAndMisc { get; set; } = new FinancialCellValue("0.00");

    #endregion

    #region Support Methods

    /// <summary>
    /// Cleans ex "D4" -> "D"; "D13" -> "D"
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static ExcelValue<string>? StripCellReference(ExcelValue<string>? value)
    {
        // A null value throws ArgumentException, so these properties can never be set to null. A
        // blank CellReference, as the constructor gives, stays blank.
        if(value is null)
        {
            throw new ArgumentException(
                $"parameter value may not be null or whitespace or cell reference. Passed value: {value}"
            );
        }

        // Remove all digits from the cell reference
        var result = value.CellReference
                        .Split(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" }, 
                            StringSplitOptions.RemoveEmptyEntries)
                        .FirstOrDefault() ?? string.Empty;

        // The Value carries over unchanged and only the reference is replaced, e.g. "AB12" becomes
        // "AB".
        return new ExcelValue<string>(
            value: value.Value,
            cellReference: result
        );
    }

    #endregion
}
