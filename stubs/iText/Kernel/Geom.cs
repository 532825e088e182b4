// Stand-in for iText 7's iText.Kernel.Geom (not served here): the size of a page.
namespace iText.Kernel.Geom;

public class Rectangle
{
    private readonly float _width;
    private readonly float _height;

    internal Rectangle(float width, float height)
    {
        _width = width;
        _height = height;
    }

    public float GetWidth() => _width;

    public float GetHeight() => _height;
}
