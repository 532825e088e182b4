/*
 * Reads a PDF form embedded in the assembly and lists every AcroForm field's name and type,
 * printing each line to the console and writing the same lines to pdfFieldNames.txt in a tmp
 * folder under the application base directory. A second pass over the same field map keeps only
 * radio buttons and records each one's appearance states and current value in
 * pdfRadioFieldNames.txt. Both file paths are printed at the end.
 */
using iText.Forms.Fields;
using iText.Forms;
using iText.Kernel.Pdf;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace T2200DocAutomation.Core.Excel._2024
{
    public class PdfPrintFormFields
    {
        public static void PrintFormFieldsToConsole()
        {
            var folderPath = AppContext.BaseDirectory;
            Console.OutputEncoding = Encoding.UTF8;
            var assembly = typeof(PdfPrintFormFields).Assembly;
            // Lists every embedded resource name first, so the exact name needed below can be
            // checked when the lookup fails.
            foreach (var resourceName in assembly.GetManifestResourceNames())
                Console.WriteLine(resourceName);

            // Returns null rather than throwing when no resource has exactly this name, hence the
            // explicit check on the next line.
            using var pdfStream = assembly.GetManifestResourceStream("T2200DocAutomation.Core.Excel._2024.t2200-fill-25e.pdf");
            if (pdfStream == null) throw new FileNotFoundException("Embedded PDF not found in resources.");

            using (PdfReader pdfReader = new(pdfStream))
            {
                pdfReader.SetUnethicalReading(true);
                PdfDocument pdfDoc = new PdfDocument(pdfReader);

                // Passing true asks iText to create an empty form when the document has none, so a
                // PDF without fields usually produces an empty list instead of reaching the early
                // return.
                PdfAcroForm? form = PdfFormCreator.GetAcroForm(pdfDoc, true);
                if (form == null)
                {
                    Console.WriteLine("No form found in this PDF.");
                    return;
                }

                // Keyed by field name; both loops below walk this same map, so the two files
                // describe the same set of fields.
                var fields = form.GetAllFormFields();

                var output = new StringBuilder();
                Console.WriteLine("Form Fields Found:");
                foreach (var entry in fields)
                {
                    string fieldName = entry.Key;
                    // The form type is a PDF name whose text keeps its leading slash, for example
                    // "/Tx" or "/Btn"; a field with no type is written as "Unknown".
                    string fieldType = entry.Value.GetFormType()?.ToString() ?? "Unknown";

                    Console.WriteLine($"- Name: {fieldName}, Type: {fieldType}");
                    output.AppendLine($"- Name: {fieldName}, Type: {fieldType}");
                }
                // 📁 Set save directory and file name
                string fileName = "pdfFieldNames.txt";
                string fullPath = Path.Combine(folderPath, "tmp", fileName);
                
                // Creates the tmp folder if it is missing and does nothing if it already exists,
                // so the write below has a target folder.
                Directory.CreateDirectory(Path.Combine(folderPath, "tmp"));

                // 🛠 Ensure only one instance of filename
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                File.WriteAllText(fullPath, output.ToString());
                // 🛠 Print saved file path
                Console.WriteLine(fullPath);


                Console.WriteLine("🔍 Radio Button Groups and Export Values:");
                var radioOutput = new StringBuilder();

                foreach (var entry in fields)
                {
                    string name = entry.Key;
                    PdfFormField field = entry.Value;

                    // "/Btn" covers push buttons, checkboxes and radio buttons, so IsRadio narrows
                    // the match to radio groups only.
                    if (field.GetFormType()?.ToString() == "/Btn" && field is PdfButtonFormField btn && btn.IsRadio())
                    {
                        Console.WriteLine($"\n📌 Field Name: {name}");
                        radioOutput.AppendLine($"\n📌 Field Name: {name}");

                        // These are the names of the field's appearance states, which for a radio
                        // group are usually the export value of each option plus "Off".
                        var exportValues = field.GetAppearanceStates();
                        Console.WriteLine("   Available Export Values:");
                        radioOutput.AppendLine("   Available Export Values:");

                        foreach (var export in exportValues)
                        {
                            Console.WriteLine($"   - {export}");
                            radioOutput.AppendLine($"   - {export}");


                        }
                        // The value is the name of the state that is currently selected, or "Off"
                        // when no option is chosen.
                        Console.WriteLine("   Current Value: " + field.GetValueAsString());
                        radioOutput.AppendLine($"   Current Value: {field.GetValueAsString()}");

                    }

                }

                string radiofileName = "pdfRadioFieldNames.txt";
                string radioFullPath = Path.Combine(folderPath, "tmp", radiofileName);

                // 🛠 Ensure directory exists
                Directory.CreateDirectory(Path.Combine(folderPath, "tmp"));

                // 🛠 Ensure only one instance of filename
                if (File.Exists(radioFullPath))
                {
                    File.Delete(radioFullPath);
                }

                File.WriteAllText(radioFullPath, radioOutput.ToString());
                // 🛠 Print saved file path
                Console.WriteLine(radioFullPath);

                // Repeats both paths together after the per-file messages, under a separator line
                // of 25 '=' characters.
                Console.WriteLine("💾 Files Are Saved here: ");
                Console.WriteLine(new string('=', 25));
                Console.WriteLine(fullPath);
                Console.WriteLine(radioFullPath);
            }
        }
    }
}
