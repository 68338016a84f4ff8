using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// Tests that point AppEnvironment's folders elsewhere run alone, since every command-line run
	/// sets them again.
	/// </summary>
	[CollectionDefinition("AppEnvironment folders", DisableParallelization = true)]
	public class AppEnvironmentFolders
	{
	}

	[Collection("AppEnvironment folders")]
	public class RecogniserTests
	{
		// Protocol buffer writing, enough for a one-node ONNX model.
		private static byte[] Varint(long value)
		{
			var bytes = new List<byte>();
			ulong v = (ulong)value;
			do
			{
				byte b = (byte)(v & 0x7F);
				v >>= 7;
				bytes.Add(v != 0 ? (byte)(b | 0x80) : b);
			} while (v != 0);
			return bytes.ToArray();
		}

		private static byte[] Number(int field, long value)
		{
			return Varint(field << 3).Concat(Varint(value)).ToArray();
		}

		private static byte[] Message(int field, params byte[][] parts)
		{
			byte[] body = parts.SelectMany(p => p).ToArray();
			return Varint((field << 3) | 2).Concat(Varint(body.Length)).Concat(body).ToArray();
		}

		private static byte[] Text(int field, string text)
		{
			return Message(field, Encoding.UTF8.GetBytes(text));
		}

		private static byte[] FloatTensor(int field, string name, params long[] dims)
		{
			return Message(field, Text(1, name), Message(2, Message(1, Number(1, 1), Message(2, dims.Select(d => Message(1, Number(1, d))).ToArray()))));
		}

		/// <summary>
		/// An ONNX model that reshapes the [1, rows, columns, 1] image into [1, rows, columns] scores:
		/// each row of the image is one output step and the column of its brightest pixel is the token.
		/// </summary>
		private static byte[] RowScoresModel(int rows, int columns)
		{
			byte[] node = Message(1, Text(1, StringTable.DefaultInputTensorName()), Text(1, "shape"), Text(2, StringTable.DefaultOutputTensorName()), Text(4, "Reshape"));
			byte[] shape = Message(5, Number(1, 3), Number(2, 7), Number(7, 1), Number(7, rows), Number(7, columns), Text(8, "shape"));
			byte[] graph = Message(7, node, Text(2, "g"), shape,
				FloatTensor(11, StringTable.DefaultInputTensorName(), 1, rows, columns, 1),
				FloatTensor(12, StringTable.DefaultOutputTensorName(), 1, rows, columns));
			return Number(1, 7).Concat(graph).Concat(Message(8, Number(2, 13))).ToArray();
		}

		/// <summary>
		/// The model metadata the recogniser reads; its keys, like the tensor names, are hidden strings
		/// and stand here as the accessors' tokens.
		/// </summary>
		private static string Metadata(int rows, int columns, Dictionary<string, int> vocabulary)
		{
			return JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ StringTable.SequenceLengthKey(), rows },
				{ StringTable.VocabularySizeKey(), columns },
				{ StringTable.VocabularyKey(), vocabulary },
				{ StringTable.InputSizeKey(), new[] { rows, columns } },
			});
		}

		[Fact]
		public void CapturedEquationIsRecognisedWithTheModelInTheConfigFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string saved = AppEnvironment.configDirectory;
			try
			{
				File.WriteAllBytes(Path.Combine(folder, StringTable.nit()), RowScoresModel(2, 8));
				File.WriteAllText(Path.Combine(folder, StringTable.niv()), Metadata(2, 8, new Dictionary<string, int> { { "x", 3 }, { "y", 5 } }));
				AppEnvironment.configDirectory = folder;
				var image = new Bitmap(8, 2);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
				}
				image.SetPixel(3, 0, Color.Black);
				image.SetPixel(5, 1, Color.Black);
				string text = null;
				var done = new ManualResetEventSlim();
				AppEnvironment.GetDataStore().RecognizeEquation(image, t => { text = t; done.Set(); });
				Assert.True(done.Wait(30000));
				Assert.Equal("x" + StringTable.CachedText71() + "y", text);
			}
			finally
			{
				AppEnvironment.configDirectory = saved;
				Directory.Delete(folder, true);
			}
		}

		private static ImageModelConfig Config()
		{
			return new ImageModelConfig(Metadata(2, 8, new Dictionary<string, int> { { "x", 3 }, { "y", 5 }, { "z", 7 } }));
		}

		[Theory]
		[InlineData(new[] { 3, 5 }, "x y")]
		[InlineData(new[] { 1, 3, 0, 7 }, "x z")]
		[InlineData(new[] { 3, 2, 5 }, "x")]
		[InlineData(new[] { 2, 3 }, "")]
		public void BestTokensAreDecodedUpToTheEndToken(int[] best, string expected)
		{
			ImageModelConfig config = Config();
			float[][] scores = best.Select(index => Enumerable.Range(0, 8).Select(v => v == index ? 0.9f : 0.1f).ToArray()).ToArray();
			Assert.Equal(expected, config.JoinTokens(config.ArgMax(scores), " "));
		}

		[Theory]
		[InlineData(8, 2, false)]
		[InlineData(8, 2, true)]
		[InlineData(16, 4, false)]
		[InlineData(4, 1, false)]
		[InlineData(4, 1, true)]
		public void InkComesOutHighAndPaddingLow(int width, int height, bool chalkboard)
		{
			Color paper = chalkboard ? Color.Black : Color.White;
			Color ink = chalkboard ? Color.White : Color.Black;
			var image = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(paper);
			}
			for (int x = 0; x < System.Math.Max(1, width / 8); x++)
			{
				for (int y = 0; y < height; y++)
				{
					image.SetPixel(x, y, ink);
				}
			}
			float[][][] tensor = Config().BitmapToTensor(image);
			Assert.Equal(2, tensor.Length);
			Assert.Equal(8, tensor[0].Length);
			Assert.True(tensor[0][0][0] > 0.9f);
			Assert.True(tensor[0][7][0] < 0.1f);
			Assert.True(tensor[1][7][0] < 0.1f);
		}
	}
}
