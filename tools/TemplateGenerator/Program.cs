// Writes the stand-in T2200 templates src/Excel/_2024/t2200-fill-24e.pdf and t2200-fill-25e.pdf.
// The official forms can't be had here. Each stand-in is a 3-page letter-size form holding exactly
// the fields that PdfGenerator fills, on the page that each name says, with a small label by each;
// the names ending in RadioButtonGroup[0] are radio groups with the export values 0 (yes), 1 (no)
// and 2 (N/A). Page 3 keeps the signature spots clear.
//   dotnet run --project tools/TemplateGenerator -- src/Excel/_2024/PdfGenerator.cs src/Excel/_2024
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;

var names = Regex.Matches(File.ReadAllText(args[0]), "GetField\\(\"([^\"]+)\"\\)")
                 .Select(m => m.Groups[1].Value).Distinct().ToList();

foreach (var (year, file) in new[] { ("2024", "t2200-fill-24e.pdf"), ("2025", "t2200-fill-25e.pdf") })
{
    var pages = new MemoryStream();
    var document = new Document(PageSize.Letter);
    var writer = PdfWriter.GetInstance(document, pages);
    document.Open();
    var bold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
    var plain = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
    for (int page = 1; page <= 3; page++)
    {
        if (page > 1) document.NewPage();
        var content = writer.DirectContent;
        Show(content, bold, 14, $"T2200 Declaration of Conditions of Employment {year}", 36, 750);
        Show(content, plain, 8, $"Page {page} of 3", 540, 750);
        int row = 0;
        foreach (var name in OnPage(page))
        {
            float y = RowY(row++);
            Show(content, plain, 6, name.Replace($"form1[0].Page{page}[0].", "").Replace("[0]", ""), 36, y + 4);
            if (name.EndsWith("RadioButtonGroup[0]"))
                foreach (var (label, i) in new[] { "Yes", "No", "N/A" }.Select((label, i) => (label, i)))
                    Show(content, plain, 8, label, 316 + 50 * i, y + 3);
        }
        if (page == 3) Show(content, plain, 8, "Signature", 300, 190);
    }
    document.Close();

    using var output = new FileStream(Path.Combine(args[1], file), FileMode.Create);
    var stamper = new PdfStamper(new PdfReader(pages.ToArray()), output);
    var nodes = new Dictionary<string, PdfFormField>();
    for (int page = 1; page <= 3; page++)
    {
        int row = 0;
        foreach (var name in OnPage(page))
        {
            float y = RowY(row++);
            var parts = name.Split('.');
            PdfFormField field;
            if (name.EndsWith("RadioButtonGroup[0]"))
            {
                field = new RadioCheckField(stamper.Writer, new Rectangle(0, 0), parts[^1], "0")
                    .GetRadioGroup(true, false);
                for (int i = 0; i < 3; i++)
                {
                    var button = new RadioCheckField(stamper.Writer, new Rectangle(302 + 50 * i, y, 312 + 50 * i, y + 10),
                                                     null, i.ToString())
                        { CheckType = RadioCheckField.TYPE_CROSS, BorderColor = BaseColor.Black, BorderWidth = 0.5f };
                    var widget = button.RadioField;
                    widget.PlaceInPage = page;
                    field.AddKid(widget);
                }
            }
            else
            {
                field = new TextField(stamper.Writer, new Rectangle(300, y, 576, y + 14), parts[^1])
                    { Font = plain, FontSize = 9, BorderColor = BaseColor.Gray, BorderWidth = 0.5f }.GetTextField();
                field.PlaceInPage = page;
            }
            Node(string.Join('.', parts[..^1])).AddKid(field);
        }
    }
    stamper.AddAnnotation(nodes["form1[0]"], 1);
    stamper.Close();

    PdfFormField Node(string path)
    {
        if (nodes.TryGetValue(path, out var node)) return node;
        node = PdfFormField.CreateEmpty(stamper.Writer);
        node.FieldName = path.Split('.')[^1];
        if (path.Contains('.')) Node(path[..path.LastIndexOf('.')]).AddKid(node);
        return nodes[path] = node;
    }
}

IEnumerable<string> OnPage(int page) => names.Where(n => n.StartsWith($"form1[0].Page{page}[0]."));

// 18 points a row from the top; 30 rows end above the signature spots of page 3.
static float RowY(int row) => 716 - 18 * row;

static void Show(PdfContentByte content, BaseFont font, float size, string text, float x, float y)
{
    content.BeginText();
    content.SetFontAndSize(font, size);
    content.ShowTextAligned(PdfContentByte.ALIGN_LEFT, text, x, y, 0);
    content.EndText();
}
