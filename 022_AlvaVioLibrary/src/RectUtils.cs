/*
 * Geometry helpers for System.Drawing rectangles: fitting an aspect ratio inside a rectangle and
 * turning negative sizes positive.
 */
using System.Drawing;

namespace AlvaVio.Library
{
	public class RectUtils
	{
		public static Rectangle MakeRatioRect(Rectangle rc, double ratio)
		{
			if (ratio <= 0)
			{
				return rc;
			}
			
			double width = rc.Width;
			double height = rc.Height;
			
			double newHeight = height;
			double newWidth = height * ratio;
			
			// The full-height width overflows, so the fit is by width instead: 100x50 with ratio 4
			// gives 200 > 100, hence 100x25, and the casts truncate.
			if (newWidth > width)
			{
				newWidth = width;
				newHeight = width / ratio;
			}
			
			return new Rectangle(rc.Location, new Size((int) newWidth, (int) newHeight));
		}

		public static Rectangle NormilizeRect(Rectangle rect)
		{
			var loc = new Point(System.Math.Min(rect.Left, rect.Right), System.Math.Min(rect.Top, rect.Bottom));
			var sz = new Size(System.Math.Abs(rect.Size.Width), System.Math.Abs(rect.Size.Height));

			return new Rectangle(loc, sz);
		}
	}
}
