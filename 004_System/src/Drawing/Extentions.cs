/*
 * Converts a floating-point rectangle to integer coordinates and shifts a color's brightness
 * channel by channel, building each result fresh from the input's values.
 */
namespace System.Drawing
{
    public static class Extentions
    {
        public static Rectangle ToRectangle(this RectangleF recf)
        {
            // Convert.ToInt32 rounds each field on its own to the nearest integer, with ties going
            // to even, so a left of 2.5 becomes 2 and 3.5 becomes 4.
            return new Rectangle(Convert.ToInt32(recf.Left),
                Convert.ToInt32(recf.Top),
                Convert.ToInt32(recf.Width),
                Convert.ToInt32(recf.Height));
        }
        public static Color AddBirghtness(this Color color, int brightness)
        {
            // Each channel gains brightness capped at 255, so R 250 plus 10 gives 255, and at 0
            // below. The result is always opaque.
            return Color.FromArgb(color.R + (color.R + brightness > byte.MaxValue ? (byte.MaxValue - color.R) : ((color.R + brightness) < byte.MinValue ? -color.R : brightness)),
                color.G + (color.G + brightness > byte.MaxValue ? (byte.MaxValue - color.G) : ((color.G + brightness) < byte.MinValue ? -color.G : brightness)),
                color.B + (color.B + brightness > byte.MaxValue ? (byte.MaxValue - color.B) : ((color.B + brightness) < byte.MinValue ? -color.B : brightness)));
        }
    }
}
