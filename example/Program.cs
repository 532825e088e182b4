// Does what the library's caller does: reads a workbook, prints its employees and writes their
// T2200 PDFs; "fields" lists the template's fields instead.
using Microsoft.Extensions.DependencyInjection;
using T2200DocAutomation.Core;
using T2200DocAutomation.Core.Excel._2024;
using T2200DocAutomation.Core.Interfaces;

if (args is ["fields"])
{
    PdfPrintFormFields.PrintFormFieldsToConsole();
    return 0;
}

var options = args.Where(a => a != "--trial").ToArray();
if (options.Length < 2)
{
    Console.WriteLine("usage: Example WORKBOOK.xlsx OUTPUT_FOLDER [YEAR] [SIGNATURE_IMAGE_OR_TEXT] [--trial] | fields");
    return 1;
}

var provider = new ServiceCollection().T2200DocAutomationCore().BuildServiceProvider();
var employees = await provider.GetRequiredService<IExcelReader>().ReadAsync(options[0]);
foreach (var employee in employees)
    Console.WriteLine(employee);

Directory.CreateDirectory(options[1]);
await provider.GetRequiredService<IPdfGenerator>().GenerateAsync(
    employees, options[1], options.ElementAtOrDefault(3) ?? string.Empty, options.ElementAtOrDefault(2) ?? "2024",
    args.Contains("--trial"));
return 0;
