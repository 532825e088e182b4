/*
 * Fills the T2200 PDF template for each employee record and writes one flattened PDF per employee
 * into the output directory. GenerateAsync checks its arguments, picks a per-year fill method by
 * exact match on the template year, and calls it once for each employee in list order. Each fill
 * method reads a template embedded in the assembly and sets form fields by their full names. It
 * writes follow-up answers only when the parent yes/no answer maps to the yes code, draws a
 * signature image or signature text on page 3, can stamp a translucent diagonal watermark on every
 * page, then flattens the fields and closes the document. RadioButtonChoice turns spreadsheet
 * answers such as yes, n or N/A into the radio-group codes the template expects, and every gating
 * check compares against its "0" result.
 */
using iText.Forms;
using iText.IO.Font.Constants;
using iText.IO.Image;
using iText.Kernel.Font;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Element;
using T2200DocAutomation.Core.Models;
using T2200DocAutomation.Core.Utils;
using T2200DocAutomation.Core.Interfaces;

namespace T2200DocAutomation.Core.Excel._2024;

/// <summary>
/// Class which populates PDF forms using employee information
/// contained in .xlsx data sheets.
/// </summary>
public class PdfGenerator : IPdfGenerator
{
    /// <summary>
    /// Fills out PDF T2200 tax documents using employee
    /// data.
    /// </summary>
    /// <param name="employees">A list of employees from an .xlsx data sheet.</param>
    /// <param name="outputDirectoryPath">Filled in PDF documents will be saved
    /// to this output directory path.</param>
    /// <param name="templateYear">Template year. Currently supported = 2024, 2025.</param>
    /// <param name="trialVersion">Watermarks PDFs as an uneditable trial version
    /// if true.</param>
    public Task GenerateAsync(List<Employee> employees, string outputDirectoryPath,
        string templateYear, bool trialVersion)
    {
        // Passes string.Empty as the signature so that the IsNullOrEmpty check in the fill methods
        // skips drawing a signature altogether.
        return GenerateAsync(employees, outputDirectoryPath, string.Empty, templateYear, trialVersion);
    }

    /// <summary>
    /// Validates the inputs and then fills one template per employee for the chosen year. The year
    /// is matched with ordinal, case-sensitive Equals against "2024" and "2025" only, so a value
    /// such as "2023" or "2024 " produces no files and raises no error. An empty employee list also
    /// writes nothing. Everything runs synchronously on the calling thread.
    /// </summary>
    public Task GenerateAsync(List<Employee> employees, string outputDirectoryPath,
        string signatureImagePath,
        string templateYear, bool trialVersion)
    {
        // These checks reject only null references. An empty outputDirectoryPath still passes, and
        // Path.Combine("", "T2200-….pdf") then yields a bare file name, so the PDF lands in the
        // process's current working directory.
        ArgumentNullException.ThrowIfNull(employees);
        ArgumentNullException.ThrowIfNull(templateYear);
        ArgumentNullException.ThrowIfNull(outputDirectoryPath);
        // signatureImagePath does double duty: it is an image path when such a file exists and
        // otherwise literal signature text. Null is rejected here, and an empty string means no
        // signature is drawn.
        ArgumentNullException.ThrowIfNull(signatureImagePath);

        // Ensure we never pass null downstream when an image is supplied
        signatureImagePath ??= string.Empty;

        // Process multiple PDFs depending on which template year was chosen
        if (templateYear.Equals("2024"))
        {
            // Employees are filled one after another. An exception for one employee, such as a
            // missing template field or an unreadable signature image, leaves the loop, so later
            // employees get no file while files already written for earlier ones stay on disk.
            foreach (var employee in employees)
            {
                FillOutT2200PdfTemplate_2024(employee, outputDirectoryPath, signatureImagePath, trialVersion);
            }
        }
        // This is a separate if rather than else-if, but templateYear cannot equal both strings,
        // so at most one of the two loops runs per call.
        if (templateYear.Equals("2025"))
        {
            foreach (var employee in employees)
            {
                FillOutT2200PdfTemplate_2025(employee, outputDirectoryPath, signatureImagePath, trialVersion);
            }
        }
        // All PDFs are already written by this point, so the returned task is always complete.
        // Awaiting it adds no concurrency and cannot surface exceptions, which are thrown directly
        // from this method instead.
        return Task.CompletedTask;
    }


