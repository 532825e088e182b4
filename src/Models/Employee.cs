/*
 * Holds one employee's row of answers for the form. Each public property carries a column header
 * through ExcelColumn and wraps the cell text in a typed cell value: plain text, money or date.
 * The constructor walks the properties by reflection and fills each typed one with an empty value,
 * so a property that no cell sets still gives empty output instead of null. Dates depend on
 * IsDate1904, which picks the workbook's day-count epoch; SignatureDate reads it at assignment, so
 * it must be set first. ToString lists every public property with its display text and cell
 * reference.
 */
using System.Reflection;
using System.Text;
using T2200DocAutomation.Core.Utils;

namespace T2200DocAutomation.Core.Models;

public partial class Employee
{
    /// <summary>
    /// Chooses the epoch for date serials. The constructor builds its default date values while
    /// this is still false, which has no effect because an empty raw value never touches the epoch;
    /// only SignatureDate, assigned later, uses the value the caller sets.
    /// </summary>
    public bool IsDate1904 {get; set;} = false;

    /// <summary>
    /// Each header string is the column title tied to the property; the null! initial values are
    /// replaced by the constructor before any caller sees them.
    /// </summary>
    [ExcelColumn("Last Name")] public ExcelValue<string> LastName {get; set;} = null!;

    [ExcelColumn("First Name")] public ExcelValue<string> FirstName {get; set;} = null!;

    [ExcelColumn("Tax Year")] public ExcelValue<string> TaxYear {get; set;} = null!;

    [ExcelColumn("Job Title")] public ExcelValue<string> JobTitle {get; set;} = null!;

    [ExcelColumn("Description")] public ExcelValue<string> Description {get; set;} = null!;

    [ExcelColumn("Name of Employer")] public ExcelValue<string> NameOfEmployer {get; set;} = null!;

    [ExcelColumn("Employer address")] public ExcelValue<string> EmployerAddress {get; set;} = null!;

    [ExcelColumn("Question 1 require to pay own expenses?")]
    public ExcelValue<string> Q1RequireToPayOwnExpenses {get; set;} = null!;

    /// <summary>
    /// Date columns of this type print as yyyyMMdd; for example serial 45000 in the 1900 system
    /// shows as 20230315.
    /// </summary>
    [ExcelColumn("Question 1 start period")]
    public ExcelDateValueIso8601NoHyphen Q1StartPeriod {get; set;} = null!;

    [ExcelColumn("Question 1 end period")] public ExcelDateValueIso8601NoHyphen Q1EndPeriod {get; set;} = null!;

    [ExcelColumn("Question 1 break period")]
    public ExcelValue<string> Q1BreakPeriod {get; set;} = null!;

    [ExcelColumn("Question 2 commissioned employee?")]
    public ExcelValue<string> Q2CommissionedEmployee {get; set;} = null!;

    /// <summary>
    /// Money columns keep the raw text and a parsed decimal, and an empty cell stays distinct from
    /// a zero amount.
    /// </summary>
    [ExcelColumn("Question 2 commissions paid")]
    public FinancialCellValue Q2CommissionsPaid {get; set;} = null!;

    [ExcelColumn("Question 2 type of goods sold")]
    public ExcelValue<string> Q2TypeOfGoodsSold {get; set;} = null!;

    [ExcelColumn("Question 2 is business dev account")]
    public ExcelValue<string> Q2IsBusinessDevAccount {get; set;} = null!;

    [ExcelColumn("Question 2 commission in box 14")]
    public ExcelValue<string> Q2CommissionInBox14 {get; set;} = null!;

    [ExcelColumn("Question 3 rent office?")]
    public ExcelValue<string> Q3RentOffice {get; set;} = null!;

    [ExcelColumn("Question 3 employ assistant?")]
    public ExcelValue<string> Q3EmployAssistant {get; set;} = null!;

    [ExcelColumn("Question 3 pay for supplies?")]
    public ExcelValue<string> Q3PayForSupplies {get; set;} = null!;

    [ExcelColumn("Question 3 pay for cellphone?")]
    public ExcelValue<string> Q3PayForCellphone {get; set;} = null!;

    [ExcelColumn("Question 4 wfh")] public ExcelValue<string> Q4WFH {get; set;} = null!;

