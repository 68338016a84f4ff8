using System.Collections.Generic;
using System.Drawing;
using App.Search;
using Dialogs;
using Localization;
using SkiaSharp;
using Welnora.SVGraphics;
using System.Windows.Forms;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The sketch canvas of the math editor, and the SVG model under it.
	/// </summary>
	public class SketchTests
	{
		/// <summary>A canvas moved by the mouse, as the math editor's panel holds it.</summary>
		private class Mouse : SketchCanvas
		{
			public void Draw(params Point[] points)
			{
				OnMouseDown(At(points[0]));
				for (int i = 1; i < points.Length; i++)
				{
					OnMouseMove(At(points[i]));
				}
				OnMouseUp(At(points[points.Length - 1]));
			}

			private static MouseEventArgs At(Point point)
			{
				return new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
			}
		}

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
		public void SketchDrawnWithTheMouseIsDrawnBackFramedByThePadding()
		{
			var canvas = new Mouse { Width = 200, Height = 80 };
			canvas.Draw(new Point(20, 20), new Point(60, 40), new Point(100, 60), new Point(120, 60));
			Assert.True(canvas.HasDrawableStroke());

			// What the math editor hands the recogniser: the ink's bounds (100 x 40) and the padding.
			Bitmap drawn = canvas.ExportBitmap(Color.Black, Color.White, 2, 8);
			Assert.Equal(new Size(116, 56), drawn.Size);
			Assert.True(IsInk(drawn.GetPixel(48, 28)));
			Assert.True(IsInk(drawn.GetPixel(98, 48)));
			Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(98, 12).ToArgb());
			Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(2, 2).ToArgb());

			canvas.Undo();
			Assert.False(canvas.HasDrawableStroke());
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
