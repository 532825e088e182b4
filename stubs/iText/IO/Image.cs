// Stand-in for iText 7's iText.IO.Image (not served here): iTextSharp.LGPLv2.Core reads the image.
namespace iText.IO.Image;

public class ImageData
{
    internal iTextSharp.text.Image Image {get;}

    internal ImageData(iTextSharp.text.Image image)
    {
        Image = image;
    }
}

public static class ImageDataFactory
{
    /// <summary>
    /// Reads a PNG, JPEG, GIF, BMP or TIFF file.
    /// </summary>
    public static ImageData Create(string filename) =>
        new(iTextSharp.text.Image.GetInstance(File.ReadAllBytes(filename)));
}
