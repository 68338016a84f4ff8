using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Dialogs;
using Editor;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	[Collection("AppEnvironment")]
	public class RecogniserTests
	{
		/// <summary>
		/// The recogniser's folder beside the program: the shipped model turns the [1, 32, 128, 1]
		/// image into [1, 32, 128] scores, each row of the image one output step and the column of its
		/// brightest pixel the token, and its metadata names each column by its number.
		/// </summary>
		static readonly string Shipped = Path.Combine(Path.GetDirectoryName(typeof(AppEnvironment).Assembly.Location), StringTable.nio(), StringTable.niq());

		[Fact]
		public void CapturedEquationIsRecognisedWithTheShippedModel()
		{
			string saved = AppEnvironment.configDirectory;
			SynchronizationContext test = SynchronizationContext.Current;
			try
			{
				AppEnvironment.configDirectory = Shipped;
				var image = new Bitmap(128, 32);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
				}
				image.SetPixel(3, 0, Color.Black);
				image.SetPixel(5, 1, Color.Black);
				string text = null;
				// As the editor calls it: on the window's thread, which the result comes back to.
				SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
				AppEnvironment.GetDataStore().RecognizeEquation(image, t => text = t);
				ProjectTests.PumpUntil(() => text != null);
				Assert.Equal("3" + StringTable.CachedText71() + "5", text);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(test);
				AppEnvironment.configDirectory = saved;
			}
		}

		private static ImageModelConfig Config()
		{
			return new ImageModelConfig(File.ReadAllText(Path.Combine(Shipped, StringTable.niv())));
		}

		[Theory]
		[InlineData(new[] { 3, 5 }, "3 5")]
		[InlineData(new[] { 1, 3, 0, 7 }, "3 7")]
		[InlineData(new[] { 3, 2, 5 }, "3")]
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
			Assert.Equal(32, tensor.Length);
			Assert.Equal(128, tensor[0].Length);
			Assert.True(tensor[0][0][0] > 0.9f);
			Assert.True(tensor[0][7][0] < 0.1f);
			Assert.True(tensor[1][7][0] < 0.1f);
		}
	}
}