    [ExcelColumn("Question 4 worked more than 50 percent of the time")]
    public ExcelValue<string> Q4WorkedMoreThan50Percent {get; set;} = null!;

    [ExcelColumn("Question 4 use workspace regularly")]
    public ExcelValue<string> Q4UseWorkspaceRegularly {get; set;} = null!;

    [ExcelColumn("Question 5 reimbursement?")]
    public ExcelValue<string> Q5Reimbursement {get; set;} = null!;

    [ExcelColumn("Question 5 amount1")] public FinancialCellValue Q5Amount1 {get; set;} = null!;

    [ExcelColumn("Question 5 type1")] public ExcelValue<string> Q5Type1 {get; set;} = null!;

    [ExcelColumn("Question 5 type1 included on t4 slip?")]
    public ExcelValue<string> Q5Type1IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 5 amount2")] public FinancialCellValue Q5Amount2 {get; set;} = null!;

    [ExcelColumn("Question 5 type2")] public ExcelValue<string> Q5Type2 {get; set;} = null!;

    [ExcelColumn("Question 5 type2 included on t4 slip?")]
    public ExcelValue<string> Q5Type2IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 5 amount3")] public FinancialCellValue Q5Amount3 {get; set;} = null!;

    [ExcelColumn("Question 5 type3")] public ExcelValue<string> Q5Type3 {get; set;} = null!;

    [ExcelColumn("Question 5 type3 included on t4 slip?")]
    public ExcelValue<string> Q5Type3IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 6 require travel?")]
    public ExcelValue<string> Q6RequireTravel {get; set;} = null!;

    [ExcelColumn("Question 6 travel area")]
    public ExcelValue<string> Q6TravelArea {get; set;} = null!;

    [ExcelColumn("Question 7 12 hours away?")]
    public ExcelValue<string> Q7TwelveHoursAway {get; set;} = null!;

    [ExcelColumn("Question 7 how often")]
    public ExcelValue<string> Q7HowOften {get; set;} = null!;

    [ExcelColumn("Question 8 vehicle allowance?")]
    public ExcelValue<string> Q8VehicleAllowance {get; set;} = null!;

    [ExcelColumn("Question 8 fixed allowance amount")]
    public FinancialCellValue Q8FixedAllowanceAmount {get; set;} = null!;

    [ExcelColumn("Question 8 per km")] public ExcelValue<string> Q8PerKm {get; set;} = null!;

    [ExcelColumn("Question 8 per km amount received")]
    public FinancialCellValue Q8PerKmAmountReceived {get; set;} = null!;

    [ExcelColumn("Question 8 amount on T4")]
    public FinancialCellValue Q8AmountOnT4 {get; set;} = null!;

    [ExcelColumn("Question 9 company vehicle?")]
    public ExcelValue<string> Q9CompanyVehicle {get; set;} = null!;

    [ExcelColumn("Question 9 company vehicle expenses?")]
    public ExcelValue<string> Q9CompanyVehicleExpenses {get; set;} = null!;

    [ExcelColumn("Question 9 amount1")] public FinancialCellValue Q9Amount1 {get; set;} = null!;

    [ExcelColumn("Question 9 expense 1 description")]
    public ExcelValue<string> Q9Expense1Description {get; set;} = null!;

    [ExcelColumn("Question 9 amount2")] public FinancialCellValue Q9Amount2 {get; set;} = null!;

    [ExcelColumn("Question 9 expense 2 description")]
    public ExcelValue<string> Q9Expense2Description {get; set;} = null!;

    [ExcelColumn("Question 9 amount3")] public FinancialCellValue Q9Amount3 {get; set;} = null!;

    [ExcelColumn("Question 9 expense 3 description")]
    public ExcelValue<string> Q9Expense3Description {get; set;} = null!;

    [ExcelColumn("Question 10 will reimburse employee?")]
    public ExcelValue<string> Q10WillReimburseEmployee {get; set;} = null!;

    [ExcelColumn("Question 10 amount1")] public FinancialCellValue Q10Amount1 {get; set;} = null!;

    [ExcelColumn("Question 10 expense 1 description")]
    public ExcelValue<string> Q10Expense1Description {get; set;} = null!;

