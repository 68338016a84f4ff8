using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Localization;

namespace Dialogs
{
    /// <summary>
    /// Equation recognition with an ONNX model: the image becomes a one-channel tensor of the
    /// model's input size, the model gives one score row per output step, and the best token of
    /// each step is looked up in the vocabulary of the model metadata.
    /// </summary>
    internal class ImageDocumentService : IImageEncoder
    {
        private ImageModelConfig config;
        private string modelPath;
        private string resourcePath;
        private InferenceSession session;
        private object sync = new object();

        /// <param name="template">The model metadata (JSON).</param>
        /// <param name="templatePath">The ONNX model file.</param>
        /// <param name="resourcePath">The folder of the model's resources.</param>
        public ImageDocumentService(string template, string templatePath, string resourcePath)
        {
            config = new ImageModelConfig(template);
            modelPath = templatePath;
            this.resourcePath = resourcePath;
        }

        /// <summary>
        /// Recognises the image on the calling thread. The model is loaded on first use.
        /// </summary>
        public string Encode(Bitmap image)
        {
            float[][][] pixels = config.BitmapToTensor(image);
            int height = pixels.Length;
            int width = pixels[0].Length;
            DenseTensor<float> input = new DenseTensor<float>(new int[] { 1, height, width, 1 });
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    input[0, y, x, 0] = pixels[y][x][0];
                }
            }
            lock (sync)
            {
                if (session == null)
                {
                    session = new InferenceSession(modelPath);
                }
                List<NamedOnnxValue> inputs = new List<NamedOnnxValue>() { NamedOnnxValue.CreateFromTensor(config.InputTensorName, input) };
                using (var results = session.Run(inputs))
                {
                    Tensor<float> output = results.First(r => r.Name == config.OutputTensorName).AsTensor<float>();
                    // The output is [1, steps, vocabulary].
                    int steps = output.Dimensions[1];
                    int vocabulary = output.Dimensions[2];
                    float[][] scores = new float[steps][];
                    for (int s = 0; s < steps; s++)
                    {
                        scores[s] = new float[vocabulary];
                        for (int v = 0; v < vocabulary; v++)
                        {
                            scores[s][v] = output[0, s, v];
                        }
                    }
                    return config.JoinTokens(config.ArgMax(scores), StringTable.CachedText71());
                }
            }
        }

        /// <summary>
        /// Recognises the image on a worker thread and passes the text to the callback on the
        /// caller's synchronization context (the UI thread when called from it).
        /// </summary>
        public void RecognizeEquation(Bitmap image, Action<string> callback)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() => Encode(image)).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    return;
                }
                if (context != null)
                {
                    context.Post(state => callback(task.Result), null);
                }
                else
                {
                    callback(task.Result);
                }
            });
        }
    }
}
