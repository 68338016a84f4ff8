/*
 * Reads a model's settings from a JSON metadata string, prepares bitmaps as single-channel float
 * arrays for that model, and turns its per-step scores back into token text. The constructor calls
 * LoadConfig, which fills the sequence length, vocabulary size, both vocabulary lookups and the
 * input size. BitmapToTensor uses ComputeImageStatistics to decide whether the image is light or
 * dark. It resizes with ResizeAndPad only when the size differs, then calls
 * BitmapToNormalizedArray. On the output side, ArgMax picks one index per step, and DecodeTokens
 * or JoinTokens map those indexes to names through FeatureNameByIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using System.Runtime.InteropServices;
using Localization;

namespace Dialogs
{
    class ImageModelConfig
    {
        /// <summary>
        /// Maps a token name to its index. LoadConfig replaces the whole dictionary rather than
        /// adding to it.
        /// </summary>
        public Dictionary<string, int> FeatureIndexByName
        {
            get;
            private set;
        } = new Dictionary<string, int>();

        /// <summary>
        /// Reverse of FeatureIndexByName, used by DecodeTokens. If two vocabulary names share the
        /// same index, ToDictionary throws an ArgumentException while LoadConfig runs.
        /// </summary>
        public Dictionary<int, string> FeatureNameByIndex
        {
            get;
            private set;
        } = new Dictionary<int, string>();

        /// <summary>
        /// BitmapToTensor reads element 0 as the height and element 1 as the width, so the list
        /// needs at least two entries.
        /// </summary>
        public List<int> InputSize
        {
            get;
            private set;
        } = new List<int>();

        public string InputTensorName
        {
            get;
            private set;
        } = StringTable.DefaultInputTensorName();

        public string OutputTensorName
        {
            get;
            private set;
        } = StringTable.DefaultOutputTensorName();

        public string ModelFileName
        {
            get;
            private set;
        } = StringTable.CachedText54();

        /// <summary>
        /// Stays 0, and the start and end ids keep their initial values, because LoadConfig never
        /// assigns any of the three.
        /// </summary>
        public int PaddingTokenId
        {
            get;
            private set;
        }

        public int StartTokenId
        {
            get;
            private set;
        } = 1;

        public int EndTokenId
        {
            get;
            private set;
        } = 2;

        public int SequenceLength
        {
            get;
            private set;
        } = 60;

        public int VocabularySize
        {
            get;
            private set;
        } = 128;

        /// <summary>
        /// Parsing happens right away. If one of the looked-up keys is missing, the dictionary
        /// indexer throws KeyNotFoundException and no object is created.
        /// </summary>
        public ImageModelConfig(string onnxMetaString)
        {
            LoadConfig(onnxMetaString);
        }

        public void LoadConfig(string json)
        {
            // Nested JSON values come back as Json.NET tokens rather than typed objects. That is
            // why the vocabulary and input size are turned back into text with ToString and then
            // deserialized a second time.
            var values = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

            // Json.NET boxes JSON integers as long. Convert.ToInt32 narrows them and throws
            // OverflowException if a value is out of int range.
            SequenceLength = Convert.ToInt32(values[StringTable.SequenceLengthKey()]);
            VocabularySize = Convert.ToInt32(values[StringTable.VocabularySizeKey()]);

            // The vocabulary's values are read as doubles and truncated to int. For example, 3.9
            // would become index 3.
            var vocabulary = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, double>>(values[StringTable.VocabularyKey()].ToString());
            FeatureIndexByName = vocabulary.ToDictionary(kvp => kvp.Key, kvp => (int)kvp.Value);
            FeatureNameByIndex = vocabulary.ToDictionary(kvp => (int)kvp.Value, kvp => kvp.Key);

            // Each dimension is truncated in the same way. For example, [32.0, 100.0] becomes [32,
            // 100].
            InputSize = Newtonsoft.Json.JsonConvert.DeserializeObject<List<double>>(values[StringTable.InputSizeKey()].ToString()).Select(size => (int)size).ToList();
        }

        // 反向指坐标到字符
        public string JoinTokens(int[] tokenIds, string splitter)
        {
            // With ids [1, 5, 7, 2, 9] and the default start and end ids, only the names for 5 and
            // 7 are joined. The 1 is dropped and decoding stops at the 2.
            return string.Join(splitter, DecodeTokens(tokenIds));
        }

        /// <summary>
        /// 将索引解码为字符，遇到结束符停止
        /// </summary>
        /// <param name="tokenIds"></param>
        /// <returns></returns>
        public List<string> DecodeTokens(int[] tokenIds)
        {
            // Any id that is not a discarded special id and has no vocabulary entry makes the
            // indexer throw KeyNotFoundException.
            List<string> tokens = new List<string>();

            // If two special ids are equal, the set simply holds fewer entries and the filtering
            // is unchanged.
            var discards = new HashSet<int>() { StartTokenId, EndTokenId, PaddingTokenId };

            foreach (int tokenId in tokenIds)
            {
                if (tokenId == EndTokenId)
                    break;

                if (discards.Contains(tokenId) == false)
                {
                    tokens.Add(FeatureNameByIndex[tokenId]);
                }
            }

            return tokens;
        }

        /// <summary>
        /// Each row is one decoding step's scores. Array.IndexOf returns the first position of the
        /// maximum, so ties resolve to the lowest index. An empty row makes Max throw
        /// InvalidOperationException. The result can be shorter than the input because collection
        /// stops at the first step whose best index is the end id.
        /// </summary>
        public int[] ArgMax(float[][] data2d)
        {
            List<int> indexes = new List<int>();

            foreach (float[] scores in data2d)
            {
                // 取得最大值的索引
                float max = scores.Max();
                int index = Array.IndexOf(scores, max);

                // 遇到结束符，判断为已经绘制完毕
                if (index == EndTokenId)
                    break;

                indexes.Add(index);
            }

            return indexes.ToArray();
        }

        public float[][][] BitmapToTensor(Bitmap source)
        {
            int width = source.Width;
            int height = source.Height;

            int inputWidth = InputSize[1];
            int inputHeight = InputSize[0];

            // A normalized average above 0.4 means most pixels sit nearer the bright end, and such
            // images are inverted so that dark strokes become high values. For example, an average
            // of 0.8 with a minimum of 0.2 and a maximum of 1.0 normalizes to 0.75, so the image
            // is treated as light and inverted.
            bool isPaperish = ComputeImageStatistics(source)[StringTable.NormalizedAverageKey()] > 0.4;

            // When the size already matches, the caller's bitmap is converted directly and is not
            // disposed here.
            if (width == inputWidth && height == inputHeight)
                return BitmapToNormalizedArray(source, isPaperish);

            // The padding colour matches the detected background, so after inversion the padding
            // lands near the same low value as the background. Only the resized copy is disposed
            // by the using block.
            source = ResizeAndPad(source, inputWidth, inputHeight, isPaperish ? Color.White : Color.Black);
            using (source)
                return BitmapToNormalizedArray(source, isPaperish);
        }

        /// <summary>
        /// Only shrinks, never enlarges, and keeps the aspect ratio. The image is drawn at the
        /// top-left and the rest is filled with the background colour. For example, 200x50 into
        /// 100x32 gives ratios 0.5 and 0.64. The scale is 0.5, so the image becomes 100x25 and rows
        /// 25 to 31 are background.
        /// </summary>
        public static Bitmap ResizeAndPad(Bitmap gray, int targetWidth, int targetHeight, Color backgroundColor)
        {
            var gwidth = gray.Width;
            var gheight = gray.Height;
            var widthRatio = (float)targetWidth / (float)gwidth;
            var heightRatio = (float)targetHeight / (float)gheight;
            var scale = Math.Min(widthRatio, heightRatio);

            int scaledWidth = gwidth;
            int scaledHeight = gheight;

            if (scale < 1)
            {
                scaledWidth = (int)(gwidth * scale);
                scaledHeight = (int)(gheight * scale);

                // The parameter now points at a scaled copy, which is disposed after drawing. The
                // caller's bitmap is left open.
                gray = new Bitmap(gray, new Size(scaledWidth, scaledHeight));
            }

            Bitmap bitmap = new Bitmap(targetWidth, targetHeight);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(backgroundColor);

                int x = 0;
                int y = 0;
                graphics.DrawImage(gray, x, y, scaledWidth, scaledHeight);
            }

            if (scale < 1)
                gray.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Unlike ResizeAndPad, this can enlarge, up to upLimit, and it centres the result on
        /// white. For example, 50x20 into 100x100 gives ratios 2 and 5. The scale is 2, so the
        /// image becomes 100x40 and is drawn at x 0, y 30.
        /// </summary>
        public static Bitmap ResizeAndCenter(Bitmap gray, int targetWidth, int targetHeight, float upLimit = 100.0f)
        {
            var gwidth = gray.Width;
            var gheight = gray.Height;
            var widthRatio = (float)targetWidth / (float)gwidth;
            var heightRatio = (float)targetHeight / (float)gheight;
            var scale = Math.Min(Math.Min(widthRatio, heightRatio), upLimit);

            var scaledWidth = (int)(gwidth * scale);
            var scaledHeight = (int)(gheight * scale);

            gray = new Bitmap(gray, new Size(scaledWidth, scaledHeight));

            Bitmap bitmap = new Bitmap(targetWidth, targetHeight);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);

                int x = (targetWidth - scaledWidth) / 2;
                int y = (targetHeight - scaledHeight) / 2;
                graphics.DrawImage(gray, x, y, scaledWidth, scaledHeight);
            }

            // This disposes only the scaled copy created above, never the caller's bitmap.
            gray.Dispose();

            return bitmap;
        }

        //将Bitmap转Tensor
        public static float[][][] BitmapToNormalizedArray(Bitmap source, bool invert)
        {
            int width = source.Width;
            int height = source.Height;

            // The result is indexed as [row][column][0], giving a height x width x 1 layout with
            // one gray channel.
            float[][][] data = new float[height][][];
            
            // Starting the minimum at 1 and the maximum at 0 lets the first pixel set both, since
            // every gray value lies in 0 to 1.
            float cMin = 1.0F, cMax = 0.0F;

            Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
            System.Drawing.Imaging.BitmapData bmpData = source.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, source.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // the size in bytes of a single pixel for the target pixel format

            int bytesPerPixel = System.Drawing.Image.GetPixelFormatSize(source.PixelFormat) / 8;
            // Rows may carry padding bytes, so each row starts at i * stride rather than i * width
            // * bytesPerPixel. Bytes are read as blue, green, red, so the pixel format needs at
            // least three bytes per pixel.
            int stride = bmpData.Stride;

            // copy the pixels from the bitmap into the tensor
            int numBytes = Math.Abs(stride) * height;
            byte[] rgbValues = new byte[numBytes];
            Marshal.Copy(ptr, rgbValues, 0, numBytes);

            // The pixels have already been copied into the managed array, so the bitmap can be
            // unlocked before the loops.
            source.UnlockBits(bmpData);

            for (int i = 0; i < height; i++)
            {
                int currentLine = i * stride;
                data[i] = new float[width][];

                for (int j = 0; j < width; j++)
                {
                    data[i][j] = new float[1];

                    int offset = currentLine + j * bytesPerPixel;

                    byte blue = rgbValues[offset];
                    byte green = rgbValues[offset + 1];
                    byte red = rgbValues[offset + 2];

                    // Standard luminance weights, divided by 255 to give a value from 0 to 1.
                    float gray = (0.299f * red + 0.587f * green + 0.114f * blue) / 255f; // 参考灰度计算方法

                    data[i][j][0] = gray;

                    cMin = Math.Min(cMin, gray);
                    cMax = Math.Max(cMax, gray);
                }
            }

            // A min-max stretch to the full 0 to 1 range. With cMin 0.2 and cMax 0.8, a value of
            // 0.5 becomes 0.5 and 0.2 becomes 0. If the image is uniform, the range is 0 and the
            // raw gray values are kept.
            float range = cMax - cMin;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    float value = data[i][j][0];

                    if (range != 0)
                    {
                        value = (value - cMin) / range;
                    }

                    // Inversion is applied after the stretch, so the lightest pixel always maps to
                    // 0 when the range is non-zero.
                    if (invert)
                    {
                        value = 1.0f - value;
                    }

                    data[i][j][0] = value;
                }
            }

            return data;
        }

        /// <summary>
        /// Values are expected in 0 to 1. Anything that scales outside 0 to 255 makes
        /// Color.FromArgb throw. An empty outer array fails when reading data[0].
        /// </summary>
        public static Bitmap ArrayToBitmap(float[][][] data)
        {
            int height = data.Length;
            int width = data[0].Length;
            Bitmap result = new Bitmap(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {

                    int gray = (int)(data[y][x][0] * 255f);
                    Color color = Color.FromArgb(gray, gray, gray);
                    result.SetPixel(x, y, color);
                }
            }

            return result;
        }

        // 检测反色
        public static Dictionary<string, double> ComputeImageStatistics(Bitmap source)
        {
            // Pixels are read the same way as in BitmapToNormalizedArray, but only summary
            // statistics are kept.
            Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
            System.Drawing.Imaging.BitmapData bmpData = source.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, source.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // the size in bytes of a single pixel for the target pixel format

            int bytesPerPixel = System.Drawing.Image.GetPixelFormatSize(source.PixelFormat) / 8;
            int height = source.Height;
            int width = source.Width;
            int stride = bmpData.Stride;

            // copy the pixels from the bitmap into the tensor
            int numBytes = Math.Abs(stride) * height;
            byte[] rgbValues = new byte[numBytes];
            Marshal.Copy(ptr, rgbValues, 0, numBytes);

            source.UnlockBits(bmpData);

            double minValue = 1;           // 最小灰度值
            double maxValue = 0;           // 最大灰度值
            double total = 0;              // 灰度值累加
            for (int i = 0; i < height; i++)
            {
                int currentLine = i * stride;

                for (int j = 0; j < width; j++)
                {
                    int offset = currentLine + j * bytesPerPixel;

                    byte blue = rgbValues[offset];
                    byte green = rgbValues[offset + 1];
                    byte red = rgbValues[offset + 2];

                    double gray = (0.299 * red + 0.587 * green + 0.114 * blue) / 255.0; // 参考灰度计算方法

                    minValue = Math.Min(minValue, gray);
                    maxValue = Math.Max(maxValue, gray);
                    total += gray;
                }
            }

            // The normalized average gives the mean's position between the darkest and lightest
            // pixel. With a minimum of 0.1, a maximum of 0.9 and an average of 0.7, it is 0.75.
            // The 0.00001 threshold avoids dividing by a near-zero range, so a nearly uniform
            // image reports its raw average.
            double average = total / (width * height);
            double normalizedAverage = average;
            double range = maxValue - minValue;
            if (range > 0.00001)
            {
                normalizedAverage = (average - minValue) / range;
            }

            // 输出参数备查
            return new Dictionary<string, double>()
            {
                { StringTable.AverageKey(), average},
                { StringTable.NormalizedAverageKey(), normalizedAverage},
                { StringTable.CachedText283(), minValue },
                { StringTable.MaxValueKey(), maxValue },
            };
        }
    }
}
