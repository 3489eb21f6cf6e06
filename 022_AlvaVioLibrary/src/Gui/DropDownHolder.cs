using System.Windows.Forms;
using System;
using System.Drawing;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Класс выпадающего блока.
    /// </summary>
    public class DropDownHolder : System.Windows.Forms.Form
    {
        /// <summary>
        /// Отображаемый в блоке элемент управления.
        /// </summary>
        private readonly System.Windows.Forms.Control _currentControl;

        /// <summary>
        /// Screen rectangle of the cell the holder is placed under.
        /// </summary>
        private readonly Rectangle _cellRectangle;

        /// <summary>
        /// Признак того, что холдер выводится вплотную к левой границе ячейки.
        /// </summary>
        private readonly bool _alignLeft;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="currentControl"></param>
        /// <param name="cellRectangle"></param>
        public DropDownHolder(Control currentControl, Rectangle cellRectangle)
            : this(currentControl, cellRectangle, true)
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="currentControl"></param>
        /// <param name="cellRectangle"></param>
        /// <param name="alignLeft"></param>
        public DropDownHolder(Control currentControl, Rectangle cellRectangle, bool alignLeft)
        {
            InitializeComponent();

            _currentControl = currentControl;
            _cellRectangle = cellRectangle;
            _alignLeft = alignLeft;
            UpdateSize();

            // The hosted control may have been hidden by an earlier holder; it is made visible
            // before being parented here.
            _currentControl.Visible = true;
            Controls.Add(_currentControl);
        }

        /// <summary>
        /// Показывает окно вывода.
        /// </summary>
        public void ShowWindow()
        {
            CalcLocation();
            Show();
        }

        /// <summary>
        /// Показывает окно и ждет, обрабатывая сообщения, пока оно не закроется.
        /// </summary>
        public void DoModalLoop()
        {
            ShowWindow();
            while (!IsDisposed && Visible)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Скрывает окно вывода.
        /// </summary>
        public void CloseWindow()
        {
            // CloseWindow can run twice, from Escape and then from the deactivation that follows
            // Close; the second call returns here.
            if (this.IsDisposed)
                return;
            // The hosted control is detached before Dispose so it is not disposed with the form
            // and can be shown again.
            Controls.Remove(_currentControl);
            Close();
            Dispose();
        }

        /// <summary>
        /// Закрывает холдер по нажатию Escape.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape sets Cancel so a caller checking DialogResult can tell the pick was
                // abandoned.
                this.DialogResult = DialogResult.Cancel;
                CloseWindow();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Обработчик события активации.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            CalcLocation();
        }

        /// <summary>
        /// Обработчик события деактивации.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // Clicking outside the holder closes it, making it behave like a drop-down list.
            CloseWindow();
        }

        private void InitializeComponent()
        {
            this.Name = "DropDownHolder";
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Обновляет размер всплывающего окна в соответствии с размерами вызванного из него контрола.
        /// </summary>
        private void UpdateSize()
        {
            // ColorUI может не иметь нужного размера на этом этапе, если ячейка ещё не вызывалась,
            // поэтому присваиваем размер по умолчанию.
            if (_currentControl.GetType().FullName.Contains("ColorUI"))
            {
                // Sizes under 200 pixels are replaced by 202x220 and logged.
                if (_currentControl.Width < 200 || _currentControl.Height < 200)
                {
                    TimedTrace.WriteTimedWithStack(
                        "Слишком маленькое окно динамизации цвета", _currentControl.Size);
                    _currentControl.Size = new Size(202, 220);
                }
            }
            // Two extra pixels leave room around the control; for example a 202x220 control gives
            // a 204x222 holder.
            Size = new Size(2 + _currentControl.Width, 2 + _currentControl.Height);
            _currentControl.Location = Point.Empty;
        }

        private void CalcLocation()
        {
            UpdateSize();

            var screen = Screen.FromRectangle(_cellRectangle);
            var area = screen.WorkingArea;
            // Left aligns the holder's right edge with the cell's, never past the working area's
            // right edge; with alignLeft it stops at the area's left edge, otherwise at the cell's
            // left edge.
            int left = Math.Min(area.Right - Width, _alignLeft
                                                        ? Math.Max(area.X, _cellRectangle.Right - Width)
                                                        : Math.Max(_cellRectangle.Left, _cellRectangle.Right - Width));
            // If the holder would reach the bottom of the working area it is raised to end there;
            // otherwise it sits one pixel below the cell.
            int top = _cellRectangle.Bottom + Height >= area.Bottom
                          ? area.Bottom - Height
                          : (_cellRectangle.Bottom + 1);

            Location = new Point(left, top);
        }
    }
}
