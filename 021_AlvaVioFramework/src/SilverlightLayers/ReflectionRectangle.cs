/*
 * Lays a white gloss over the markup element named Reflection by giving its Fill one of three
 * brushes: a vertical linear gradient (A), or a radial gradient centred on the top edge (B) or on
 * the bottom edge (C). The constructor builds all three before InitializeComponent and starts with
 * A. Each setter stores its value and then rewrites the matching stops on every brush, so the
 * unused brushes stay in step for a later Curve switch.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SilverlightLayers
{
	public partial class ReflectionRectangle { public ReflectionRectangle() {offsetx=.5; offsety=.5; environment=.625; glow=.25; ReflectionA=new LinearGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(160, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(  0, 255, 255, 255)}}); ReflectionA.StartPoint=new Point(.5, 0); ReflectionA.EndPoint=new Point(.5, 1); ReflectionB=new RadialGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(160, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=1, Color=Color.FromArgb(0, 255, 255, 255)}}); ReflectionB.RadiusX=3.14; ReflectionB.RadiusY=1; ReflectionB.Center=new Point(.5, 0); ReflectionB.GradientOrigin=new Point(.5, 0); ReflectionC=new RadialGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=1, Color=Color.FromArgb(160, 255, 255, 255)}}); ReflectionC.RadiusX=3.14; ReflectionC.RadiusY=1; ReflectionC.Center=new Point(.5, 1); ReflectionC.GradientOrigin=new Point(.5, 1); InitializeComponent(); Reflection.Fill=ReflectionA; }
		/// <summary>
		/// RadiusX and RadiusY pass straight through to the Reflection element and leave the
		/// brushes alone.
		/// </summary>
		public double RadiusX {set {Reflection.RadiusX=value;} get {return Reflection.RadiusX;}}
		public double RadiusY {set {Reflection.RadiusY=value;} get {return Reflection.RadiusY;}}
		/// <summary>
		/// Only the radial centres move, in brush-relative units where 0.5 is the middle; A ignores
		/// this value.
		/// </summary>
		private double offsetx; public double OffsetX {set {offsetx=value; ReflectionB.Center=new Point(offsetx, 0); ReflectionB.GradientOrigin=new Point(offsetx, 0); ReflectionC.Center=new Point(offsetx, 1); ReflectionC.GradientOrigin=new Point(offsetx, 1);} get {return offsetx;}}
		/// <summary>
		/// A and B fade from the glow stop at OffsetY minus Softness/100 to clear at OffsetY, and C
		/// mirrors this. Example: OffsetY 0.5 with Softness 10 gives 0.4 and 0.5, while C is clear
		/// at 0.5 and glows at 0.6.
		/// </summary>
		private double offsety; public double OffsetY {set {offsety=value; ReflectionB.GradientStops[1].Offset=ReflectionA.GradientStops[1].Offset=offsety-softness/100; ReflectionC.GradientStops[2].Offset=offsety+softness/100; ReflectionC.GradientStops[1].Offset=ReflectionB.GradientStops[2].Offset=ReflectionA.GradientStops[2].Offset=offsety;} get {return offsety;}}
		/// <summary>
		/// This sets the alpha of the outer stop, clamped to 255 before the byte cast; 0.625 gives
		/// 159.
		/// </summary>
		private double environment; public double Environment {set {environment=value; var c=ReflectionC.GradientStops[3]; ReflectionB.GradientStops[0].Color=ReflectionA.GradientStops[0].Color=Color.FromArgb((byte)Math.Min(environment*255, 255), 255, 255, 255); c.Color=Color.FromArgb((byte)Math.Min(environment*255, 255), 255, 255, 255);} get {return environment;}}
		private double glow; public double Glow {set {glow=value; var c=ReflectionC.GradientStops[2]; ReflectionB.GradientStops[1].Color=ReflectionA.GradientStops[1].Color=Color.FromArgb((byte)Math.Min(glow*255, 255), 255, 255, 255); c.Color=Color.FromArgb((byte)Math.Min(glow*255, 255), 255, 255, 255);} get {return glow;}}
		/// <summary>
		/// Softness starts at 0, which gives a hard edge at OffsetY.
		/// </summary>
		private double softness; public double Softness {set {softness=value; ReflectionB.GradientStops[1].Offset=ReflectionA.GradientStops[1].Offset=offsety-softness/100; ReflectionC.GradientStops[2].Offset=offsety+softness/100;} get {return softness;}}
		/// <summary>
		/// Curve 0 selects A, a positive value selects B and a negative value selects C. RadiusX
		/// shrinks as |Curve| grows, so 0.5 gives 1.57.
		/// </summary>
		private double curve; public double Curve {set {curve=value; ReflectionC.RadiusX=ReflectionB.RadiusX=(1-Math.Abs(curve))*3.14; if (curve<0) Reflection.Fill=ReflectionC; else if (curve>0) Reflection.Fill=ReflectionB; else Reflection.Fill=ReflectionA;} get {return curve;}} private LinearGradientBrush ReflectionA; private RadialGradientBrush ReflectionB; private RadialGradientBrush ReflectionC;} 
}
