// Scales a picked image on plain net10.0, where the platforms' image classes are absent: decoded with StbImageSharp,
// sampled to the new size, written as PNG with StbImageWriteSharp.
using StbImageSharp;
using StbImageWriteSharp;

namespace PrintCostCalculator3d.Services;

/// <summary>Resizes images given as file bytes (PNG, JPEG, BMP, GIF, ...).</summary>
public class ImageResizerService
{
    /// <summary>
    /// Scales <paramref name="imageData"/> to <paramref name="width"/> × <paramref name="height"/> pixels and gives it as PNG;
    /// a negative size follows the other one at the image's aspect ratio (both negative: the image's own size).
    /// </summary>
    public byte[] ResizeImage(byte[] imageData, float width, float height)
    {
        ImageResult image = ImageResult.FromMemory(imageData, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
        int w = Math.Max(1, (int)Math.Round(width > 0 ? width : height > 0 ? image.Width * height / image.Height : image.Width));
        int h = Math.Max(1, (int)Math.Round(height > 0 ? height : width > 0 ? image.Height * width / image.Width : image.Height));
        byte[] pixels = new byte[w * h * 4];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                Buffer.BlockCopy(image.Data, (y * image.Height / h * image.Width + x * image.Width / w) * 4, pixels, (y * w + x) * 4, 4);
        using MemoryStream stream = new();
        new ImageWriter().WritePng(pixels, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
        return stream.ToArray();
    }
}
