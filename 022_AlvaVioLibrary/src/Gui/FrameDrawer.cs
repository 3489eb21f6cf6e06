using System.Drawing;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Вспомогательный класс для рисования рамок,
    /// обрезающий области для перерисовки
    /// </summary>
    public class FrameDrawer
    {
        /// <summary>
        /// Ширина рамки по умолчанию
        /// </summary>
        public const int DefaultPenWidth = 3;

        /// <summary>
        /// Рисует рамку с шириной линии DefaultPenWidth
        /// </summary>
        /// <param name="grfx">Поверхность рисования</param>
        /// <param name="rect">Рамка</param>
        /// <param name="color">Цвет</param>
        public static void Draw(Graphics grfx, Rectangle rect, Color color)
        {
            Draw(grfx, rect, color, DefaultPenWidth);
        }

        /// <summary>
        /// Рисует рамку
        /// </summary>
        /// <param name="grfx">Поверхность рисования</param>
        /// <param name="rect">Рамка</param>
        /// <param name="color">Цвет</param>
        /// <param name="penWidth">Ширина линии</param>
        public static void Draw(Graphics grfx, Rectangle rect, Color color, int penWidth)
        {
            Draw(grfx, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), color, penWidth);
        }

        /// <summary>
        /// Рисует рамку
        /// </summary>
        /// <param name="grfx">Поверхность рисования</param>
        /// <param name="rect">Рамка</param>
        /// <param name="color">Цвет</param>
        /// <param name="penWidth">Ширина линии</param>
        public static void Draw(Graphics grfx, RectangleF rect, Color color, double penWidth)
        {
            // The pen is centered on the path, so the rectangle is moved in by half the width to
            // keep the stroke inside rect.
            using (Pen p = new Pen(color, (float)penWidth))
            {
                RectangleF rc = FrameDrawer.SubstractFrame(rect, penWidth / 2f);
                grfx.DrawRectangle(p, rc.X, rc.Y, rc.Width, rc.Height);
            }
        }

        /// <summary>
        /// Создаёт красную рамку по умолчанию
        /// </summary>
        /// <param name="grfx">Поверхность рисования</param>
        /// <param name="rc">Рамка</param>
        public static void Draw(Graphics grfx, System.Drawing.Rectangle rc)
        {
            Draw(grfx, rc, Color.Red);
        }

        /// <summary>
        /// Вычитает область рамки из прямоугольника
        /// </summary>
        /// <param name="rc">Прямоугольник</param>
        /// <returns>Прямоугольник с вычтенными размерами рамки по умолчанию</returns>
        public static Rectangle SubtractDamageFrame(Rectangle rc)
        {
            // Shrinks by the full pen width on each side: 100 by 50 at width 3 becomes 94 by 44.
            return SubstractFrame(rc, DefaultPenWidth);
        }

        /// <summary>
        /// Вычитает рамку указанной ширины
        /// </summary>
        /// <param name="rc">Прямоугольник для обрезки</param>
        /// <param name="width">Ширина вычитаемой пары</param>
        /// <returns>Прямоугольник с вычтенными размерами рамки указанной ширины</returns>
        public static Rectangle SubstractFrame(Rectangle rc, int width)
        {
            // Truncate drops the fraction after the float step.
            return Rectangle.Truncate(SubstractFrame(new RectangleF(rc.X, rc.Y, rc.Width, rc.Height), width));
        }

        /// <summary>
        /// Вычитает рамку указанной ширины
        /// </summary>
        /// <param name="rc">Прямоугольник для обрезки</param>
        /// <param name="width">Ширина вычитаемой пары</param>
        /// <returns>Прямоугольник с вычтенными размерами рамки указанной ширины</returns>
        public static RectangleF SubstractFrame(RectangleF rc, double width)
        {
            float w = (float)width;
            float w2 = w * 2f;
            // Width below half the size gives a negative width or height.
            return new RectangleF(rc.X + w, rc.Y + w, rc.Width - w2, rc.Height - w2);
        }
    }
}
