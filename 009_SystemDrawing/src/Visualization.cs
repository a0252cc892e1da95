using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Drawing
{
    /// <summary>
    /// Provides custom visualization extensions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns a rounded rectangle of the calling rectangle based on the radius and flags provided.
        /// </summary>
        /// <param name="rectangle">The calling rectangle.</param>
        /// <param name="radius">The radius for the rounded rectangle.</param>
        /// <param name="corners">The corners rounding flags.</param>
        public static Drawing2D.GraphicsPath ToRoundedRectangle(this Rectangle rectangle, int radius, RectangleCorners corners)
        {
            return Visualization.RoundedRectangle.Create(rectangle, radius, corners);
        }
        
        /// <summary>
        /// Merges the calling image array to a single image.
        /// </summary>
        /// <param name="images">The calling images.</param>
        /// <param name="mergedimagesize">The created image size based on the single image size.</param>
        /// <param name="wrapindex">The wrap base.</param>
        public static Bitmap Merge(this Bitmap[] images, Size mergedimagesize, int wrapindex)
        {
            return Visualization.MergeImages(images, mergedimagesize, wrapindex);
        }

        /// <summary>
        /// Merges the calling image enumerable to a single image.
        /// </summary>
        /// <param name="images">The calling images.</param>
        /// <param name="mergedimagesize">The created image size based on the single image size.</param>
        /// <param name="wrapindex">The wrap base.</param>
        public static Bitmap Merge(this IEnumerable<Bitmap> images, Size mergedimagesize, int wrapindex)
        {
            // ToArray enumerates the source once, before any drawing starts.
            return Visualization.MergeImages(images.ToArray(), mergedimagesize, wrapindex);
        }
    }

    /// <summary>
    /// Provides custom visualization.
    /// </summary>
    public static class Visualization
    {
        /// <summary>
        /// Returns a rotated point in degrees.
        /// </summary>
        public static Point RotatePoint(Point pointToRotate, Point centerPoint, double angleInDegrees)
        {
            // Positive angles turn from +X toward +Y, which looks clockwise on screen where Y
            // grows downward.
            double angleInRadians = angleInDegrees * (Math.PI / 180);
            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);
            // Rounded to the nearest pixel, so floating-point noise does not cost a pixel.
            return new Point()
            {
                X = (int)Math.Round(cosTheta * (pointToRotate.X - centerPoint.X) -
                        sinTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.X),
                Y = (int)Math.Round(sinTheta * (pointToRotate.X - centerPoint.X) +
                        cosTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.Y)
            };
        }

        /// <summary>
        /// Merges the array of bitmaps to a single image, when each individual image container is sized as 'mergedimagesize/wrapindex'.
        /// </summary>
        /// <param name="images">Calling images array.</param>
        /// <param name="mergedimagesize">Created image size, based on single image.</param>
        /// <param name="wrapindex">Wrapping base.</param>
        public static System.Drawing.Bitmap MergeImages(Bitmap[] images, Size mergedimagesize, int wrapindex)
        {
            // The caller owns the returned bitmap and must dispose it.
            Bitmap finalImage = new Bitmap(mergedimagesize.Width, mergedimagesize.Height);
            // Both axes are divided by wrapindex, so the grid is wrapindex by wrapindex cells.
            // 300x200 with wrapindex 3 gives 100x66 cells and leaves a 2-pixel strip along the
            // bottom. A wrapindex of zero throws DivideByZeroException.
            Size eachimagesize = new Size(mergedimagesize.Width / wrapindex, mergedimagesize.Height / wrapindex);
            Point ptx = Point.Empty;
            using (var g = Graphics.FromImage(finalImage))
            {
                for (int i = 0; i < images.Length; i++)
                {
                    Rectangle rect = new Rectangle(ptx, eachimagesize);
                    // Each image is stretched to fill its cell, whatever its own size.
                    g.DrawImage(images[i], rect);
                    // After every wrapindex images a new row starts. Images beyond wrapindex
                    // squared start at or past the bottom of the grid and are clipped to the
                    // bitmap.
                    if ((i + 1) % wrapindex == 0)
                    {
                        ptx.X = 0;
                        ptx.Y += eachimagesize.Height;
                    }
                    else
                    {
                        ptx.X += eachimagesize.Width;
                    }
                }
            }
            return finalImage;
        }

        /// <summary>
        /// Provides visualization of rounded rectangle.
        /// </summary>
        public abstract class RoundedRectangle
        {
            private static void
            Corner(Drawing2D.GraphicsPath path,
                   int x1, int y1, int x2, int y2,
                   int x3, int y3)
            {
                path.AddLine(x1, y1, x2, y2);
                path.AddLine(x2, y2, x3, y3);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(int x, int y, int width, int height, int radius, RectangleCorners corners, WhichHalf half)
            {
                // A zero or negative radius yields a plain rectangle and ignores corners and half.
                if (radius <= 0)
                {
                    var p1 = new Drawing2D.GraphicsPath();
                    p1.AddRectangle(new Rectangle(x, y, width, height));
                    return p1;
                }

                int diameter = radius * 2;
                var arc_topleft = new Rectangle(x, y, diameter, diameter);
                // The -1 keeps the arcs on the last pixel column and row, since x + width is one
                // past the right edge.
                var arc_topright = new Rectangle(x + width - diameter - 1, y, diameter, diameter);
                var arc_bottomright = new Rectangle(x + width - diameter - 1, y + height - diameter - 1, diameter, diameter);
                var arc_bottomleft = new Rectangle(x, y + height - diameter - 1, diameter, diameter);

                // Radius-sized squares in the corners, used where a corner is not rounded.
                var square_topleft = new Rectangle(x, y, radius, radius);
                var square_topright = new Rectangle(x + width - radius, y, radius, radius);
                var square_bottomright = new Rectangle(x + width - radius, y + height - radius, radius, radius);
                var square_bottomleft = new Rectangle(x, y + height - radius, radius, radius);


                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
                // Segments are appended in drawing order and GraphicsPath joins each one to the
                // previous end point, so reordering them changes the outline.
                path.StartFigure();

                // This half runs from the 45-degree point of the bottom-left corner, up the left
                // side and along the top to the 45-degree point of the top-right corner. The
                // bottom-right half continues from there, so the two halves meet on that diagonal.
                if (half == WhichHalf.Both || half == WhichHalf.TopLeft)
                {

                    //bottomleft arc
                    if (corners.HasFlag(RectangleCorners.BottomLeft))
                        path.AddArc(arc_bottomleft, 135, 45);
                    else
                        path.AddLine(square_bottomleft.Left, square_bottomleft.Bottom, square_bottomleft.Left, square_bottomleft.Top);

                    //left line
                    path.AddLine(square_bottomleft.Left, square_bottomleft.Top - 1, square_topleft.Left, square_topleft.Bottom + 1);


                    //topleft arc
                    if (corners.HasFlag(RectangleCorners.TopLeft))
                        path.AddArc(arc_topleft, 180, 90);
                    else
                        Corner(path, square_topleft.Left, square_topleft.Bottom, square_topleft.Left, square_topleft.Top, square_topleft.Right, square_topleft.Top);

                    //top line
                    path.AddLine(square_topleft.Right + 1, square_topleft.Top, square_topright.Left - 1, square_topright.Top);

                    //topright arc
                    if (corners.HasFlag(RectangleCorners.TopRight))
                        path.AddArc(arc_topright, 270, 45);

                }

                // The arcs here sweep 315 to 360 and 90 to 135 degrees, the remaining halves of
                // the corner arcs split in the block above.
                if (half == WhichHalf.Both || half == WhichHalf.BottomRight)
                {
                    //topright line
                    if (corners.HasFlag(RectangleCorners.TopRight))
                        path.AddArc(arc_topright, 315, 45);
                    else
                        path.AddLine(square_topright.Right, square_topright.Top, square_topright.Right, square_topright.Bottom);


                    //right line
                    path.AddLine(square_topright.Right, square_topright.Bottom + 1, square_bottomright.Right, square_bottomright.Top - 1);

                    //bottomright arc
                    if (corners.HasFlag(RectangleCorners.BottomRight))
                        path.AddArc(arc_bottomright, 0, 90);
                    else
                        Corner(path, square_bottomright.Right, square_bottomright.Top, square_bottomright.Right, square_bottomright.Bottom, square_bottomright.Left, square_bottomright.Bottom);

                    //bottom line
                    path.AddLine(square_bottomright.Left - 1, square_bottomright.Bottom, square_bottomleft.Right + 1, square_bottomleft.Bottom);

                    //bottomleft arc
                    if (corners.HasFlag(RectangleCorners.BottomLeft))
                        path.AddArc(arc_bottomleft, 90, 45);
                    else
                        path.AddLine(square_bottomleft.Right, square_bottomleft.Bottom, square_bottomleft.Left, square_bottomleft.Bottom);
                }




                return path;
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(Rectangle rect, int radius, RectangleCorners c, WhichHalf which_half)
            {
                return Create(rect.X, rect.Y, rect.Width, rect.Height, radius, c, which_half);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(Rectangle rect, int radius, RectangleCorners c)
            {
                return Create(rect.X, rect.Y, rect.Width, rect.Height, radius, c, WhichHalf.Both);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(Rectangle rect, int radius)
            {
                return Create(rect.X, rect.Y, rect.Width, rect.Height, radius, RectangleCorners.All, WhichHalf.Both);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(RectangleF rect, int radius, RectangleCorners c, WhichHalf which_half)
            {
                // Float coordinates are truncated toward zero, so 10.7 becomes 10.
                return Create((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, radius, c, which_half);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(RectangleF rect, int radius, RectangleCorners c)
            {
                return Create((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, radius, c, WhichHalf.Both);
            }

            /// <summary>
            /// Creates a rounded rectangle.
            /// </summary>
            public static Drawing2D.GraphicsPath Create(RectangleF rect, int radius)
            {
                return Create((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, radius, RectangleCorners.All, WhichHalf.Both);
            }
        }
    }
}
