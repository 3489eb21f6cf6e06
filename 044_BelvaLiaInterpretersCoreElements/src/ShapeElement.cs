/*
 * Abstract base for visible shapes. It adds size, background, opacity, scale, rotation, tab order,
 * grid placement and a shadow to Element. The mouse and click event properties have no fields of
 * their own: each reads from and writes to the inherited Events collection, reading by a fixed
 * type-name string.
 */
using System.Windows;
using BelvaLia.Interpreters.Core.Elements.Appearances;
using BelvaLia.Interpreters.Core.Elements.Events;

namespace BelvaLia.Interpreters.Core.Elements
{
    public abstract class ShapeElement : Element
    {
        private Shadow shadow;

        public ShapeElement()
        {
            // Width and Height start at 0, so an unsized shape has no area. Opacity and both
            // scales start at 1, the values that leave the shape unchanged. The Shadow instance is
            // created once and has no setter.
            Width = 0;
            Height = 0;
            Opacity = 1;
            ScaleX = 1;
            ScaleY = 1;
            shadow = new Shadow();
        }

        public SizeBounds Bounds { get; set; }

        public double BorderRadius { get; set; }

        public string BackgroundColor { get; set; }

        public TileType TileType { get; set; }

        public string BackgroundImageFile { get; set; }

        public Size OriginalSize { get; set; }

        public double Opacity { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double RotationAngle { get; set; }
        public int TabIndex { get; set; }

        public MouseDownEvent OnMouseDown
        {
            // The explicit cast gives null when nothing is found and throws InvalidCastException
            // if the stored event is of another type. The setter adds through Events.Add rather
            // than replacing by type here.
            get { return (MouseDownEvent)Events.GetByType("MouseDown"); }
            set { Events.Add(value); }
        }

        public MouseUpEvent OnMouseUp
        {
            get { return (MouseUpEvent)Events.GetByType("MouseUp"); }
            set { Events.Add(value); }
        }

        public MouseMoveEvent OnMouseMove
        {
            get { return (MouseMoveEvent)Events.GetByType("MouseMove"); }
            set { Events.Add(value); }
        }

        public MouseEnterEvent OnMouseEnter
        {
            get { return (MouseEnterEvent)Events.GetByType("MouseEnter"); }
            set { Events.Add(value); }
        }

        public MouseLeaveEvent OnMouseLeave
        {
            get { return (MouseLeaveEvent)Events.GetByType("MouseLeave"); }
            set { Events.Add(value); }
        }

        public ClickEvent OnClick
        {
            get { return (ClickEvent)Events.GetByType("Click"); }
            set { Events.Add(value); }
        }

        public DoubleClickEvent OnDoubleClick
        {
            get { return (DoubleClickEvent)Events.GetByType("DoubleClick"); }
            set { Events.Add(value); }
        }

        public Shadow Shadow
        {
            get { return shadow; }
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public int RowSpan { get; set; }

        public int ColSpan { get; set; }
    }
}
