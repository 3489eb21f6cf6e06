/*
 * A WPF user control for choosing a variable's name, type, access, modifier, initial value and
 * edge, each exposed as a dependency property for its template to bind. Changing SelectedType runs
 * OnPropertyChanged, which reparses the initial value for the new type. It then pushes the type
 * and value into an ArrayPresenter that the Array getter builds or drops on demand, and refreshes
 * edge enablement and the standard-value list. The presenter reports its own edits back through
 * _array_PropertyChanged, so type and initial value stay in step both ways. Close sets the Closed
 * flag; after that, coercion freezes SelectedType and its change handler does nothing.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.ValueType;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TranslatorST.DataTypes;

namespace AlvaVio.Framework.SelbeLia.Dialogs
{
	// Пользовательский контрол SelectValueTypeDialog
	public class SelectValueTypeDialog : UserControl, INotifyPropertyChanged
	{
		public SelectValueTypeMode Mode { get; set; }

		static SelectValueTypeDialog()
		{
			// Данная заетка используется, что бы указывать WPF, что элемент берет свои параметры
			// из Generic.xaml (этот файл должен быть добавлен в проект)
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectValueTypeDialog), new FrameworkPropertyMetadata(typeof(SelectValueTypeDialog)));
		}

		/// <summary>
		/// Holds the SelectedType in effect just before IsSelectedArray was switched on, so
		/// switching it off can restore that scalar type.
		/// </summary>
		private string oldtype = "";
		public SelectValueTypeDialog()
		{
			// Bindings are registered per instance so the Save, Close and Refresh commands raised
			// inside the template reach this control's handlers.
			InitializeCommands();
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// On Enter, focus moves to the window first so the focused editor loses focus and
				// can commit its text before the save runs.
				var window = Window.GetWindow(this);

				window.Focus();
				Keyboard.Focus(window);

				// The save is queued at ContextIdle priority so it runs after the focus change and
				// any updates it triggers have been processed.
				Dispatcher.BeginInvoke(new Action(SaveCommand), System.Windows.Threading.DispatcherPriority.ContextIdle);
			}
			else if (e.Key == Key.Escape)
			{
				// Escape is marked handled and closes without setting Result, so Result stays
				// false.
				e.Handled = true;
				Close();
			}
		}

		public static DependencyProperty VarProperty =
			DependencyProperty.Register("Var", typeof(ItemInstance), typeof(SelectValueTypeDialog));


		public static DependencyProperty SelectedNameProperty =
			DependencyProperty.Register("SelectedName", typeof(string), typeof(SelectValueTypeDialog));


		/// <summary>
		/// Defaults to "BOOL"; every change passes through OnCoerceSelectedType and then
		/// OnPropertyChanged.
		/// </summary>
		public static DependencyProperty SelectedTypeProperty =
			DependencyProperty.Register("SelectedType", typeof(string), typeof(SelectValueTypeDialog), new PropertyMetadata("BOOL", OnPropertyChanged, OnCoerceSelectedType));

		/// <summary>
		/// Once the dialog is closed, coercion returns the current value, so any later assignment
		/// leaves SelectedType unchanged.
		/// </summary>
		private static object OnCoerceSelectedType(DependencyObject sender, object value)
		{
			SelectValueTypeDialog c = sender as SelectValueTypeDialog;

			if (c.Closed)
			{
				return c.SelectedType;
			}

			return value;
		}

		public static DependencyProperty IsSelectedArrayProperty =
			 DependencyProperty.Register("IsSelectedArray", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(OnIsSelectedArrayPropertyChanged));


		public bool IsSelectedArray
		{
			get { return (bool)GetValue(IsSelectedArrayProperty); }
			set { SetValue(IsSelectedArrayProperty, value); }
		}

		ArrayPresenter _array;
		/// <summary>
		/// Reconciles the presenter with SelectedType on every read: it creates one when the type
		/// is an array and none exists, and drops it when the type is not an array. With no Var it
		/// returns whatever is cached, because a new presenter needs Var's ValueTypeService. A
		/// presenter created again after being dropped is seeded from the current SelectedType and
		/// SelectedInitialValue.
		/// </summary>
		public ArrayPresenter Array
		{
			get
			{
				if (Var == null)
				{
					return _array;
				}

				var isArr = ArrayPresenter.IsArrayType(SelectedType);

				if (_array == null && isArr)
				{
					_array = new ArrayPresenter(Var.GetService<ValueTypeService>())
					{
						ValueTypeString = SelectedType,
						InitialValue = SelectedInitialValue
					};

					// Subscribing lets edits made in the presenter flow back into SelectedType and
					// SelectedInitialValue; the handler is removed below so a dropped presenter
					// can no longer write to the dialog.
					_array.PropertyChanged += _array_PropertyChanged;
				}
				else if (!isArr && _array != null)
				{
					_array.PropertyChanged -= _array_PropertyChanged;
					_array = null;
				}

				return _array;
			}
		}

		/// <summary>
		/// Copies the presenter's type and initial value back into the dialog. Setting SelectedType
		/// here re-enters OnPropertyChanged, which writes the same type back into the presenter. A
		/// null initial value becomes "" rather than null.
		/// </summary>
		private void _array_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ValueTypeString")
			{
				SelectedType = Array.ValueTypeString;
			}
			if (e.PropertyName == "InitialValue")
			{
				if (Array.InitialValue == null)
				{
					SelectedInitialValue = "";
				}
				else
				{
					SelectedInitialValue = Array.InitialValue.ToString();
				}

			}
		}

		/// <summary>
		/// Switching on saves the current type, then uses Var's own type string if it contains
		/// "ARRAY", or else falls back to a five-element REAL array. Switching off restores the
		/// saved type. Example: with SelectedType "INT" and Var typed "INT", checking sets "ARRAY
		/// [1..5] OF REAL" and unchecking restores "INT".
		/// </summary>
		private static void OnIsSelectedArrayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SelectValueTypeDialog c = d as SelectValueTypeDialog;

			if (c.IsSelectedArray)
			{
				c.oldtype = c.SelectedType;

				var vts = c.Var?.GetService<ValueTypeService>();
				bool varTypeIsArray = false;
				if (vts != null)
				{
					string vt = vts.ValueTypeString;
					if (vt.Contains("ARRAY"))
					{
						c.SelectedType = vt;
						varTypeIsArray = true;
					}
				}

				if (!varTypeIsArray)
				{
					var st = "REAL";
					c.SelectedType = string.Format(@"ARRAY [1..5] OF {0}", st);

				}
			}
			else
			{
				c.SelectedType = c.oldtype;
			}

			// Tells bindings to re-read Array, whose getter creates or drops the presenter to
			// match the new type.
			c.NotifyPropertyChanged("Array");
		}

		public static DependencyProperty IsExemplarProperty =
			DependencyProperty.Register("IsExemplar", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));


		public static DependencyProperty SelectedAccessProperty =
			DependencyProperty.Register("SelectedAccess", typeof(string), typeof(SelectValueTypeDialog));

		public static DependencyProperty SelectedModifierProperty =
			DependencyProperty.Register("SelectedModifier", typeof(string), typeof(SelectValueTypeDialog));

		/// <summary>
		/// Pushes each new initial value into the presenter. Reading Array here may itself create
		/// or drop the presenter.
		/// </summary>
		private static void OnInitialValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var q = d as SelectValueTypeDialog;
			if (q.Array != null)
			{
				q.Array.InitialValue = q.SelectedInitialValue;
			}
			q.NotifyPropertyChanged("Array");

		}

		public static DependencyProperty SelectedInitialValueProperty =
			DependencyProperty.Register("SelectedInitialValue", typeof(string), typeof(SelectValueTypeDialog), new PropertyMetadata(OnInitialValuePropertyChanged));

		/// <summary>
		/// Handles a type change. It maps the type to a .NET type; an unmappable type clears the
		/// initial value. Otherwise the current value is reparsed for the new type and stored back
		/// as its normalized string. Any exception falls back to the type's empty-value string, or
		/// to null if that also throws. Each write to SelectedInitialValue also runs
		/// OnInitialValuePropertyChanged.
		/// </summary>
		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SelectValueTypeDialog c = d as SelectValueTypeDialog;

			if (c.Closed)
			{
				return;
			}

			try
			{
				Type tp = ValueTypeService.GetNetValueType(c.SelectedType);

				if (tp == null)
				{
					c.SelectedInitialValue = null;
				}
				else
				{
					Type tpOld = ValueTypeService.GetNetValueType((string)e.OldValue);

					// Switching into a string type from a non-string one clears the value, so text
					// left from the old type (for example "5" from INT) is not carried into the
					// string field.
					if (tp == typeof(string) && tpOld != typeof(string))
					{
						c.SelectedInitialValue = null;
					}

					var tt = ElementaryType.GetITypeByName(c.SelectedType); ;

					DataType type = tt;
					object val;
					// Types for which NeedParseType is true go through ExpressionValueParser; all
					// others use a plain conversion to the .NET type.
					if(ExpressionValueParser.NeedParseType(type))
					{
						ExpressionValueParser parser = new ExpressionValueParser(c.SelectedInitialValue);
						val = parser.Parse(tp);
					}
					else
					{
						val = AlvaVio.Library.ConversionUtils.Convert(c.SelectedInitialValue, tp);
					}

					if (val == null)
					{
						c.SelectedInitialValue = null;
					}
					else
					{

						c.SelectedInitialValue = val.ToString();
					}
				}

				// Syncs the presenter with the new type and normalized value. Reading Array here
				// also creates or drops it to match the type.
				if (c.Array != null)
				{
					c.Array.ValueTypeString = c.SelectedType;
					c.Array.InitialValue = c.SelectedInitialValue;
				}
				c.NotifyPropertyChanged("Array");
			}
			catch
			{
				try
				{
					c.SelectedInitialValue = new ValueTypeDef(c.SelectedType).EmptyValueString;
				}
				catch
				{
					c.SelectedInitialValue = null;
				}
			}

			// The edge choice is enabled only for BOOL; ToUpper makes the match case-insensitive,
			// so "bool" qualifies too. This runs on both the success and the fallback paths.
			c.IsSelectEdgeEnabled = c.SelectedType.ToUpper() == "BOOL";
			c.NotifyPropertyChanged("IsSelectEdgeEnabled");
			c.NotifyPropertyChanged("StandartValues");
		}

		public string SelectedAccess
		{
			get { return (string)GetValue(SelectedAccessProperty); }
			set { SetValue(SelectedAccessProperty, value); }
		}

		public string SelectedModifier
		{
			get { return (string)GetValue(SelectedModifierProperty); }
			set { SetValue(SelectedModifierProperty, value); }
		}

		/// <summary>
		/// Builds a fresh list of initial-value choices on each read. Built-in types that map to
		/// Boolean yield "False" and "True", and enum types found by FindDataType yield their
		/// children's display names. Every other case returns null, including when Var or its
		/// service is missing. Type changes notify this name so bindings re-read it.
		/// </summary>
		public ObservableCollection<string> StandartValues
		{
			get
			{
				ValueTypeService vts = Var?.GetService<ValueTypeService>();

				if (vts == null)
				{
					return null;
				}

				ItemInstance st = vts.FindDataType(SelectedType);

				if(st == null)
				{
					Type type = ValueTypeService.GetNetValueType(SelectedType);

					if (type == typeof(Boolean))
					{
						return new ObservableCollection<string>(
							new string[]
							{
								"False",
								"True"
							}
						);
					}
				}
				else if (st.ItemType == SchemeTypes.Enum)
				{
					return new ObservableCollection<string>(st.UngroupedChilds.Select(c => c.DisplayName));
				}

				return null;
			}
		}

		public string SelectedInitialValue
		{
			get { return (string)GetValue(SelectedInitialValueProperty); }
			set { SetValue(SelectedInitialValueProperty, value); }
		}

		public static DependencyProperty SelectedEdgeProperty =
			DependencyProperty.Register("SelectedEdge", typeof(string), typeof(SelectValueTypeDialog));

		public string SelectedEdge
		{
			get { return (string)GetValue(SelectedEdgeProperty); }
			set { SetValue(SelectedEdgeProperty, value); }
		}

		public static DependencyProperty IsSelectAccessEnabledProperty =
			DependencyProperty.Register("IsSelectAccessEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectLocalAccessEnabledProperty =
			DependencyProperty.Register("IsSelectLocalAccessEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectNameEnabledProperty =
			DependencyProperty.Register("IsSelectNameEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectSimpleTypeEnabledProperty =
			DependencyProperty.Register("IsSelectSimpleTypeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectLocalTypeEnabledProperty =
			DependencyProperty.Register("IsSelectLocalTypeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectLibTypeEnabledProperty =
			DependencyProperty.Register("IsSelectLibTypeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectArrayTypeEnabledProperty =
			DependencyProperty.Register("IsSelectArrayTypeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectVarTypeEnabledProperty =
			DependencyProperty.Register("IsSelectVarTypeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectFBEnabledProperty =
			DependencyProperty.Register("IsSelectFBEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectModifierEnabledProperty =
			DependencyProperty.Register("IsSelectModifierEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectInitialValueEnabledProperty =
			DependencyProperty.Register("IsSelectInitialValueEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectInverseEnabledProperty =
			DependencyProperty.Register("IsSelectInverseEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public static DependencyProperty IsSelectEdgeEnabledProperty =
			DependencyProperty.Register("IsSelectEdgeEnabled", typeof(bool), typeof(SelectValueTypeDialog), new PropertyMetadata(true));

		public ItemInstance Var
		{
			get { return (ItemInstance)GetValue(VarProperty); }
			set { SetValue(VarProperty, value); }
		}

		public string SelectedName
		{
			get { return (string)GetValue(SelectedNameProperty); }
			set { SetValue(SelectedNameProperty, value); }
		}

		public string SelectedType
		{
			get { return (string)GetValue(SelectedTypeProperty); }
			set { SetValue(SelectedTypeProperty, value); }
		}

		public bool IsSelectAccessEnabled
		{
			get { return (bool)GetValue(IsSelectAccessEnabledProperty); }
			set { SetValue(IsSelectAccessEnabledProperty, value); }
		}

		public bool IsSelectLocalAccessEnabled
		{
			get { return (bool)GetValue(IsSelectLocalAccessEnabledProperty); }
			set { SetValue(IsSelectLocalAccessEnabledProperty, value); }
		}

		public bool IsSelectNameEnabled
		{
			get { return (bool)GetValue(IsSelectNameEnabledProperty); }
			set { SetValue(IsSelectNameEnabledProperty, value); }
		}

		public bool IsSelectSimpleTypeEnabled
		{
			get { return (bool)GetValue(IsSelectSimpleTypeEnabledProperty); }
			set { SetValue(IsSelectSimpleTypeEnabledProperty, value); }
		}

		public bool IsSelectLocalTypeEnabled
		{
			get { return (bool)GetValue(IsSelectLocalTypeEnabledProperty); }
			set { SetValue(IsSelectLocalTypeEnabledProperty, value); }
		}

		public bool IsSelectLibTypeEnabled
		{
			get { return (bool)GetValue(IsSelectLibTypeEnabledProperty); }
			set { SetValue(IsSelectLibTypeEnabledProperty, value); }
		}

		public bool IsSelectArrayTypeEnabled
		{
			get { return (bool)GetValue(IsSelectArrayTypeEnabledProperty); }
			set { SetValue(IsSelectArrayTypeEnabledProperty, value); }
		}

		public bool IsSelectVarTypeEnabled
		{
			get { return (bool)GetValue(IsSelectVarTypeEnabledProperty); }
			set { SetValue(IsSelectVarTypeEnabledProperty, value); }
		}

		public bool IsExemplar
		{
			get { return (bool)GetValue(IsExemplarProperty); }
			set { SetValue(IsExemplarProperty, value); }
		}

		public bool IsSelectFBEnabled
		{
			get { return (bool)GetValue(IsSelectFBEnabledProperty); }
			set { SetValue(IsSelectFBEnabledProperty, value); }
		}

		public bool IsSelectModifierEnabled
		{
			get { return (bool)GetValue(IsSelectModifierEnabledProperty); }
			set { SetValue(IsSelectModifierEnabledProperty, value); }
		}

		public bool IsSelectInitialValueEnabled
		{
			get { return (bool)GetValue(IsSelectInitialValueEnabledProperty); }
			set { SetValue(IsSelectInitialValueEnabledProperty, value); }
		}

		public bool IsSelectInverseEnabled
		{
			get { return (bool)GetValue(IsSelectInverseEnabledProperty); }
			set { SetValue(IsSelectInverseEnabledProperty, value); }
		}

		public bool IsSelectEdgeEnabled
		{
			get { return (bool)GetValue(IsSelectEdgeEnabledProperty); }
			set { SetValue(IsSelectEdgeEnabledProperty, value); }
		}

		/// <summary>
		/// Set to true only by SaveCommand; Escape and the Close command leave it false.
		/// </summary>
		public bool Result = false;
		/// <summary>
		/// Set by Close; afterwards coercion freezes SelectedType and OnPropertyChanged returns
		/// early, so changes made as the window is torn down do not alter the chosen values.
		/// </summary>
		private bool Closed = false;

		#region Command

		/// <summary>
		/// The sender is the control that owns the binding. The null check skips any other sender.
		/// </summary>
		private static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectValueTypeDialog dialog = sender as SelectValueTypeDialog;
			if (dialog != null)
				dialog.SaveCommand();
		}

		private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SaveCommand()
		{
			Result = true;
			Close();
		}

		private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectValueTypeDialog dialog = (SelectValueTypeDialog)sender;
			dialog.Close();
		}


		/// <summary>
		/// The flag is set before the window closes, so property changes raised while it closes are
		/// ignored. The host window closes only when it is a SelectValueTypeWindow; otherwise only
		/// the flag changes.
		/// </summary>
		public void Close()
		{
			Closed = true;
			Window w = Window.GetWindow(this);
			if (w is Windows.SelectValueTypeWindow)
			{
				w.Close();
			}
		}


		private static void ResetValue_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SelectValueTypeDialog dialog = sender as SelectValueTypeDialog;
			if (dialog != null)
				dialog.ResetValue();
		}

		private void ResetValue_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanResetValue(e);
		}

		/// <summary>
		/// Reset is offered only when the initial value differs from the type's default. Example: a
		/// default of 0 with value "5" enables it, while value "0" disables it. With no default,
		/// only an exact "" disables it; a null value still enables it.
		/// </summary>
		private bool CanResetValue(CanExecuteRoutedEventArgs e)
		{

			var val = ValueTypeService.GetDefaultValue(SelectedType);

			if (val == null)
			{
				if (SelectedInitialValue == "")
				{
					return false;
				}
				return true;
			}
			else if (SelectedInitialValue != val.ToString())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the initial value with the type's default string, or null when there is none.
		/// It acts only when Var exists and provides a ValueTypeService, even though the default
		/// itself comes from a static method.
		/// </summary>
		private void ResetValue()
		{
			var instance = Var;
			if (instance != null)
			{
				var service = instance.GetService<ValueTypeService>();
				if (service != null)
				{
					var val = ValueTypeService.GetDefaultValue(SelectedType);

					if (val == null)
					{
						SelectedInitialValue = null;
					}
					else
					{
						SelectedInitialValue = val.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Maps Save to SaveCommand, Close to Close, and Refresh to resetting the initial value to
		/// the type's default.
		/// </summary>
		public void InitializeCommands()
		{
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, SaveCommand_CanExecute));

			CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));

			CommandBindings.Add(new CommandBinding(NavigationCommands.Refresh, ResetValue_Executed, ResetValue_CanExecute));
		}

		#endregion Command

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises change notices for computed members such as Array and StandartValues, which are
		/// not dependency properties and would not otherwise refresh their bindings.
		/// </summary>
		protected void NotifyPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
		#endregion INotifyPropertyChanged
	}
}
