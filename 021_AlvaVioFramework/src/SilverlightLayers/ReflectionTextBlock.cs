/*
 * Colours the text of the markup element named Reflection with a white gloss by setting its
 * Foreground to one of three brushes. The brushes are a vertical linear gradient (A), or a radial
 * gradient centred on the top edge (B) or on the bottom edge (C). The constructor builds them
 * before InitializeComponent and starts with A. The text and font properties forward to the
 * Reflection element. Every gloss setter stores its value and then updates the same stops on all
 * three brushes, so switching brushes through Curve keeps the current look.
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
	public partial class ReflectionTextBlock { public ReflectionTextBlock() {offsetx=.5; offsety=.5; environment=.625; glow=.25; ReflectionA=new LinearGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(160, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(  0, 255, 255, 255)}}); ReflectionA.StartPoint=new Point(.5, 0); ReflectionA.EndPoint=new Point(.5, 1); ReflectionB=new RadialGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(160, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=1, Color=Color.FromArgb(0, 255, 255, 255)}}); ReflectionB.RadiusX=3.14; ReflectionB.RadiusY=1; ReflectionB.Center=new Point(.5, 0); ReflectionB.GradientOrigin=new Point(.5, 0); ReflectionC=new RadialGradientBrush(new GradientStopCollection() {new GradientStop() {Offset=0, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(0, 255, 255, 255)}, new GradientStop() {Offset=.5, Color=Color.FromArgb(64, 255, 255, 255)}, new GradientStop() {Offset=1, Color=Color.FromArgb(160, 255, 255, 255)}}); ReflectionC.RadiusX=3.14; ReflectionC.RadiusY=1; ReflectionC.Center=new Point(.5, 1); ReflectionC.GradientOrigin=new Point(.5, 1); InitializeComponent(); Reflection.Foreground=ReflectionA; }
		/// <summary>
		/// Each of these text and font properties reads and writes the Reflection element directly;
		/// nothing is cached here.
		/// </summary>
		public FontFamily FontFamily {set {Reflection.FontFamily=value;} get {return Reflection.FontFamily;}}
		public double FontSize {set {Reflection.FontSize=value;} get {return Reflection.FontSize;}}
		public FontStretch FontStretch {set {Reflection.FontStretch=value;} get {return Reflection.FontStretch;}}
		public FontStyle FontStyle {set {Reflection.FontStyle=value;} get {return Reflection.FontStyle;}}
		public FontWeight FontWeight {set {Reflection.FontWeight=value;} get {return Reflection.FontWeight;}}
		public string Text {set {Reflection.Text=value;} get {return Reflection.Text;}}
		public TextAlignment TextAlignment {set {Reflection.TextAlignment=value;} get {return Reflection.TextAlignment;}}
		public TextDecorationCollection TextDecorations {set {Reflection.TextDecorations=value;} get {return Reflection.TextDecorations;}}
		/// <summary>
		/// Only the radial brushes use this value: it shifts their centre and origin sideways. With
		/// 0.25, B sits at (0.25, 0) and C sits at (0.25, 1).
		/// </summary>
		private double offsetx; public double OffsetX {set {offsetx=value; ReflectionB.Center=new Point(offsetx, 0); ReflectionB.GradientOrigin=new Point(offsetx, 0); ReflectionC.Center=new Point(offsetx, 1); ReflectionC.GradientOrigin=new Point(offsetx, 1);} get {return offsetx;}}
		/// <summary>
		/// The glow stop sits at OffsetY minus Softness/100 and the clear edge sits at OffsetY; C
		/// uses the mirrored positions. Example: OffsetY 0.3 with Softness 5 gives 0.25 and 0.3,
		/// and C glows at 0.35.
		/// </summary>
		private double offsety; public double OffsetY {set {offsety=value; ReflectionB.GradientStops[1].Offset=ReflectionA.GradientStops[1].Offset=offsety-softness/100; ReflectionC.GradientStops[2].Offset=offsety+softness/100; ReflectionC.GradientStops[1].Offset=ReflectionB.GradientStops[2].Offset=ReflectionA.GradientStops[2].Offset=offsety;} get {return offsety;}}
		/// <summary>
		/// This sets the outer-stop alpha, which is A and B stop 0 and C stop 3. The value is
		/// scaled by 255 and clamped before the byte cast; 0.5 gives 127.
		/// </summary>
		private double environment; public double Environment {set {environment=value; var c=ReflectionC.GradientStops[3]; ReflectionB.GradientStops[0].Color=ReflectionA.GradientStops[0].Color=Color.FromArgb((byte)Math.Min(environment*255, 255), 255, 255, 255); c.Color=Color.FromArgb((byte)Math.Min(environment*255, 255), 255, 255, 255);} get {return environment;}}
		/// <summary>
		/// This sets the inner glow alpha on A and B stop 1 and C stop 2; 0.25 gives 63.
		/// </summary>
		private double glow; public double Glow {set {glow=value; var c=ReflectionC.GradientStops[2]; ReflectionB.GradientStops[1].Color=ReflectionA.GradientStops[1].Color=Color.FromArgb((byte)Math.Min(glow*255, 255), 255, 255, 255); c.Color=Color.FromArgb((byte)Math.Min(glow*255, 255), 255, 255, 255);} get {return glow;}}
		/// <summary>
		/// Only the glow-stop positions move here; the clear edge stays at OffsetY.
		/// </summary>
		private double softness; public double Softness {set {softness=value; ReflectionB.GradientStops[1].Offset=ReflectionA.GradientStops[1].Offset=offsety-softness/100; ReflectionC.GradientStops[2].Offset=offsety+softness/100;} get {return softness;}}
		/// <summary>
		/// A negative Curve selects C, a positive one selects B and zero selects A. Both radial
		/// RadiusX values become (1-|Curve|)*3.14, so 0.25 gives 2.355.
		/// </summary>
		private double curve; public double Curve {set {curve=value; ReflectionC.RadiusX=ReflectionB.RadiusX=(1-Math.Abs(curve))*3.14; if (curve<0) Reflection.Foreground=ReflectionC; else if (curve>0) Reflection.Foreground=ReflectionB; else Reflection.Foreground=ReflectionA;} get {return curve;}} private LinearGradientBrush ReflectionA; private RadialGradientBrush ReflectionB; private RadialGradientBrush ReflectionC;} 
}