    [ExcelColumn("Question 10 amount1 included on t4 slip?")]
    public ExcelValue<string> Q10Amount1IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 10 amount2")] public FinancialCellValue Q10Amount2 {get; set;} = null!;

    [ExcelColumn("Question 10 expense 2 description")]
    public ExcelValue<string> Q10Expense2Description {get; set;} = null!;

    [ExcelColumn("Question 10 amount2 included on t4 slip?")]
    public ExcelValue<string> Q10Amount2IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 10 amount3")] public FinancialCellValue Q10Amount3 {get; set;} = null!;

    [ExcelColumn("Question 10 expense 3 description")]
    public ExcelValue<string> Q10Expense3Description {get; set;} = null!;

    [ExcelColumn("Question 10 amount3 included on t4 slip?")]
    public ExcelValue<string> Q10Amount3IncludedOnT4 {get; set;} = null!;

    [ExcelColumn("Question 11 pay for other expenses?")]
    public ExcelValue<string> Q11PayForOtherExpenses {get; set;} = null!;

    [ExcelColumn("Question 11 types of expenses")]
    public ExcelValue<string> Q11TypesOfExpenses {get; set;} = null!;

    [ExcelColumn("Question 12 trades person?")]
    public ExcelValue<string> Q12TradesPerson {get; set;} = null!;

    [ExcelColumn("Question 12 buy tools for work")]
    public ExcelValue<string> Q12BuyToolsForWork {get; set;} = null!;

    [ExcelColumn("Question 12 all tools on list by employee")]
    public ExcelValue<string> Q12AllToolsOnListByEmployee {get; set;} = null!;

    [ExcelColumn("Question 13 mechanic?")]
    public ExcelValue<string> Q13Mechanic {get; set;} = null!;

    [ExcelColumn("Question 13 mechanic lead to designation?")]
    public ExcelValue<string> Q13MechanicLeadToDesignation {get; set;} = null!;

    [ExcelColumn("Question 13 mechanic buy tools for work?")]
    public ExcelValue<string> Q13MechanicBuyToolsForWork {get; set;} = null!;

    [ExcelColumn("Question 13 mechanic all tools on list by employee?")]
    public ExcelValue<string> Q13MechanicAllToolsOnListByEmployee {get; set;} = null!;

    [ExcelColumn("Question 14 forestry operations?")]
    public ExcelValue<string> Q14ForestryOperations {get; set;} = null!;

    [ExcelColumn("Question 14 forestry saw?")]
    public ExcelValue<string> Q14ForestrySaw {get; set;} = null!;

    [ExcelColumn("Name of authorized Person")]
    public ExcelValue<string> NameOfAuthorizedPerson {get; set;} = null!;

    [ExcelColumn("Title of Authorized Person")]
    public ExcelValue<string> TitleOfAuthorizedPerson {get; set;} = null!;

    [ExcelColumn("Telephone")] public ExcelValue<string> Telephone {get; set;} = null!;

    [ExcelColumn("Ext.")] public ExcelValue<string> Extension {get; set;} = null!;

    /// <summary>
    /// Backing date for SignatureDate; it stays null until the setter runs, and the constructor
    /// never fills it because the public property is a plain string.
    /// </summary>
    private ExcelDateValueIso8601? signatureDate;

    /// <summary>
    /// Cell reference handed to the signature date value, where it appears in the FormatException
    /// message if the text cannot be parsed.
    /// </summary>
    private string _signatureDateCellRef = string.Empty;
        
