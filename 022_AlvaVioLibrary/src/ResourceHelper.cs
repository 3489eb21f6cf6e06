/*
 * Loads a bitmap resource located relative to a type, optionally treating its top-left pixel
 * colour as transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace AlvaVio.Library
{
	public class ResourceHelper
	{
		public static Bitmap LoadBitmap(Type type, string imageName, bool makeTransparent)
		{
			var bitmap = new Bitmap(type, imageName);
			if (makeTransparent)
			{
				var color = bitmap.GetPixel(0, 0);
				bitmap.MakeTransparent(color);
			}
			
			return bitmap;
		}
	}
}
