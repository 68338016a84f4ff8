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
    /// <summary>
    /// Holds the model settings read from the model metadata JSON. It also converts images into
    /// model input and model output back into text.
    /// </summary>
    class ImageModelConfig
    {
        public Dictionary<string, int> FeatureIndexByName
        {
            get;
            private set;
        } = new Dictionary<string, int>();

        public Dictionary<int, string> FeatureNameByIndex
        {
            get;
            private set;
        } = new Dictionary<int, string>();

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

        public ImageModelConfig(string onnxMetaString)
        {
            LoadConfig(onnxMetaString);
        }

        /// <summary>
        /// Missing keys throw KeyNotFoundException. The vocabulary and input size are nested JSON
        /// values, re-parsed from their string form. Numbers come in as doubles and are truncated
        /// to int.
        /// </summary>
        public void LoadConfig(string str)
        {
            var values = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(str);

            SequenceLength = Convert.ToInt32(values[StringTable.SequenceLengthKey()]);
            VocabularySize = Convert.ToInt32(values[StringTable.VocabularySizeKey()]);

            var dicAtoB = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, double>>(values[StringTable.VocabularyKey()].ToString());
            FeatureIndexByName = dicAtoB.ToDictionary(kvp => kvp.Key, kvp => (int)kvp.Value);
            // Two vocabulary entries with the same index make ToDictionary throw
            // ArgumentException.
            FeatureNameByIndex = dicAtoB.ToDictionary(kvp => (int)kvp.Value, kvp => kvp.Key);

            InputSize = Newtonsoft.Json.JsonConvert.DeserializeObject<List<double>>(values[StringTable.InputSizeKey()].ToString()).Select(s => (int)s).ToList();
        }

        // 反向指坐标到字符
        public string JoinTokens(int[] indexOfData, string splitter)
        {
            return string.Join(splitter, DecodeTokens(indexOfData));
        }

        /// <summary>
        /// 将索引解码为字符，遇到结束符停止
        /// </summary>
        /// <param name="indexOfData"></param>
        /// <returns></returns>
        public List<string> DecodeTokens(int[] indexOfData)
        {
            List<string> candPins = new List<string>();

            // The start, end and padding ids are never turned into text. The end id also stops
            // decoding.
            var discards = new HashSet<int>() { StartTokenId, EndTokenId, PaddingTokenId };

            foreach (int p in indexOfData)
            {
                if (p == EndTokenId)
                    break;

                if (discards.Contains(p) == false)
                {
                    // An index that is not in the vocabulary throws KeyNotFoundException.
                    candPins.Add(FeatureNameByIndex[p]);
                }
            }

            return candPins;
        }

        /// <summary>
        /// Takes the highest-scoring index for each step. When scores tie, Array.IndexOf picks the
        /// first one. Stops before the first end token, so it never appears in the result.
        /// </summary>
        public int[] ArgMax(float[][] data2d)
        {
            List<int> ints = new List<int>();

            foreach (float[] l in data2d)
            {
                // 取得最大值的索引
                float max = l.Max();
                int index = Array.IndexOf(l, max);

                // 遇到结束符，判断为已经绘制完毕
                if (index == EndTokenId)
                    break;

                ints.Add(index);
            }

            return ints.ToArray();
        }

        public float[][][] BitmapToTensor(Bitmap source)
        {
            int w = source.Width;
            int h = source.Height;

            // InputSize is height first, then width. For example, [32, 128] means 128 wide by 32
            // high.
            int w1 = InputSize[1];
            int h1 = InputSize[0];

            // An image with a normalized mean brightness above 0.4 is treated as dark ink on a
            // light background. It is padded with white and its values are inverted, so ink comes
            // out high.
            bool isPaperish = ComputeImageStatistics(source)[StringTable.NormalizedAverageKey()] > 0.4;

            if (w == w1 && h == h1)
                return BitmapToNormalizedArray(source, isPaperish);

            source = ResizeAndPad(source, w1, h1, isPaperish ? Color.White : Color.Black);
            using (source)
                return BitmapToNormalizedArray(source, isPaperish);
        }

        public static Bitmap ResizeAndPad(Bitmap gray, int targetWidth, int targetHeight, Color backgroundColor)
        {
            var gwidth = gray.Width;
            var gheight = gray.Height;
            var widthration = (float)targetWidth / (float)gwidth;
            var heightration = (float)targetHeight / (float)gheight;
            var minration = Math.Min(widthration, heightration);

            int w1 = gwidth;
            int h1 = gheight;

            // Only shrinks, keeping the aspect ratio. Smaller images keep their size. Example:
            // 400x100 into 128x32 gives a ratio of 0.32, so 128x32.
            if (minration < 1)
            {
                w1 = (int)(gwidth * minration);
                h1 = (int)(gheight * minration);

                gray = new Bitmap(gray, new Size(w1, h1));
            }

            Bitmap bitmap = new Bitmap(targetWidth, targetHeight);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(backgroundColor);

                // The image is placed at the top-left, and the padding fills the right and bottom.
                int x = 0;
                int y = 0;
                g.DrawImage(gray, x, y, w1, h1);
            }

            if (minration < 1)
                gray.Dispose();

            return bitmap;
        }

        public static Bitmap ResizeAndCenter(Bitmap gray, int targetWidth, int targetHeight, float upLimit = 100.0f)
        {
            var gwidth = gray.Width;
            var gheight = gray.Height;
            var widthration = (float)targetWidth / (float)gwidth;
            var heightration = (float)targetHeight / (float)gheight;
            // Scales both up and down, capped at upLimit, then centres the result on white.
            // Example: 64x16 into 128x64 gives a ratio of 2, so 128x32 at offset (0, 16).
            var minration = Math.Min(Math.Min(widthration, heightration), upLimit);

            var w1 = (int)(gwidth * minration);
            var h1 = (int)(gheight * minration);

            gray = new Bitmap(gray, new Size(w1, h1));

            Bitmap bitmap = new Bitmap(targetWidth, targetHeight);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);

                int x = (targetWidth - w1) / 2;
                int y = (targetHeight - h1) / 2;
                g.DrawImage(gray, x, y, w1, h1);
            }

            gray.Dispose();

            return bitmap;
        }

        //将Bitmap转Tensor
        public static float[][][] BitmapToNormalizedArray(Bitmap source, bool isPIMBlack)
        {
            int width = source.Width;
            int height = source.Height;

            float[][][] data = new float[height][][];
            
            float cMin = 1.0F, cMax = 0.0F;

            Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
            System.Drawing.Imaging.BitmapData bmpData = source.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, source.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // the size in bytes of a single pixel for the target pixel format

            int bytesPerPixel = System.Drawing.Image.GetPixelFormatSize(source.PixelFormat) / 8;
            int stride = bmpData.Stride;

            // copy the pixels from the bitmap into the tensor
            int numBytes = Math.Abs(stride) * height;
            byte[] rgbValues = new byte[numBytes];
            // Pixels are copied out so the bits can be unlocked before the loops run.
            Marshal.Copy(ptr, rgbValues, 0, numBytes);

            source.UnlockBits(bmpData);

            for (int i = 0; i < height; i++)
            {
                int currentLine = i * stride;
                data[i] = new float[width][];

                for (int j = 0; j < width; j++)
                {
                    data[i][j] = new float[1];

                    int p = currentLine + j * bytesPerPixel;

                    byte blue = rgbValues[p];
                    byte green = rgbValues[p + 1];
                    byte red = rgbValues[p + 2];

                    // Weights red, green and blue at 0.299, 0.587 and 0.114, then scales to 0..1.
                    float bw = (0.299f * red + 0.587f * green + 0.114f * blue) / 255f; // 参考灰度计算方法

                    data[i][j][0] = bw;

                    cMin = Math.Min(cMin, bw);
                    cMax = Math.Max(cMax, bw);
                }
            }

            float jointed = cMax - cMin;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    float value = data[i][j][0];

                    if (jointed != 0)
                    {
                        value = (value - cMin) / jointed;
                    }

                    if (isPIMBlack)
                    {
                        value = 1.0f - value;
                    }

                    data[i][j][0] = value;
                }
            }

            return data;
        }

        /// <summary>
        /// Expects values in 0..1. Anything outside that range makes Color.FromArgb throw. An empty
        /// array throws on data[0].
        /// </summary>
        public static Bitmap ArrayToBitmap(float[][][] data)
        {
            int h = data.Length;
            int w = data[0].Length;
            Bitmap result = new Bitmap(w, h);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {

                    int gray = (int)(data[y][x][0] * 255f);
                    Color c = Color.FromArgb(gray, gray, gray);
                    result.SetPixel(x, y, c);
                }
            }

            return result;
        }

        // 检测反色
        public static Dictionary<string, double> ComputeImageStatistics(Bitmap source)
        {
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
                    int p = currentLine + j * bytesPerPixel;

                    byte blue = rgbValues[p];
                    byte green = rgbValues[p + 1];
                    byte red = rgbValues[p + 2];

                    double bw = (0.299 * red + 0.587 * green + 0.114 * blue) / 255.0; // 参考灰度计算方法

                    minValue = Math.Min(minValue, bw);
                    maxValue = Math.Max(maxValue, bw);
                    total += bw;
                }
            }

            double aver = total / (width * height);
            double aver2 = aver;
            double joint = maxValue - minValue;
            // For a near-uniform image the normalized mean stays equal to the raw mean, which
            // avoids dividing by almost zero.
            if (joint > 0.00001)
            {
                aver2 = (aver - minValue) / joint;
            }

            // 输出参数备查
            return new Dictionary<string, double>()
            {
                { StringTable.AverageKey(), aver},
                { StringTable.NormalizedAverageKey(), aver2},
                { StringTable.CachedText283(), minValue },
                { StringTable.MaxValueKey(), maxValue },
            };
        }
    }
}
