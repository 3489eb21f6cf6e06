/*
 * Computes the bounding width and height of a wi×hei rectangle rotated by ang degrees; e.g. 100×50
 * at 90° gives about 50 by 100.
 */
using System;

namespace AlvaVio.Framework.Designer
{
    public class AlignHelper
    {
        public static double GetAngleWidth(double ang, double wi, double hei)
        {
            return Math.Abs(Math.Cos(Math.PI * ang / 180) * wi) + Math.Abs(Math.Sin(Math.PI * ang / 180) * hei);
        }

        public static double GetAngleHeight(double ang, double wi, double hei)
        {
            return Math.Abs(Math.Sin(Math.PI * ang / 180) * wi) + Math.Abs(Math.Cos(Math.PI * ang / 180) * hei);
        }
    }
}
