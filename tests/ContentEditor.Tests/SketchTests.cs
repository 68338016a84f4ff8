using System.Collections.Generic;
using System.Drawing;
using App.Search;
using Dialogs;
using Localization;
using SkiaSharp;
using Welnora.SVGraphics;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The sketch canvas's SVG model. The canvas's own document markup and its path command keys are
	/// hidden strings, so the drawing is written here as SVG text with the attribute and tag names the
	/// canvas sets (StringTable accessors), and drawn through SvgDocument as the canvas draws it.
	/// </summary>
	public class SketchTests
	{
		private static string Ink(string data, string extra = "")
		{
			return "<" + StringTable.PathTag() + " d='" + data + "' " + StringTable.StrokeName() + "='Black' "
				+ StringTable.StrokeWidthName() + "='2' " + StringTable.FillName() + "='none' " + extra + "/>";
		}

		private static string Sketch(params string[] children)
		{
			return "<svg " + StringTable.WidthName() + "='40' " + StringTable.HeightName() + "='20'>"
				+ "<rect " + StringTable.WidthName() + "='40' " + StringTable.HeightName() + "='20' " + StringTable.FillName() + "='White'/>"
				+ string.Concat(children) + "</svg>";
		}

		private static bool IsInk(Color color)
		{
			return color.R < 64 && color.G < 64 && color.B < 64 && color.A == 255;
		}

		[Fact]
		public void SketchIsDrawnBackFromItsSvg()
		{
			var document = new SvgDocument(Sketch(Ink("M5 10 L35 10")));
			Bitmap drawn = SkiaInterop.SkBitmapToBitmap(document.RenderToBitmapSizedWithOverlays(80, 40, SVGContentAlignment.TopLeft,
				new List<SvgElement>(), SKMatrix.Identity));
			Assert.Equal(new Size(80, 40), drawn.Size);
			Assert.True(IsInk(drawn.GetPixel(40, 20)));
			Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(40, 6).ToArgb());
			Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(4, 20).ToArgb());
		}

		[Fact]
		public void ExportFramesTheInkWithThePadding()
		{
			// The steps of SketchCanvas.ExportBitmapPadded, which the equation recogniser's image comes from.
			var document = new SvgDocument(Sketch(Ink("M10 10 L30 20")));
			SvgElement background = document.GetRootElement().Children[0];
			SvgElement path = document.GetRootElement().Children[1];
			int padding = 8;
			SKRect bounds = path.GetBounds();
			int width = (int)bounds.Width + padding * 2;
			int height = (int)bounds.Height + padding * 2;
			document.GetRootElement().SetAttribute(StringTable.WidthName(), width);
			document.GetRootElement().SetAttribute(StringTable.HeightName(), height);
			background.SetAttribute(StringTable.WidthName(), width);
			background.SetAttribute(StringTable.HeightName(), height);
			document.GetRootElement().Refresh();
			path.SetPosition(padding, padding, SVGContentAlignment.TopLeft, true);
			Bitmap exported = SkiaInterop.SkBitmapToBitmap(document.RenderToBitmapSized(width * 2, height * 2, SVGContentAlignment.MiddleCenter));
			Assert.Equal(new Size(72, 52), exported.Size);
			Assert.True(IsInk(exported.GetPixel(2 * padding + 2, 2 * padding + 1)));
			Assert.True(IsInk(exported.GetPixel(72 - 2 * padding - 2, 52 - 2 * padding - 1)));
			Assert.Equal(Color.White.ToArgb(), exported.GetPixel(2 * padding - 4, 2 * padding - 4).ToArgb());
		}

		[Theory]
		[InlineData("M10 10 L30 20", 10, 10, 30, 20)]
		[InlineData("m10 10 l20 10", 10, 10, 30, 20)]
		[InlineData("M10 10 20 20 30 10", 10, 10, 30, 20)]
		[InlineData("M10 10 h20 v10", 10, 10, 30, 20)]
		[InlineData("M10-10L30-20", 10, -20, 30, -10)]
		[InlineData("M1e1 10 L.5.5", 0.5, 0.5, 10, 10)]
		[InlineData("M0 0 C0 10 10 10 10 0", 0, 0, 10, 7.5)]
		[InlineData("M0 0 q5 10 10 0 t10 0", 0, -5, 20, 5)]
		[InlineData("M0 0 A5 5 0 0 1 10 0", 0, -5, 10, 0)]
		[InlineData("M0 0 L10 0 Z m5 5 l1 1", 0, 0, 10, 6)]
		public void PathDataGivesItsBounds(string data, float left, float top, float right, float bottom)
		{
			var document = new SvgDocument(Sketch(Ink(data)));
			Assert.Equal(new SKRect(left, top, right, bottom), document.GetRootElement().Children[1].GetBounds());
		}

		[Theory]
		[InlineData("M10 10 L30 20")]
		[InlineData("m10 10 l20 10")]
		[InlineData("M0 0 c0 10 10 10 10 0 s10 -10 10 0")]
		[InlineData("M0 0 Q5 10 10 0 T20 0")]
		[InlineData("M0 0 a5 5 0 0 1 10 0 H30 V5")]
		public void TranslatedPathDataMovesTheWholePath(string data)
		{
			var document = new SvgDocument(Sketch(Ink(data)));
			var path = (SvgPathElement)document.GetRootElement().Children[1];
			SKRect before = path.GetBounds();
			var moved = PathDataBuilder.TranslatePathSegments(path.PathData(), 5, 3);
			path.PathData().Clear();
			path.PathData().AddRange(moved);
			SKRect after = path.GetBounds();
			Assert.Equal(before.Left + 5, after.Left, 3);
			Assert.Equal(before.Top + 3, after.Top, 3);
			Assert.Equal(before.Width, after.Width, 3);
			Assert.Equal(before.Height, after.Height, 3);
		}

		[Fact]
		public void MovesAndScalesWorkInTheDrawingsCoordinates()
		{
			var document = new SvgDocument(Sketch("<g>" + Ink("M0 0 L10 10") + "</g>"));
			SvgElement group = document.GetRootElement().Children[1];
			SvgElement path = group.Children[0];
			group.SetPosition(20, 5, SVGContentAlignment.TopLeft, false);
			path.ScaleTo(2, 2, SVGContentAlignment.TopLeft, false);
			Assert.Equal(new SKRect(20, 5, 40, 25), path.GetBounds());
			path.ScaleTo(0.5f, 0.5f, SVGContentAlignment.MiddleCenter, false);
			Assert.Equal(new SKRect(25, 10, 35, 20), path.GetBounds());
			path.SetPosition(0, 0, SVGContentAlignment.TopLeft, false);
			Assert.Equal(new SKRect(0, 0, 10, 10), path.GetBounds());
		}
	}
}
