// Stand-in for iText 7's iText.Kernel.Colors (not served here): an iTextSharp.LGPLv2.Core
// BaseColor.
using iTextSharp.text;

namespace iText.Kernel.Colors;

public class Color
{
    internal BaseColor Value {get;}

    internal Color(BaseColor value)
    {
        Value = value;
    }
}

public static class ColorConstants
{
    public static readonly Color BLACK = new(BaseColor.Black);
}