    /// <summary>
    /// Produces one 2025-template PDF for one employee. It opens the embedded template as the
    /// reader and the employee's output path as the writer, then fills Parts A and B, every Part C
    /// question with its conditional follow-ups, and Part D. It then adds the optional signature
    /// and watermark, flattens, and closes. The output file is created when the PdfDocument is
    /// constructed, before any field is set.
    /// </summary>
    private void FillOutT2200PdfTemplate_2025(Employee employee, string outputDirectoryPath, string signatureImagePath, bool trialVersion)
    {
        // Load PDF from embedded resources
        var assembly = typeof(PdfPrintFormFields).Assembly;

        // The manifest name must match the embedded resource exactly: default namespace, folder
        // path with dots, then file name. The 2025 template is looked up under the _2024 folder
        // segment. A null stream throws before any output file is opened.
        using var pdfStream = assembly.GetManifestResourceStream("T2200DocAutomation.Core.Excel._2024.t2200-fill-25e.pdf")
                            ?? throw new FileNotFoundException("Embedded PDF not found in resources.");

        // Get time stamp
        DateTime ts = DateTime.Now;
        // The custom format gives a leading space, hour without padding, minutes, and the current
        // culture's AM/PM designator. For example, 2:05 PM in an English culture becomes " 2.05
        // PM", which is appended to the signature date in Part D.
        string timeStampMetadata = ts.ToString(" h.mm tt");

        // Create unique file names for each employee using their last and first name and tax year
        var fileName = $"T2200-{employee.LastName},{employee.FirstName}-{employee.TaxYear}.pdf";
        // The name is built from the string forms of LastName, FirstName and TaxYear. Two
        // employees sharing all three map to the same path, so the later one's PDF replaces the
        // earlier one's.
        var filePath = Path.Combine(outputDirectoryPath, fileName);

        using PdfReader reader = new PdfReader(pdfStream);
        reader.SetUnethicalReading(true);
        using PdfDocument pdfDoc = new PdfDocument(reader, new PdfWriter(filePath));

        // Get the form
        PdfAcroForm form = PdfAcroForm.GetAcroForm(pdfDoc, true);

        // Set first name + last name + tax year fill
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].First_Name_Fill[0]").SetValue(employee.FirstName.Value);
        // Field names are full hierarchical paths taken from the template. If a name is absent
        // from the loaded template, GetField returns null and the chained SetValue throws a
        // NullReferenceException, ending this employee and the whole loop.
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Last_Name_Fill[0]").SetValue(employee.LastName.Value);
        // Plain text fields receive each cell's Value as is. Only date and money cells go through
        // the ToDisplayString and ToFinancialString helpers from Utils.
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Tax_Year_Fill[0]").SetValue(employee.TaxYear.Value);

