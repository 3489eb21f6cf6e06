using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Отображает информацию о текущем пользователе
    /// </summary>
    public partial class UserInfoControl : DataControl
	{
        #region Init
		/// <summary>
		/// Конструктор
		/// </summary>
        public UserInfoControl()
            : base()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Выполняется при инициализации представления
        /// </summary>
        protected override void InitializeInternal()
        {
            // The view model is the XAML resource named _viewModel, so it exists after
            // InitializeComponent; it gets the host object only here, not in the constructor.
            _viewModel.Initialize(HostObject);
        }
		/// <summary>
		/// Выполняется при окончании работы представления
		/// </summary>
        protected override void DisposeInternal()
        {
            _viewModel.Dispose();

        }  
        #endregion      
    }
}
