/*
 * Compares two images pixel by pixel, using the text of each pixel's Color. It returns false at
 * once when the widths or heights differ.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace System.Drawing
{
    public class Comparer
    {
        /// <summary>
        /// The loops run over columns i and rows z. A mismatch sets equals to false, and nothing
        /// later sets it back.
        /// </summary>
        public static bool Image(Bitmap img1, Bitmap img2)
        {
            bool equals = true;

            if (img1.Width == img2.Width && img1.Height == img2.Height)
            {

                string pix1, pix2;

                for (int i = 0; i < img1.Width; i++)
                {
                    for (int z = 0; z < img1.Height; z++)
                    {
                        pix1 = img1.GetPixel(i, z).ToString();
                        pix2 = img2.GetPixel(i, z).ToString();

                        if (pix1 != pix2)
                        {
                            equals = false;
                            break;
                        }

                    }
                }


                return equals;
            }

            else return false;
        }

        public static bool Image(System.Drawing.Image img1, System.Drawing.Image img2)
        {
            // Both inputs are converted to Bitmaps so that GetPixel is available, while the sizes
            // are checked on the original images.
            Bitmap b = new Bitmap(img1);
            Bitmap b2 = new Bitmap(img2);

            bool equals = true;

            if (img1.Width == img2.Width && img1.Height == img2.Height)
            {

                string pix1, pix2;

                for (int i = 0; i < img1.Width; i++)
                {
                    for (int z = 0; z < img1.Height; z++)
                    {
                        pix1 = b.GetPixel(i, z).ToString();
                        pix2 = b2.GetPixel(i, z).ToString();

                        if (pix1 != pix2)
                        {
                            equals = false;
                            break;
                        }

                    }
                }


                return equals;
            }

            else return false;
        }
    }

}