        // Job Title + Brief Description
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Job_Title_Fill[0]").SetValue(employee.JobTitle.Value);
        // The brief description goes into a single field, so any line breaks or length handling
        // depend on how that template field is defined.
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].BriefDescription[0]").SetValue(employee.Description.Value);

        //Employer name and address
        form.GetField("form1[0].Page1[0].PartB[0].Name_Employer_Fill[0]").SetValue(employee.NameOfEmployer.Value);
        // PartB fields sit on Page1 like PartA. Page segments in these names must match the
        // template's page where each subform lives.
        form.GetField("form1[0].Page1[0].PartB[0].Address_Fill[0]").SetValue(employee.EmployerAddress.Value);

        // Q1
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Q1[0].Line_1_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q1RequireToPayOwnExpenses.Value));
        // Start and end of the period are rendered by ToDisplayString on the date values rather
        // than read through Value like the surrounding text fields.
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].FromToDates_Comb_Adv_EN[0].FromDate[0]")
            .SetValue(employee.Q1StartPeriod.ToDisplayString());
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].FromToDates_Comb_Adv_EN[0].ToDate[0]")
            .SetValue(employee.Q1EndPeriod.ToDisplayString());
        // The break period text is written whatever the Q1 radio answer is. Unlike most later
        // questions, Q1 has no gate.
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].Text_4_Fill[0]")
            .SetValue(employee.Q1BreakPeriod.Value);

        // Q2
        string choice = RadioButtonChoice(employee.Q2CommissionedEmployee.Value);
        // The mapped code is computed once into choice and reused both for the radio group and for
        // the gate below.
        form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q1[0].Q1_RadioButtonGroup[0]")
            .SetValue(choice);
        // Commission amount and goods sold are written only for a yes answer ("yes" or "y", any
        // case). For "no", "N/A", any other text or an empty cell, these fields keep whatever the
        // template holds.
        if (choice.Equals("0"))
        {
            // Money values go through ToFinancialString, while the goods-sold description on the
            // next field is copied as plain text.
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].List[0].List_Item1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q2CommissionsPaid.ToFinancialString());
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].List[0].List_Item2[0].Goods_Sold_Fill[0]")
                .SetValue(employee.Q2TypeOfGoodsSold.Value);
        }

        // The second Q2 radio group is set regardless of the commission answer above. Only its own
        // follow-up below is gated.
        form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q2[0].Q2_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q2IsBusinessDevAccount.Value));

        // This gate recomputes RadioButtonChoice instead of caching it like choice. The result is
        // the same because the function depends only on its argument.
        if (RadioButtonChoice(employee.Q2IsBusinessDevAccount.Value).Equals("0"))
        {
            // The Q3 subform under Q2 holds the box 14 follow-up and is written only when the
            // business-development answer maps to "0".
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q3[0].Q2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q2CommissionInBox14.Value));
        }

        // Q3
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item1[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3RentOffice.Value));
        // The four Q3 items are independent radio groups with no follow-up fields, so all four are
        // always written.
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item2[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3EmployAssistant.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item3[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3PayForSupplies.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item4[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3PayForCellphone.Value));

        // Q4
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q1[0].Q4_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q4WFH.Value));

        // Both work-from-home sub-questions depend only on the Q4WFH answer. A "no" leaves both
        // untouched, even if the spreadsheet has values for them.
        if (RadioButtonChoice(employee.Q4WFH.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q2[0].Q4_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q4WorkedMoreThan50Percent.Value));
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q3[0].Q4_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q4UseWorkspaceRegularly.Value));
        }

        // Q5
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Q1[0].Q5_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q5Reimbursement.Value));

        // A yes answer writes all three reimbursement lines, each with amount, expense type and T4
        // radio. Lines whose cells are empty still get written with empty or formatted-empty
        // values.
        if (RadioButtonChoice(employee.Q5Reimbursement.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q5Amount1.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type1.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Line_1_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type1IncludedOnT4.Value));

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Amount[0].Amount2[0]")
                .SetValue(employee.Q5Amount2.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type2.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Line_2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type2IncludedOnT4.Value));

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Amount3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q5Amount3.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Amount3[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type3.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Line_3_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type3IncludedOnT4.Value));
        }

        // Q6
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q6[0].Q1[0].Q6_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q6RequireTravel.Value));

        // Q6 and Q7 below share the same shape: a radio group whose yes answer unlocks one
        // free-text field named Text_2_Fill under their own subform.
        if (RadioButtonChoice(employee.Q6RequireTravel.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q6[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q6TravelArea.Value);
        }

        // Q7
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q7[0].Q1[0].Q7_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q7TwelveHoursAway.Value));

        // The Q7 follow-up text describing how often is written only for a yes answer.
        if (RadioButtonChoice(employee.Q7TwelveHoursAway.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q7[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q7HowOften.Value);
        }

        // Q8
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q1[0].Q8_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q8VehicleAllowance.Value));

        // A yes answer fills the fixed allowance, the per-km rate with its received amount, and
        // the amount reported on the T4.
        if (RadioButtonChoice(employee.Q8VehicleAllowance.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item1[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8FixedAllowanceAmount.ToFinancialString());

            // The per-km rate is taken from Value as plain text, not through ToFinancialString, so
            // it appears exactly as typed in the sheet.
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item2[0].Amount_1[0]")
                .SetValue(employee.Q8PerKm.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item2[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8PerKmAmountReceived.ToFinancialString());

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8AmountOnT4.ToFinancialString());
        }

        // Q9
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q1[0].Q9_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q9CompanyVehicle.Value));
        // The expenses radio group is set regardless of the company-vehicle answer. Only the three
        // expense lines below are gated, and by this second answer rather than the first.
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q2[0].Q9_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q9CompanyVehicleExpenses.Value));

        // Q9 line field names carry a line suffix (Amount_1, Expense_Fill_1 and so on), unlike the
        // Q5 and Q10 lines.
        if (RadioButtonChoice(employee.Q9CompanyVehicleExpenses.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line1[0].Amount_1[0].NumWithoutCurrency_Amount_1[0]")
                .SetValue(employee.Q9Amount1.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line1[0].Expense_Fill_1[0]")
                .SetValue(employee.Q9Expense1Description.Value);

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line2[0].Amount_2[0].NumWithoutCurrency_Amount_2[0]")
                .SetValue(employee.Q9Amount2.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line2[0].Expense_Fill_2[0]")
                .SetValue(employee.Q9Expense2Description.Value);

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line3[0].Amount_3[0].NumWithoutCurrency_Amount_3[0]")
                .SetValue(employee.Q9Amount3.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line3[0].Expense_Fill_3[0]")
                .SetValue(employee.Q9Expense3Description.Value);
        }

        // Q10
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Q1[0].Q10_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q10WillReimburseEmployee.Value));

        if (RadioButtonChoice(employee.Q10WillReimburseEmployee.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q10Amount1.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense1Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Line_1_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount1IncludedOnT4.Value));

            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Amount[0].Amount2[0]")
                .SetValue(employee.Q10Amount2.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense2Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Line_2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount2IncludedOnT4.Value));

            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Amount3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q10Amount3.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Amount3[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense3Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Line_3_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount3IncludedOnT4.Value));
        }

        // Q11
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q11[0].Q1[0].Q11_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q11PayForOtherExpenses.Value));

        // Only a yes answer writes the free-text list of other expense types.
        if (RadioButtonChoice(employee.Q11PayForOtherExpenses.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q11[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q11TypesOfExpenses.Value);
        }

        // Q12
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q1[0].Q12_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q12TradesPerson.Value));

        // Both tool sub-questions depend on the tradesperson answer. A "no" or "N/A" leaves them
        // unset.
        if (RadioButtonChoice(employee.Q12TradesPerson.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q2[0].Q12_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q12BuyToolsForWork.Value));
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q3[0].Q12_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q12AllToolsOnListByEmployee.Value));
        }

        // Q13
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q1[0].Q13_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q13Mechanic.Value));

        // This first Q13 gate covers only the designation sub-question.
        if (RadioButtonChoice(employee.Q13Mechanic.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q2[0].Q13_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q13MechanicLeadToDesignation.Value));
        }

        // The tool-purchase radio group is written whatever the Q13Mechanic answer is, and it has
        // its own gate for the tool-list follow-up below.
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q3[0].Q13_RadioButtonGroup[0]")
           .SetValue(RadioButtonChoice(employee.Q13MechanicBuyToolsForWork.Value));

        if (RadioButtonChoice(employee.Q13MechanicBuyToolsForWork.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q4[0].Q13_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q13MechanicAllToolsOnListByEmployee.Value));
        }

        // Q14
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q14[0].Q1[0].Q14_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q14ForestryOperations.Value));
        // Both forestry radio groups are always written. Q14 has no follow-up fields.
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q14[0].Q2[0].Q14_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q14ForestrySaw.Value));

        // Part D
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Name_Authorized_Fill[0]")
            .SetValue(employee.NameOfAuthorizedPerson.Value);
        // Part D fields are plain text copied from the sheet, except the date, which gets the time
        // suffix appended.
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Title_Fill[0]")
            .SetValue(employee.TitleOfAuthorizedPerson.Value);
        // Concatenates SignatureDate's string form with timeStampMetadata. A run at 2:05 PM
        // therefore appends " 2.05 PM" to whatever date text the employee record renders.
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Date[0]")
            .SetValue(employee.SignatureDate + timeStampMetadata);
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].PhoneNumber[0].Telephone_Fill[0]")
            .SetValue(employee.Telephone.Value);
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].PhoneNumber[0].Ext_Fill[0]")
            .SetValue(employee.Extension.Value);

        // Fill the signature
        // If signature image path to image file is provided...
        if (!string.IsNullOrEmpty(signatureImagePath))
        {
            // File.Exists alone decides how the argument is used. Any string that is not an
            // existing file, including a mistyped path or a directory, is drawn as signature text.
            if (File.Exists(signatureImagePath)) // Check if it is a file on the user's device
            {
                // Load the image into itext7
                ImageData imageData = ImageDataFactory.Create(signatureImagePath);
                // ScaleToFit below keeps the aspect ratio within a 150×50 point box. For example,
                // a 600×100 image scales by min(150/600, 50/100) = 0.25 to 150×25.
                Image signature = new Image(imageData);

                // Set the size (resize if too large)
                signature.ScaleToFit(150f, 50f); // width x height

                // Place it on the page at the location where you want to fill in the text on the PDF
                signature.SetFixedPosition(3, 400f, 190f);

                // The layout Document wraps the same pdfDoc, and the image's fixed position places
                // its lower-left corner at (400, 190) points on page 3, so the template must have
                // at least three pages. The content is written out when pdfDoc is closed at the
                // end.
                Document doc = new Document(pdfDoc);
                doc.Add(signature);
            }
            else // Means the user provided text input only
            {
                // Load the signature font
                var signatureFont = PdfFontLoader.LoadFont("Pencerio-Hairline.ttf");

                // Overlay the signature text onto the PDF at a specific position
                Paragraph signatureParagraph = new Paragraph(signatureImagePath)
                    .SetFont(signatureFont)
                    .SetFontSize(16)
                    .SetFixedPosition(3, 350f, 185f, 400f);

                // The paragraph shows the signatureImagePath string itself in the font returned by
                // PdfFontLoader for the named file. Its box starts at left 350, bottom 185 on page
                // 3 and is 400 points wide.
                Document doc = new Document(pdfDoc);
                doc.Add(signatureParagraph);
            }
        }

        // The watermark is drawn before flattening, so it becomes part of each page's content
        // alongside the flattened field appearances.
        if (trialVersion == true)
        {
            // Add watermark text to the center & diagonal
            var font = PdfFontFactory.CreateFont(StandardFonts.HELVETICA_BOLD);

            // Set transparency for watermark
            var gs = new iText.Kernel.Pdf.Extgstate.PdfExtGState()
                .SetFillOpacity(0.6f)
                .SetStrokeOpacity(0.6f);

            // Add the watermark to each page
            for (int pageNum = 1; pageNum <= pdfDoc.GetNumberOfPages(); pageNum++)
            {
                // iText numbers pages from 1, so the loop runs from 1 through GetNumberOfPages
                // inclusive.
                PdfPage page = pdfDoc.GetPage(pageNum);
                // The page size supplies the width and height whose halves give the watermark's
                // reference point.
                iText.Kernel.Geom.Rectangle pageSize = page.GetPageSize();

                // NewContentStreamAfter appends a stream painted after the page's existing
                // content, so the watermark lies on top of the form. Passing the page's resources
                // registers the graphics state and font there.
                PdfCanvas canvas = new PdfCanvas(page.NewContentStreamAfter(), page.GetResources(), pdfDoc);

                // Save state, apply transparency, rotate 45 degrees
                canvas.SaveState();
                // Applies the 0.6 fill and stroke opacity from gs to everything drawn until
                // RestoreState.
                canvas.SetExtGState(gs);

                float fontSize = 70;
                float x = pageSize.GetWidth() / 2;
                // For a 612×792 point page, the reference point is (306, 396).
                float y = pageSize.GetHeight() / 2;

                // π/4 radians is 45 degrees, so both cosine and sine are about 0.7071.
                float angle = (float)(Math.PI / 4); // 45 degrees
                // The matrix [cos, sin, −sin, cos, e, f] rotates drawing 45° counterclockwise and
                // moves the origin to (x − 150, y − 150), which is (156, 246) on a 612×792 page.
                // The text baseline starts there and runs diagonally up and to the right.
                canvas.ConcatMatrix((float)Math.Cos(angle), (float)Math.Sin(angle), (float)-Math.Sin(angle), (float)Math.Cos(angle), x - 150, y - 150);

                // Draws "Trial Version" in 70-point Helvetica Bold at the transformed origin,
                // using a black stroke of width 1.
                canvas.BeginText()
                    .SetFontAndSize(font, fontSize)
                    .SetStrokeColor(iText.Kernel.Colors.ColorConstants.BLACK)
                    .SetLineWidth(1f)
                    .SetTextRenderingMode(1) // Fill + Stroke
                    .ShowText("Trial Version")
                    .EndText();

                // Pairs with SaveState so the opacity and rotation stay confined to this watermark
                // and do not affect anything drawn later on the page.
                canvas.RestoreState();
            }
        }

        // Freeze PDF forms + close document
        form.FlattenFields();
        // FlattenFields, called just before, turns every filled field into static page content, so
        // the result can no longer be edited as a form. Close then writes the PDF to filePath. The
        // using declarations dispose the reader and resource stream when the method exits.
        pdfDoc.Close();
    }


    // Fill out PDF data for 2024
    private void FillOutT2200PdfTemplate_2024(Employee employee, string outputDirectoryPath, string signatureImagePath, bool trialVersion)
    {
        // Load PDF from embedded resources
        var assembly = typeof(PdfPrintFormFields).Assembly;

        // Same steps as the 2025 method, but it reads the t2200-fill-24e template. The field
        // names, page positions and signature coordinates used below must therefore also exist in
        // the 2024 template.
        using var pdfStream = assembly.GetManifestResourceStream("T2200DocAutomation.Core.Excel._2024.t2200-fill-24e.pdf")
                            ?? throw new FileNotFoundException("Embedded PDF not found in resources.");

        // Get time stamp
        DateTime ts = DateTime.Now;
        // Taken from the local clock at the moment each employee is filled, so employees in one
        // run can receive different minute values.
        string timeStampMetadata = ts.ToString(" h.mm tt");

        // Create unique file names for each employee using their last and first name and tax year
        var fileName = $"T2200-{employee.LastName},{employee.FirstName}-{employee.TaxYear}.pdf";
        // The output name has no year-of-template marker, so generating 2024 and 2025 forms for
        // the same employee and tax year into one directory targets the same file.
        var filePath = Path.Combine(outputDirectoryPath, fileName);

        using PdfReader reader = new PdfReader(pdfStream);
        reader.SetUnethicalReading(true);
        using PdfDocument pdfDoc = new PdfDocument(reader, new PdfWriter(filePath));

        // Get the form
        PdfAcroForm form = PdfAcroForm.GetAcroForm(pdfDoc, true);

        // Set first name + last name + tax year fill
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].First_Name_Fill[0]").SetValue(employee.FirstName.Value);
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Last_Name_Fill[0]").SetValue(employee.LastName.Value);
        // Tax year is copied as text from the sheet and does not have to agree with the template
        // year chosen in GenerateAsync.
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Tax_Year_Fill[0]").SetValue(employee.TaxYear.Value);

        // Job Title + Brief Description
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].Job_Title_Fill[0]").SetValue(employee.JobTitle.Value);
        form.GetField("form1[0].Page1[0].PartA[0].Ident[0].BriefDescription[0]").SetValue(employee.Description.Value);

        //Employer name and address
        form.GetField("form1[0].Page1[0].PartB[0].Name_Employer_Fill[0]").SetValue(employee.NameOfEmployer.Value);
        // As in the 2025 flow, a field name missing from this template makes GetField return null
        // and stops processing with an exception.
        form.GetField("form1[0].Page1[0].PartB[0].Address_Fill[0]").SetValue(employee.EmployerAddress.Value);

        // Q1
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Q1[0].Line_1_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q1RequireToPayOwnExpenses.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].FromToDates_Comb_Adv_EN[0].FromDate[0]")
            .SetValue(employee.Q1StartPeriod.ToDisplayString());
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].FromToDates_Comb_Adv_EN[0].ToDate[0]")
            .SetValue(employee.Q1EndPeriod.ToDisplayString());
        form.GetField("form1[0].Page1[0].PartC[0].Q1[0].Dates[0].Text_4_Fill[0]")
            .SetValue(employee.Q1BreakPeriod.Value);

        // Q2
        string choice = RadioButtonChoice(employee.Q2CommissionedEmployee.Value);
        // The cached choice holds "0", "1", "2" or "" and is written to the radio group as that
        // string.
        form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q1[0].Q1_RadioButtonGroup[0]")
            .SetValue(choice);
        // Any answer other than yes/y, including an empty cell, skips the commission amount and
        // goods fields.
        if (choice.Equals("0"))
        {
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].List[0].List_Item1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q2CommissionsPaid.ToFinancialString());
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].List[0].List_Item2[0].Goods_Sold_Fill[0]")
                .SetValue(employee.Q2TypeOfGoodsSold.Value);
        }

        form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q2[0].Q2_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q2IsBusinessDevAccount.Value));

        // The box 14 follow-up depends only on the business-development answer, not on whether the
        // employee is commissioned.
        if (RadioButtonChoice(employee.Q2IsBusinessDevAccount.Value).Equals("0"))
        {
            form.GetField("form1[0].Page1[0].PartC[0].Q2[0].Q3[0].Q2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q2CommissionInBox14.Value));
        }

        // Q3
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item1[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3RentOffice.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item2[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3EmployAssistant.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item3[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3PayForSupplies.Value));
        form.GetField("form1[0].Page1[0].PartC[0].Q3[0].List[0].Item4[0].Q3_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q3PayForCellphone.Value));

        // Q4
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q1[0].Q4_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q4WFH.Value));

        // Both work-space sub-questions are skipped unless the work-from-home answer maps to "0".
        if (RadioButtonChoice(employee.Q4WFH.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q2[0].Q4_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q4WorkedMoreThan50Percent.Value));
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q4[0].Q3[0].Q4_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q4UseWorkspaceRegularly.Value));
        }

        // Q5
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Q1[0].Q5_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q5Reimbursement.Value));

        // All three reimbursement lines are written together, and there is no per-line check for
        // empty cells.
        if (RadioButtonChoice(employee.Q5Reimbursement.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q5Amount1.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type1.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line1[0].Line_1_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type1IncludedOnT4.Value));

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Amount[0].Amount2[0]")
                .SetValue(employee.Q5Amount2.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type2.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line2[0].Line_2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type2IncludedOnT4.Value));

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Amount3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q5Amount3.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Amount3[0].Expense_Fill[0]")
                .SetValue(employee.Q5Type3.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q5[0].Reimbursed[0].Line3[0].Line_3_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q5Type3IncludedOnT4.Value));
        }

        // Q6
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q6[0].Q1[0].Q6_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q6RequireTravel.Value));

        // Travel area text is written only after a yes to the travel question.
        if (RadioButtonChoice(employee.Q6RequireTravel.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q6[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q6TravelArea.Value);
        }

        // Q7
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q7[0].Q1[0].Q7_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q7TwelveHoursAway.Value));

        // The how-often text is tied to the twelve-hours-away answer alone.
        if (RadioButtonChoice(employee.Q7TwelveHoursAway.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q7[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q7HowOften.Value);
        }

        // Q8
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q1[0].Q8_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q8VehicleAllowance.Value));

        // The four allowance fields are all written together when the allowance answer is yes.
        if (RadioButtonChoice(employee.Q8VehicleAllowance.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item1[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8FixedAllowanceAmount.ToFinancialString());

            // The per-km rate stays as raw text, while the amounts around it are formatted by
            // ToFinancialString.
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item2[0].Amount_1[0]")
                .SetValue(employee.Q8PerKm.Value);
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item2[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8PerKmAmountReceived.ToFinancialString());

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q8[0].Q2[0].List[0].Item3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q8AmountOnT4.ToFinancialString());
        }

        // Q9
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q1[0].Q9_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q9CompanyVehicle.Value));
        // This radio group is set even when the company-vehicle answer is no.
        form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q2[0].Q9_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q9CompanyVehicleExpenses.Value));

        // The expense lines follow the second Q9 answer, not the first.
        if (RadioButtonChoice(employee.Q9CompanyVehicleExpenses.Value).Equals("0"))
        {
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line1[0].Amount_1[0].NumWithoutCurrency_Amount_1[0]")
                .SetValue(employee.Q9Amount1.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line1[0].Expense_Fill_1[0]")
                .SetValue(employee.Q9Expense1Description.Value);

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line2[0].Amount_2[0].NumWithoutCurrency_Amount_2[0]")
                .SetValue(employee.Q9Amount2.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line2[0].Expense_Fill_2[0]")
                .SetValue(employee.Q9Expense2Description.Value);

            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line3[0].Amount_3[0].NumWithoutCurrency_Amount_3[0]")
                .SetValue(employee.Q9Amount3.ToFinancialString());
            form.GetField("form1[0].Page2[0].PartC_Continued[0].Q9[0].Q3[0].Line3[0].Expense_Fill_3[0]")
                .SetValue(employee.Q9Expense3Description.Value);
        }

        // Q10
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Q1[0].Q10_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q10WillReimburseEmployee.Value));

        // Q10 uses the same three-line structure as Q5, each line with amount, description and T4
        // radio.
        if (RadioButtonChoice(employee.Q10WillReimburseEmployee.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Amount[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q10Amount1.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense1Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line1[0].Line_1_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount1IncludedOnT4.Value));

            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Amount[0].Amount2[0]")
                .SetValue(employee.Q10Amount2.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Amount[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense2Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line2[0].Line_2_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount2IncludedOnT4.Value));

            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Amount3[0].NumWithoutCurrency[0]")
                .SetValue(employee.Q10Amount3.ToFinancialString());
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Amount3[0].Expense_Fill[0]")
                .SetValue(employee.Q10Expense3Description.Value);
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q10[0].Reimbursed[0].Line3[0].Line_3_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q10Amount3IncludedOnT4.Value));
        }

        // Q11
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q11[0].Q1[0].Q11_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q11PayForOtherExpenses.Value));

        // The expense-types text appears only for a yes answer.
        if (RadioButtonChoice(employee.Q11PayForOtherExpenses.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q11[0].Q2[0].Text_2_Fill[0]")
                .SetValue(employee.Q11TypesOfExpenses.Value);
        }

        // Q12
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q1[0].Q12_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q12TradesPerson.Value));

        // Tool questions for a tradesperson are written only when Q12TradesPerson maps to "0".
        if (RadioButtonChoice(employee.Q12TradesPerson.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q2[0].Q12_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q12BuyToolsForWork.Value));
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q12[0].Q3[0].Q12_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q12AllToolsOnListByEmployee.Value));
        }

        // Q13
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q1[0].Q13_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q13Mechanic.Value));

        // Only the designation question depends on the mechanic answer.
        if (RadioButtonChoice(employee.Q13Mechanic.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q2[0].Q13_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q13MechanicLeadToDesignation.Value));
        }

        // This radio group is written whatever the mechanic answer is, and its own yes gates the
        // tool-list question below.
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q3[0].Q13_RadioButtonGroup[0]")
           .SetValue(RadioButtonChoice(employee.Q13MechanicBuyToolsForWork.Value));

        if (RadioButtonChoice(employee.Q13MechanicBuyToolsForWork.Value).Equals("0"))
        {
            form.GetField("form1[0].Page3[0].PartC_Continued[0].Q13[0].Q4[0].Q13_RadioButtonGroup[0]")
                .SetValue(RadioButtonChoice(employee.Q13MechanicAllToolsOnListByEmployee.Value));
        }

        // Q14
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q14[0].Q1[0].Q14_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q14ForestryOperations.Value));
        // Neither forestry radio group has a gate.
        form.GetField("form1[0].Page3[0].PartC_Continued[0].Q14[0].Q2[0].Q14_RadioButtonGroup[0]")
            .SetValue(RadioButtonChoice(employee.Q14ForestrySaw.Value));

        // Part D
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Name_Authorized_Fill[0]")
            .SetValue(employee.NameOfAuthorizedPerson.Value);
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Title_Fill[0]")
            .SetValue(employee.TitleOfAuthorizedPerson.Value);
        // The date field combines the sheet's signature date with the run's time suffix.
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].Date[0]")
            .SetValue(employee.SignatureDate + timeStampMetadata);
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].PhoneNumber[0].Telephone_Fill[0]")
            .SetValue(employee.Telephone.Value);
        form.GetField("form1[0].Page3[0].PartD[0].Declaration1[0].PhoneNumber[0].Ext_Fill[0]")
            .SetValue(employee.Extension.Value);

        // Fill the signature
        // If signature image path to image file is provided...
        if (!string.IsNullOrEmpty(signatureImagePath))
        {
            // A path to an existing file draws an image, and any other non-empty string is drawn
            // as text in the signature font.
            if (File.Exists(signatureImagePath)) // Check if it is a file on the user's device
            {
                // Load the image into itext7
                ImageData imageData = ImageDataFactory.Create(signatureImagePath);
                // The image is later scaled proportionally into a 150×50 point box at (400, 190)
                // on page 3.
                Image signature = new Image(imageData);

                // Set the size (resize if too large)
                signature.ScaleToFit(150f, 50f); // width x height

                // Place it on the page at the location where you want to fill in the text on the PDF
                signature.SetFixedPosition(3, 400f, 190f);

                // The image goes onto page 3 of this document, so the 2024 template must also have
                // at least three pages.
                Document doc = new Document(pdfDoc);
                doc.Add(signature);
            }
            else // Means the user provided text input only
            {
                // Load the signature font
                var signatureFont = PdfFontLoader.LoadFont("Pencerio-Hairline.ttf");

                // Overlay the signature text onto the PDF at a specific position
                Paragraph signatureParagraph = new Paragraph(signatureImagePath)
                    .SetFont(signatureFont)
                    .SetFontSize(16)
                    .SetFixedPosition(3, 350f, 185f, 400f);

                // The text box at left 350, bottom 185 and 400 points wide overlaps the image area
                // used by the other branch.
                Document doc = new Document(pdfDoc);
                doc.Add(signatureParagraph);
            }
        }

        // The watermark loop visits every page in the document, not just the signature page.
        if (trialVersion == true)
        {
            // Add watermark text to the center & diagonal
            var font = PdfFontFactory.CreateFont(StandardFonts.HELVETICA_BOLD);

            // Set transparency for watermark
            var gs = new iText.Kernel.Pdf.Extgstate.PdfExtGState()
                .SetFillOpacity(0.6f)
                .SetStrokeOpacity(0.6f);

            // Add the watermark to each page
            for (int pageNum = 1; pageNum <= pdfDoc.GetNumberOfPages(); pageNum++)
            {
                PdfPage page = pdfDoc.GetPage(pageNum);
                iText.Kernel.Geom.Rectangle pageSize = page.GetPageSize();

                // A new stream after existing content keeps the watermark above the form fields
                // and signature.
                PdfCanvas canvas = new PdfCanvas(page.NewContentStreamAfter(), page.GetResources(), pdfDoc);

                // Save state, apply transparency, rotate 45 degrees
                canvas.SaveState();
                canvas.SetExtGState(gs);

                float fontSize = 70;
                float x = pageSize.GetWidth() / 2;
                float y = pageSize.GetHeight() / 2;

                float angle = (float)(Math.PI / 4); // 45 degrees
                // Rotation by 45° plus translation to (x − 150, y − 150) sets where the diagonal
                // text begins.
                canvas.ConcatMatrix((float)Math.Cos(angle), (float)Math.Sin(angle), (float)-Math.Sin(angle), (float)Math.Cos(angle), x - 150, y - 150);

                canvas.BeginText()
                    .SetFontAndSize(font, fontSize)
                    .SetStrokeColor(iText.Kernel.Colors.ColorConstants.BLACK)
                    .SetLineWidth(1f)
                    .SetTextRenderingMode(1) // Fill + Stroke
                    .ShowText("Trial Version")
                    .EndText();

                // Restoring the state ends the opacity and transform set for this page's
                // watermark.
                canvas.RestoreState();
            }
        }

        // Freeze PDF forms + close document
        form.FlattenFields();
        // Writes the finished file, with fields already flattened on the line before, to the
        // employee's output path.
        pdfDoc.Close();
    }


    /// <summary>
    /// Picks Yes, No, or Not Applicable Radio Button Choice
    /// </summary>
    /// <param name="string_input">A string input {yes,y,no,n, or N/A}.</param>
    /// <returns>0 = yes, 1 = no, or 2 = N/A.</returns>
    private static string RadioButtonChoice(string string_input)
    {
        // If input string is empty
        if (string_input.Equals(String.Empty))
        {
            // An empty cell returns "", so every gate comparing against "0" is false and its
            // follow-up fields are skipped, while the parent radio group is set to "". A null
            // argument throws a NullReferenceException from Equals.
            return string_input;
        }

        // Else string is not empty can be yes, no, or n/a, etc.
        else
        {
            // Lower-casing makes "YES", "Yes" and "y" compare equal to the cases below. No
            // trimming happens, so " yes" or "yes " falls through to "2".
            string_input = string_input.ToLower();

            // "Yes" maps to "0" and "N" to "1", while "N/A", "maybe" or any other non-empty text
            // maps to "2". These codes are the values written into the template's radio groups.
            return string_input switch
            {
                "yes" => "0",
                "y" => "0",
                "no" => "1",
                "n" => "1",
                _ => "2",
            };
        }
    }
}
