/*
 * Prepares an image for OCR by drawing it onto a white 24-bpp canvas and deciding from a single
 * scan whether to binarize it. Analyze computes a luminance value per pixel, a 256-bin histogram
 * and the share of colored pixels, and bundles them in a ThresholdResult. When that share is at
 * most colorRatio, the histogram feeds ComputeOtsuThreshold and the gray values feed ToMonochrome;
 * otherwise the opaque copy is cloned as 24-bpp. The intermediate bitmap is disposed before
 * returning, leaving the caller to own only the returned bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Localization;

namespace Dialogs
{
    /// <summary>
    /// Prepares a scanned page for OCR: the page is flattened onto white and, when it is
    /// essentially black &amp; white, binarized with an Otsu threshold into a 1-bpp bitmap.
    /// Colored pages are returned as a 24-bpp copy.
    /// </summary>
    internal class ImageBinarizer
    {
        /// <param name="image">The scanned source image.</param>
        /// <param name="colorRatio">
        /// Maximum colored-pixel ratio to still treat the page as black &amp; white and binarize it.
        /// </param>
        /// <param name="minimalColoredIntensity">
        /// Minimum channel spread (0..255) for a pixel to count toward the colored-pixel ratio.
        /// </param>
        public static Bitmap Binarize(Image image, double colorRatio = 0.03, int minimalColoredIntensity = 20)
        {
            if (image == null)
            {
                throw new ArgumentNullException(StringTable.CachedText126());
            }

            using (var image32Rgb = ToOpaqueRgb(image))
            {
                var analysis = Analyze(image32Rgb, minimalColoredIntensity);
                // GetDarkRatio holds the colored-pixel share from Analyze: 20,000 colored pixels
                // on a 1000×1000 page give 0.02, within the default 0.03, so that page is
                // binarized.
                if (analysis.GetDarkRatio() <= colorRatio)
                {
                    var left = ComputeOtsuThreshold(analysis.GetHistogram());
                    return ToMonochrome(analysis.GetPixels(), image32Rgb.Width, image32Rgb.Height, left);
                }


                return image32Rgb.Clone(new Rectangle(0, 0, image32Rgb.Width, image32Rgb.Height), PixelFormat.Format24bppRgb);
            }
        }

        /// <summary>
        /// Composites a possibly-transparent image onto an opaque white 24-bpp canvas.
        /// </summary>
        private static Bitmap ToOpaqueRgb(Image image)
        {
            // Clearing to white before drawing removes transparency, so transparent areas count as
            // white in the luminance scan.
            var rgb = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (var canvas = Graphics.FromImage(rgb))
            {
                canvas.Clear(Color.White);
                canvas.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }

            return rgb;
        }

        /// <param name="minimalColoredIntensity">Minimum max(R,G,B) - min(R,G,B) spread for a pixel to count toward colored-pixel ratio.</param>
        private static unsafe ThresholdResult Analyze(Bitmap rgb, int minimalColoredIntensity)
        {
            int width = rgb.Width;
            int height = rgb.Height;
            var gray = new byte[width * height];
            int[] histogram = new int[256];
            int coloredCount = 0;

            Rectangle rect = new Rectangle(0, 0, width, height);
            BitmapData data = rgb.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                byte* baseAddr = (byte*)data.Scan0;
                for (int y = 0; y < height; y++)
                {
                    byte* row = baseAddr + y * data.Stride;
                    int rowOff = y * width;
                    for (int x = 0; x < width; x++)
                    {
                        // 24-bpp rows store three bytes per pixel in B, G, R order, and each row
                        // is reached through Stride, which may include padding beyond width × 3.
                        int px = x * 3;
                        byte b = row[px];
                        byte g = row[px + 1];
                        byte r = row[px + 2];
                        int maxC = System.Math.Max(r, System.Math.Max(g, b));
                        int minC = System.Math.Min(r, System.Math.Min(g, b));
                        // A pixel counts as colored only if its channel spread exceeds the limit
                        // and it is not near black: (200,180,170) has spread 30 and counts, while
                        // (30,10,10) has spread 20 and max 30 and does not.
                        if (maxC - minC > minimalColoredIntensity && maxC > 40)
                        {
                            coloredCount++;
                        }

                        // Integer luminance with weights 77, 150 and 29 that sum to 256, so white
                        // (255,255,255) maps to 255 and the shifted result always fits in a byte.
                        byte lum = (byte)((77 * r + 150 * g + 29 * b) >> 8);
                        gray[rowOff + x] = lum;
                        histogram[lum]++;
                    }
                }
            }
            finally
            {
                rgb.UnlockBits(data);
            }

            ThresholdResult result = new ThresholdResult();
            result.SetPixels(gray);
            result.SetHistogram(histogram);
            // An empty image gives a ratio of 0 instead of dividing by zero.
            result.SetDarkRatio(gray.Length == 0 ? 0 : coloredCount / (double)gray.Length);
            return result;
        }

        /// <summary>
        /// Automatic threshold using Otsu's method. When several thresholds share the maximum
        /// between-class variance, the middle of the tied range is used; 128 is the fallback.
        /// </summary>
        private static int ComputeOtsuThreshold(int[] histogram)
        {
            long count = 0;
            long k = 0;
            for (int i = 0; i < 256; i++)
            {
                count += histogram[i];
                k += (long)i * histogram[i];
            }

            if (count == 0)
            {
                return 128;
            }

            long n1 = 0;
            long sum1 = 0;
            double maxResult = -1;
            int argmax1 = 0;
            int argmax2 = 0;

            // Split j puts bins 0..j in class 1 and the rest in class 2; the score n1·n2·(m1−m2)²
            // is the between-class variance without normalisation, which has the same maximum.
            // Splits with an empty class 1 are skipped, and the loop ends once class 2 is empty.
            for (int j = 0; j < 256; j++)
            {
                n1 += histogram[j];
                sum1 += (long)j * histogram[j];
                if (n1 == 0)
                {
                    continue;
                }

                long n2 = count - n1;
                if (n2 == 0)
                {
                    break;
                }

                double m1 = sum1 / (double)n1;
                double m2 = (k - sum1) / (double)n2;
                double mean = m1 - m2;
                double result = n1 * (double)n2 * mean * mean;
                if (result > maxResult + 1e-6)
                {
                    maxResult = result;
                    argmax1 = j;
                    argmax2 = j;
                }
                else if (System.Math.Abs(result - maxResult) <= 1e-6)
                {
                    argmax2 = j;
                }
            }

            // For a histogram holding only 0s and 255s, every split from 0 to 254 scores the same,
            // so the tied range is 0..254 and the threshold is 127; a result of 0 or 255 falls
            // back to 128.
            int threshold = (argmax1 + argmax2) / 2;
            if (threshold > 0 && threshold < 255)
            {
                return threshold;
            }

            return 128;
        }

        private static unsafe Bitmap ToMonochrome(byte[] gray, int width, int height, int threshold)
        {
            // Palette index 0 is black and 1 is white, so a set bit marks a pixel at or above the
            // threshold as white.
            Bitmap res = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            ColorPalette palette = res.Palette;
            palette.Entries[0] = Color.Black;
            palette.Entries[1] = Color.White;
            res.Palette = palette;

            Rectangle rect = new Rectangle(0, 0, width, height);
            BitmapData data = res.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try
            {
                byte* baseAddr = (byte*)data.Scan0;
                for (int y = 0; y < height; y++)
                {
                    byte* row = baseAddr + y * data.Stride;
                    int absStride = System.Math.Abs(data.Stride);
                    // The whole row, padding included, is cleared first, which leaves every pixel
                    // black until its bit is set.
                    for (int i = 0; i < absStride; i++)
                    {
                        row[i] = 0;
                    }
                    int rowOff = y * width;
                    for (int x = 0; x < width; x++)
                    {
                        if (gray[rowOff + x] >= threshold)
                        {
                            // Pixels are packed eight per byte, most significant bit first: x = 10
                            // sets bit 5 of byte 1.
                            int byteIdx = x >> 3;
                            int bitIdx = 7 - (x & 7);
                            row[byteIdx] |= (byte)(1 << bitIdx);
                        }
                    }
                }
            }
            finally
            {
                res.UnlockBits(data);
            }

            return res;
        }
        /// <summary>
        /// Carries the gray values, histogram and colored-pixel ratio from Analyze to Binarize; the
        /// ratio is stored under the name darkRatio.
        /// </summary>
        private sealed class ThresholdResult
        {
            private byte[] pixels;
            private int[] histogram;
            private double darkRatio;

            public byte[] GetPixels()
            {
                return pixels;
            }

            public void SetPixels(byte[] value)
            {
                pixels = value;
            }



            public int[] GetHistogram()
            {
                return histogram;
            }

            public void SetHistogram(int[] value)
            {
                histogram = value;
            }



            public double GetDarkRatio()
            {
                return darkRatio;
            }

            public void SetDarkRatio(double value)
            {
                darkRatio = value;
            }
        }
    }
}
