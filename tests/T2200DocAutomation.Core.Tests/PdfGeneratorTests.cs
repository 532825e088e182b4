/*
 * Checks the PDF generator end to end: employees come from a workbook or are built in code, forms
 * are written to a temporary folder, and the pages are read back with PdfPig. The tests cover the
 * 2024 and 2025 templates and a year with no template, and radio answers with the fields that
 * depend on them. They also cover a signature drawn as an image or as text, the trial watermark,
 * and the listing of the template's fields. Choices finds chosen radio buttons by the ZapfDingbats
 * letters left on the flattened page and pairs each with the word printed beside it.
 */
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using T2200DocAutomation.Core.Excel._2024;
using T2200DocAutomation.Core.Interfaces;
using T2200DocAutomation.Core.Models;
using T2200DocAutomation.Core.Utils;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace T2200DocAutomation.Core.Tests;

public class PdfGeneratorTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes into its own fresh folder and
    /// the file-count assertions see only that test's output.
    /// </summary>
    private readonly string _output = Directory.CreateTempSubdirectory().FullName;

    private static ServiceProvider Services() => new ServiceCollection().T2200DocAutomationCore().BuildServiceProvider();

    private static Employee Jane() => new()
    {
        LastName = new ExcelValue<string>("Doe", "A3"),
        FirstName = new ExcelValue<string>("Jane", "B3"),
        TaxYear = new ExcelValue<string>("2024", "C3")
    };

    /// <summary>
    /// Output files are named T2200-Last,First-Year.pdf; Jane's year defaults to 2024, her TaxYear.
    /// </summary>
    private string JanePath(string year = "2024") => Path.Combine(_output, $"T2200-Doe,Jane-{year}.pdf");

    private static Page[] Pages(string path) => PdfDocument.Open(path).GetPages().ToArray();

    private static string Words(Page page) => string.Join(" ", page.GetWords().Select(w => w.Text));

    /// <summary>
    /// The answer printed right of each chosen radio button's cross, from the top of the page.
    /// </summary>
    private static string[] Choices(Page page)
    {
        var words = page.GetWords().ToList();
        // A word is taken as the answer when it starts right of the mark's baseline end and its
        // bottom lies within 5 points of that baseline; of those, the leftmost is used.
        return page.Letters.Where(l => l.FontName == "ZapfDingbats").OrderByDescending(l => l.StartBaseLine.Y)
            .Select(mark => words
                .Where(w => w.BoundingBox.Left > mark.EndBaseLine.X &&
                            Math.Abs(w.BoundingBox.Bottom - mark.StartBaseLine.Y) < 5)
                .MinBy(w => w.BoundingBox.Left)!.Text)
            .ToArray();
    }

    [Fact]
    public void Services_ResolveTheReaderAndGenerator()
    {
        var services = Services();

        Assert.IsType<ExcelReader>(services.GetRequiredService<IExcelReader>());
        Assert.IsType<PdfGenerator>(services.GetRequiredService<IPdfGenerator>());
    }

    [Fact]
    public async Task GenerateAsync_2024_WritesOneFlattenedFormPerEmployeeReadFromAWorkbook()
    {
        // Jane has a signature date serial and Rick has none, and both still get a file.
        var workbook = Workbook.Write([
            ["skipped"],
            ["Last Name", "First Name", "Tax Year", "Job Title", "Signature date"],
            ["Doe", "Jane", 2024d, "Welder", 45306d],
            ["Roe", "Rick", 2024d, "Driver"]
        ]);
        var employees = await Services().GetRequiredService<IExcelReader>().ReadAsync(workbook);

        // The overload without a signature argument.
        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync(employees, _output, "2024", false);

        Assert.Equal(["T2200-Doe,Jane-2024.pdf", "T2200-Roe,Rick-2024.pdf"],
                     Directory.GetFiles(_output).Select(Path.GetFileName).Order());
        using var jane = PdfDocument.Open(JanePath());
        var pages = jane.GetPages().Select(Words).ToArray();
        // Three pages, with "Employment 2024" showing the 2024 template was used.
        Assert.Equal(3, pages.Length);
        Assert.Contains("Employment 2024", pages[0]);
        Assert.Contains("First_Name_Fill Jane", pages[0]);
        Assert.Contains("Job_Title_Fill Welder", pages[0]);
        // Serial 45306 is printed as 2024-01-15, followed by a value of the form d.dd or dd.dd and
        // one word.
        Assert.Matches(@"Declaration1\.Date 2024-01-15 \d{1,2}\.\d\d \w+", pages[2]);
        Assert.True(jane.TryGetForm(out var form));
        // No fields remain in the form, which shows the fields were flattened into the page
        // content.
        Assert.Empty(form.Fields);
        Assert.DoesNotContain("Trial", string.Concat(pages));
        Assert.Contains("Driver", Words(Pages(Path.Combine(_output, "T2200-Roe,Rick-2024.pdf"))[0]));
    }

    [Fact]
    public async Task GenerateAsync_2025_UsesThe2025TemplateAndOtherYearsWriteNothing()
    {
        // Year "2026" writes no file and throws nothing.
        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, "2026", false);
        Assert.Empty(Directory.GetFiles(_output));

        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, "2025", false);

        // The file is still named with 2024, Jane's TaxYear, while the pages show the 2025
        // template.
        var pages = Pages(JanePath());
        Assert.Contains("Employment 2025", Words(pages[0]));
        Assert.Contains("Last_Name_Fill Doe", Words(pages[0]));
    }

    [Fact]
    public async Task GenerateAsync_ChoosesRadioAnswersAndWritesDependentFieldsOnlyAfterYes()
    {
        var jane = Jane();
        // Answers come in mixed case and short forms: "YES", "n", "n/a" and "y".
        jane.Q1RequireToPayOwnExpenses = new ExcelValue<string>("YES", "D3");
        jane.Q2CommissionedEmployee = new ExcelValue<string>("n", "E3");
        jane.Q2CommissionsPaid = new FinancialCellValue("999", "F3");
        jane.Q3RentOffice = new ExcelValue<string>("n/a", "G3");
        jane.Q6RequireTravel = new ExcelValue<string>("y", "H3");
        jane.Q6TravelArea = new ExcelValue<string>("Ontario", "I3");

        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([jane], _output, "2024", false);

        var pages = Pages(JanePath());
        // Page 1 reads Yes, No, N/A from top to bottom; "999.00" is absent because Q2 is answered
        // No, so its commissions amount is not written.
        Assert.Equal(["Yes", "No", "N/A"], Choices(pages[0]));
        Assert.DoesNotContain("999.00", Words(pages[0]));
        // "y" selects Yes on page 2, and the travel area that depends on it is written.
        Assert.Equal(["Yes"], Choices(pages[1]));
        Assert.Contains("Text_2_Fill Ontario", Words(pages[1]));
        // Page 3 has no chosen radio button.
        Assert.Empty(Choices(pages[2]));
    }

    [Fact]
    public async Task GenerateAsync_RejectsANullSignature()
    {
        // A null signature throws, unlike the empty string that the trial test passes.
        await Assert.ThrowsAsync<ArgumentNullException>(
            () => Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, null!, "2024", false));
    }

    [Fact]
    public async Task GenerateAsync_DrawsASignatureImageOnPage3()
    {
        var image = Path.Combine(_output, "signature.png");
        File.WriteAllBytes(image, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAAAAADRSSBWAAAAC0lEQVR4nGNg+A8AAQIBAEK+vGgAAAAASUVORK5CYII="));

        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, image, "2024", false);

        var pages = Pages(JanePath());
        // The image is drawn only on page 3, its left edge at 400, checked to one decimal place.
        Assert.Equal([0, 0, 1], pages.Select(p => p.GetImages().Count()));
        Assert.Equal(400, pages[2].GetImages().Single().Bounds.Left, 1);
    }

    [Fact]
    public async Task GenerateAsync_DrawsSignatureTextOnPage3InTheSignatureFont()
    {
        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, "Jane Doe", "2025", false);

        // Signature letters are picked by the end of their font name; together they spell the
        // signature text.
        var signature = Pages(JanePath())[2].Letters.Where(l => l.FontName.EndsWith("DejaVuSans-ExtraLight"));
        Assert.Equal("Jane Doe", string.Concat(signature.Select(l => l.Value)));
        // A font file that is not found throws FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => PdfFontLoader.LoadFont("Missing.ttf"));
    }

    [Fact]
    public async Task GenerateAsync_WatermarksEveryPageOfATrialCopy()
    {
        await Services().GetRequiredService<IPdfGenerator>().GenerateAsync([Jane()], _output, "", "2025", true);

        // The watermark text is read from each page's letters joined together, and every page must
        // contain it.
        Assert.All(Pages(JanePath()), page => Assert.Contains("Trial Version", string.Concat(page.Letters.Select(l => l.Value))));
    }

    [Fact]
    public void PrintFormFieldsToConsole_ListsThe2025FieldsAndRadioGroups()
    {
        // Besides printing, the listing writes two files into a tmp folder under the app's base
        // directory, which the assertions read.
        PdfPrintFormFields.PrintFormFieldsToConsole();

        var fields = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "tmp", "pdfFieldNames.txt"));
        var radios = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tmp", "pdfRadioFieldNames.txt"));
        // 76 fields, of which 34 are /Btn; each of the 34 radio groups lists the export values 0,
        // Off, 1 and 2.
        Assert.Equal(76, fields.Length);
        Assert.Contains("- Name: form1[0].Page1[0].PartA[0].Ident[0].First_Name_Fill[0], Type: /Tx", fields);
        Assert.Equal(34, fields.Count(f => f.EndsWith("Type: /Btn")));
        Assert.Equal(34, Regex.Matches(radios, @"RadioButtonGroup\[0\]\s+Available Export Values:\s+- 0\s+- Off\s+- 1\s+- 2").Count);
    }
}