    /// <summary>
    /// Replaces each null! placeholder of a cell-value property with an empty value, choosing by
    /// property type: generic ExcelValue&lt;T&gt;, then FinancialCellValue, then any other
    /// IExcelCellValue. Plain properties such as IsDate1904 and SignatureDate match none of the
    /// branches and keep their own values.
    /// </summary>
    public Employee()
    {
        // GetProperties() with no flags returns public properties only, so private fields such as
        // signatureDate are not touched.
        foreach (var prop in GetType().GetProperties())
            if (prop.PropertyType.IsGenericType &&
                prop.PropertyType.GetGenericTypeDefinition() == typeof(ExcelValue<>))
            {
                var innerType = prop.PropertyType.GetGenericArguments()[0];

                // string gets string.Empty rather than null; any other T gets Activator's default
                // instance, which is 0 for a value type such as int and requires a parameterless
                // constructor for a reference type.
                var defValue =
                    innerType == typeof(string) ? String.Empty : Activator.CreateInstance(innerType);
                // Calls ExcelValue<T>(value, cellReference) with an empty reference, through
                // SafeFactory so that a constructor error surfaces as its own exception type.
                var defExcelValue =
                    SafeFactory.CreateInstance(prop.PropertyType, defValue, string.Empty);
                
                prop.SetValue(this, defExcelValue);
            }
            else if (prop.PropertyType == typeof(FinancialCellValue))
            {
                // Empty raw text sets the empty flag, so ToFinancialString returns an empty string
                // rather than 0.00.
                prop.SetValue(this, new FinancialCellValue(String.Empty, String.Empty));
            }
            else
                if (typeof(IExcelCellValue).IsAssignableFrom(prop.PropertyType))
                {
                    // For the two date types this matches the (string, string, bool) constructor;
                    // the empty raw value leaves ActualDate at DateTime.MinValue, which their
                    // display methods print as an empty string.
                    object? instance = CreateDefaultCellValue(prop.PropertyType, IsDate1904);

                    // For types not supported by CreateDefaultCellValue, do nothing / skip.
                    if (instance != null)
                    {
                        prop.SetValue(this, instance);
                    }
                }
    }

    /// <summary>
    /// Picks a constructor by signature, trying the most parameters first, and always passes empty
    /// strings, so any type whose constructor parses text must accept empty input; returns null
    /// when none of the three shapes exists.
    /// </summary>
    private static object? CreateDefaultCellValue(Type type, bool isDate1904)
    {
        // Try most specific constructor first: (string value, string cellRef, bool)
        // This covers date types that need the 1900/1904 epoch toggle.
        var withBool = type.GetConstructor([typeof(string), typeof(string), typeof(bool)]);
        if (withBool != null)
            return SafeFactory.CreateInstance(type, string.Empty, string.Empty, isDate1904);

        // Try (string value, string cellRef)
        var simple = type.GetConstructor([typeof(string), typeof(string)]);
        if (simple != null)
            return SafeFactory.CreateInstance(type, string.Empty, string.Empty);

        // Try parameterless
        var parameterless = type.GetConstructor(Type.EmptyTypes);
        if (parameterless != null)
            return SafeFactory.CreateInstance(type);
        
        // Unsupported: skip assignment
        return null;
    }

    /// <summary>
    /// Exposed as text: reading gives yyyy-MM-dd or empty, and writing parses a day serial.
    /// Example: setting "45000" with IsDate1904 false gives 1899-12-30 plus 45000 days, which reads
    /// back as 2023-03-15; with IsDate1904 true the same text counts from 1904-01-01. A non-empty
    /// value that is not a number throws FormatException from the setter.
    /// </summary>
    [ExcelColumn("Signature date")]
    public string SignatureDate
    {
        // A field that was never set and an assigned empty value both read back as an empty
        // string.
        get => signatureDate?.ConvertExcelDateToIso8601() ?? string.Empty;
        set =>
            signatureDate = new ExcelDateValueIso8601(value,
                                                      _signatureDateCellRef,
                                                      IsDate1904);
    }

    /// <summary>
    /// Builds a readable dump: a header with the name, then one numbered line per public instance
    /// property in the order reflection returns them.
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();

        sb.AppendLine("┌──────────");
        sb.AppendLine($"│ Employee: {LastName}, {FirstName}");
        sb.AppendLine("└──────────────────────────────────────────────────────────");

        // The counter starts at 0 and is incremented before use, so numbering begins at (1).
        int i = 0;

        foreach (var prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            i++;

            object? value = prop.GetValue(this);

            // Cell values print their formatted text plus the source cell; other properties such
            // as IsDate1904 and SignatureDate use plain ToString; "null" appears only for a
            // property still holding null.
            string displayValue = value switch
            {
                null             => "null",
                IExcelCellValue c => c.ToDisplayString() + " (cell " + c.CellReference + ")",
                _                => value?.ToString() ?? string.Empty
            };

            sb.AppendLine($"({i}) {prop.Name}: {displayValue}");
        }

        return sb.ToString();
    }
}
