/*
 * Keeps a project's current selection, its hovered items and the visual instances chosen for the
 * selection, and keeps each item's IsSelected and IsHovered flags in step with those collections.
 * Public entry points raise a "changing" event, change the collections through the private Add,
 * Remove, Clear, AddHover, RemoveHover and ClearHov helpers, and, where a helper reports a real
 * change, refresh the name and description, raise "changed" and schedule a delayed
 * SelectedProperties notification. The _internal* and _settingVisuals flags mark a change in
 * progress so that nested calls back into the service return early or leave the visual selection
 * alone. Selection history is held as arrays of item ids that are resolved back through the
 * project when navigating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project
{
	/// <summary>
	/// Сервис выделения
	/// </summary>
	[Browsable(false)]
	public class SelectionService : ProjectService, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Selected items. Each member has v_ItemPropertyChanged subscribed: Add attaches it, and
		/// Remove and Clear detach it.
		/// </summary>
		private readonly SelectionCollection currentSelection = new SelectionCollection();
		/// <summary>
		/// Hovered items. These are kept apart from the selection and have their own pair of
		/// events.
		/// </summary>
		private readonly SelectionCollection currentHover = new SelectionCollection();
		/// <summary>
		/// Visual instances for the selection. UpdateFocus uses the first entry as the focus
		/// target, and Clear empties this collection with the selection unless SetCurrentVisuals is
		/// running.
		/// </summary>
		private readonly VisualSelectionCollection currentVisualSelection = new VisualSelectionCollection();
		private ItemInstance _lastHovered;
		/// <summary>
		/// History of selections, one array of item ids per step. _curSelIdx points at the current
		/// entry, and Goto cuts off any forward entries before it appends a new one.
		/// </summary>
		private readonly List<long[]> _selectionStack = new List<long[]>();
		private string _selectionName;
		private string _selectionDescription;
		/// <summary>
		/// Set while Add or AddHover runs, so a nested Add returns false and a nested AddHover does
		/// nothing.
		/// </summary>
		private bool _internalAdd;
		/// <summary>
		/// Set while Remove or RemoveHover runs, so nested removals are ignored.
		/// </summary>
		private bool _internalRemove;
		/// <summary>
		/// True during SetCurrentVisuals. Remove and Clear then leave currentVisualSelection
		/// untouched, because that method is rebuilding it itself.
		/// </summary>
		private bool _settingVisuals;
		/// <summary>
		/// Set while the hover collection is being changed. AddToHover and RemoveFromHover return
		/// at once while it is true.
		/// </summary>
		private bool _internalChange;
		/// <summary>
		/// Starts at 0 with an empty stack. CanSelectPrev is then false, and CanSelectNext is false
		/// because 0 &lt; -1 fails.
		/// </summary>
		private int _curSelIdx;

		/// <summary>
		/// Событие, возникающее при изменении состава выделения
		/// </summary>
		private FastSmartWeakEvent<SelectionHandler> _selectionChanged;

		/// <summary>
		/// Событие, возникающее перед изменением состава выделения
		/// </summary>
		private FastSmartWeakEvent<SelectionHandler> _selectionChanging;

		/// <summary>
		/// Событие, возникающее при изменении состава выделения в каскадном состоянии
		/// </summary>
		private FastSmartWeakEvent<SelectionHandler> _hoverChanged;

		/// <summary>
		/// Событие, возникающее перед изменением состава выделения
		/// </summary>
		private FastSmartWeakEvent<SelectionHandler> _hoverChanging;

		/// <summary>
		/// Объект с информацией о текущих выделенных объектах
		/// </summary>
		public SelectionCollection CurrentSelection
		{
			get => currentSelection;
		}

		/// <summary>
		/// Объект с информацией о текущих выделенных объектах
		/// </summary>
		public SelectionCollection CurrentHover
		{
			get => currentHover;
		}

		/// <summary>
		/// Объект с информацией о текущих выделенных объектах (VisualInstance)
		/// </summary>
		public VisualSelectionCollection CurrentVisualSelection
		{
			get => currentVisualSelection;
		}

		/// <summary>
		/// Объект с сфокусированный элемент
		/// </summary>
		public VisualInstance FocusedElement { get; set; }

		/// <summary>
		/// Объект, находящийся "под мышью"
		/// </summary>
        public ItemInstance LastHovered
		{
			get => _lastHovered;
			set
			{
				// Compared by reference, so only a switch to a different instance raises the
				// notification.
				if (!ReferenceEquals(_lastHovered, value))
				{
					_lastHovered = value;
					// Unlike the name and description notifications, this one is raised at once
					// (see LazyNotifyLastHovered).
					LazyNotifyLastHovered();
				}
			}
		}

		/// <summary>
		/// Название выделенного объекта
		/// </summary>
		public string SelectionName
		{
			get => _selectionName;
			set
			{
				// Strings compare by value, so assigning equal text schedules no notification.
				if (_selectionName != value)
				{
					_selectionName = value;
					LazyNotifySelectionName();
				}
			}
		}

		/// <summary>
		/// Описание выделенного объекта
		/// </summary>
		public string SelectionDescription
		{
			get => _selectionDescription;
			set
			{
				if (_selectionDescription != value)
				{
					_selectionDescription = value;
					LazyNotifySelectionDescription();
				}
			}
		}

		/// <summary>
		/// Picks the word form by count: exactly 1 gives the first resource, 2 to 4 the second, and
		/// every other value falls to the third. That includes 0 and values such as 21 or 22, since
		/// only exact cases are matched. For example, 3 gives the second form.
		/// </summary>
		public static string GetElementText(int count)
		{
			switch (count)
			{
				case 1:
					return Resources.SelectionService_GetElementText_элемент;
				case 2:
				case 3:
				case 4:
					return Resources.SelectionService_GetElementText_элемента;
				default:
					return Resources.SelectionService_GetElementText_элементов;
			}
		}

		/// <summary>
		/// Запуск сервиса
		/// </summary>
		protected override void OnInstanceAttached()
		{
			// Registers UpdateFocus as the restore-focus callback with the system-level UI
			// service. If no service is registered, nothing is registered.
			IUIService uiService = SystemServices.Instance.GetService<IUIService>();
			if (uiService != null)
			{
				uiService.SetRestoreFocus(UpdateFocus);
			}
		}

		/// <summary>
		/// Обновление имени выделения в окне "Проекты"
		/// </summary>
		private void UpdateSelectionName()
		{
			// Single item: DisplayName and FullName are shown, and an exception while reading them
			// is swallowed, leaving the previous texts. A disposed item gives empty texts.
			if (CurrentSelection.Count == 1)
			{
				var item = CurrentSelection.First();
				if (!item.Disposed)
				{
					try
					{
						SelectionName = item.DisplayName;
						SelectionDescription = item.FullName;
					}
					catch
					{
					}
				}
				else
				{
					SelectionName = "";
					SelectionDescription = "";
				}
			}
			else if (CurrentSelection.Count == 0)
			{
				SelectionName = Resources.SelectionService_UpdateSelectionName_Нет_выделения;
				SelectionDescription = Resources.SelectionService_UpdateSelectionName_Ни_один_элемент_не_выделен;
			}
			else
			{
				// Several items: the name is "count word-form", for example 3 items gives "3 "
				// followed by the 2–4 form. The description lists each non-disposed item's
				// FullName, each ending with CRLF.
				SelectionName = string.Format("{0} {1}", CurrentSelection.Count, GetElementText(CurrentSelection.Count));
				string description = "";
				foreach (ItemInstance item in currentSelection)
				{
					if (!item.Disposed)
					{
						try
						{
							description += item.FullName + "\r\n";
						}
						catch
						{
						}
					}
				}
				SelectionDescription = description;
			}
			// Every name refresh also re-applies keyboard focus to the first visual.
			UpdateFocus();
		}

		/// <summary>
		/// Обновление фокуса в окне
		/// </summary>
		public void UpdateFocus()
		{
			try
			{
				var visinst = CurrentVisualSelection.FirstOrDefault();

				// The first visual is dropped from the visual selection when it is missing or
				// disposed, when it has no live item, or when its item is not the first selected
				// item.
				if (visinst == null ||
					visinst.Disposed ||
					visinst.ItemInstance == null ||
					visinst.ItemInstance.Disposed ||
					!ReferenceEquals(visinst.ItemInstance, CurrentSelection.FirstOrDefault()))
				{
					CurrentVisualSelection.Remove(visinst);
				}

				// Focus is only set when the visual has created its element and that element is an
				// IInputElement. It sets direct focus, the focus scope's focused element and
				// keyboard focus.
				if (visinst != null && !visinst.Disposed && visinst.VisualCreator != null && visinst.VisualCreator.IsElementCreated)
				{
					if (visinst.VisualCreator.VisualElement is IInputElement element)
					{
						element.Focus();
						element.Focusable = true;
						FocusManager.SetFocusedElement((DependencyObject)element, element);
						Keyboard.Focus(element);
						bool b = element.Focus();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while focusing is written to the trace and not rethrown.
				TimedTrace.WriteException(false, ex);
			}
		}

		/// <summary>
		/// Свойства выделенных объектов
		/// </summary>
		public object SelectedProperties => GetSelectedProperties(ProjectInstance);

		/// <summary>
		/// Метод вызова события, сообщающего о том, что следует обновить свойства
		/// выбранного элемента
		/// </summary>
		public void NotifySelectedProperties(ItemInstance inst = null)
		{
			// Called with an item that is not selected, this does nothing. Called with null, it
			// always schedules the refresh.
			if (inst != null && !CurrentSelection.Contains(inst))
				return;
			LazyNotifySelectedProperties();
		}

		/// <summary>
		/// Метод вызова события, сообщающего о том, что следует обновить список
		/// выбранных элементов
		/// </summary>
		public void NotifySelectedObjects()
		{
			LazyNotifyCurrentSelection();
		}

		/// <summary>
		/// Получить свойства для выделенных объектов
		/// </summary>
		public object[] GetSelectedProperties(ProjectInstance project)
		{
			// Collects the PropertiesPresenterObject of each selected item that offers a
			// PropertiesPresenterService. Items without one are skipped, so the array can be
			// shorter than the selection, and it is empty when nothing is selected.
			List<object> objects = new List<object>();
			foreach (ItemInstance item in currentSelection)
			{
				var pp = item.GetService<PropertiesPresenterService>();
				if (pp != null)
				{
					objects.Add(pp.PropertiesPresenterObject);
				}
			}
			return objects.ToArray();
		}

		private bool SelectItem(ItemInstance item)
		{
			bool b = false;
			// Clear runs first, so the result reports a change if the old selection was not empty.
			b = Clear();
			// Add is on the left of || so it always runs. With b first, a successful Clear would
			// short-circuit and skip the add.
			b = Add(item) || b;
			return b;
		}

		/// <summary>
		/// Выделить новые объекты, объединить список выделенных объектов со спискзком в агрументе
		/// </summary>
		/// <param name="items"></param>
		private bool SetSelection(IEnumerable<ItemInstance> items)
		{
			// Replaces the whole selection. It returns true if anything was cleared or any item
			// was newly added.
			var b = Clear();
			foreach (var item in items)
			{
				b = Add(item) || b;
			}
			return b;
		}

		/// <summary>
		/// Добавляет объект в список выделенных
		/// </summary>
		/// <param name="item"></param>
		private void AddHover(ItemInstance item)
		{
			// AddHover shares _internalAdd with Add. While either is running, the other becomes a
			// no-op.
			if (_internalAdd)
			{
				return;
			}
			_internalAdd = true;
			// Makes the public hover entry points return early while the hover collection changes.
			_internalChange = true;
			if (!currentHover.Contains(item))
			{
				currentHover.Add(item);
			}
			if (!item.IsHovered)
			{
				item.IsHovered = true;
			}
			_internalAdd = false;
			_internalChange = false;
		}

		/// <summary>
		/// Добавляет объект в список выделенных
		/// </summary>
		/// <param name="item"></param>
		private bool Add(ItemInstance item)
		{
			if (_internalAdd)
				return false;

			// Disposed items are never selected.
			if (item.Disposed)
				return false;

			bool b = false;
			_internalAdd = true;
			if (!currentSelection.Contains(item))
			{
				// Detaching before attaching keeps the handler subscribed at most once per item.
				item.ItemPropertyChanged -= v_ItemPropertyChanged;
				item.ItemPropertyChanged += v_ItemPropertyChanged;
				currentSelection.Add(item);
				b = true;
			}
			// IsSelected is forced true even when the item was already in the collection, but the
			// return value only reports a new membership.
			if (!item.IsSelected)
			{
				item.IsSelected = true;
			}
			_internalAdd = false;
			return b;
		}

		/// <summary>
		/// Метод вызова события, сообщающего о том, что состав объектов выделения изменился
		/// </summary>
        public void NotifyChanged(ItemInstance item)
		{
			// Raises SelectionChanged with the item as "added" without changing the selection and
			// without a preceding SelectionChanging.
			var ev = new SelectionChangeEvents(null, new[] { item });
			if (_selectionChanged != null)
				_selectionChanged.Raise(ProjectInstance, ev);
		}

		public void AddToSelection(ItemInstance item)
		{
			if (_internalAdd) return;

			// SelectionChanging is raised even when the item is already selected. SelectionChanged
			// follows only when Add reports a new member.
			var ev = new SelectionChangeEvents(null, new[] { item });
			if (_selectionChanging != null)
				_selectionChanging.Raise(ProjectInstance, ev);
			if (Add(item))
			{
				UpdateSelectionName();
				if (_selectionChanged != null)
					_selectionChanged.Raise(ProjectInstance, ev);
				LazyNotifySelectedProperties();
			}
		}

		public void AddToHover(ItemInstance item)
		{
			// Ignored while a hover change is in progress.
			if (_internalChange) return;

			var ev = new SelectionChangeEvents(null, new[] { item });
			if (_hoverChanging != null)
				_hoverChanging.Raise(ProjectInstance, ev);
			if (!currentHover.Contains(item))
			{
				AddHover(item);
			}
			// LastHovered follows the most recent item, and HoverChanged is raised even if the
			// item was already hovered.
			LastHovered = item;
			if (_hoverChanged != null)
				_hoverChanged.Raise(ProjectInstance, ev);
		}

		public void AddToHover(IEnumerable<ItemInstance> items)
		{
			// items is enumerated three times (ToArray, foreach, FirstOrDefault), so a lazy
			// sequence is re-evaluated each time. An empty sequence sets LastHovered to null.
			var ev = new SelectionChangeEvents(null, items.ToArray());
			if (_hoverChanging != null)
				_hoverChanging.Raise(ProjectInstance, ev);
			foreach (var item in items)
			{
				if (!currentHover.Contains(item))
				{
					AddHover(item);
				}
			}
			LastHovered = items.FirstOrDefault();
			if (_hoverChanged != null)
				_hoverChanged.Raise(ProjectInstance, ev);
		}

		public void SetHover(IEnumerable<ItemInstance> items)
		{
			var ev = new SelectionChangeEvents(null, items.ToArray());
			if (_hoverChanging != null)
				_hoverChanging.Raise(ProjectInstance, ev);
			// Unlike AddToHover, the previous hover set is emptied before the new items are added.
			ClearHov();
			foreach (var item in items)
			{
				if (!currentHover.Contains(item))
				{
					AddHover(item);
				}
			}
			LastHovered = items.FirstOrDefault();
			if (_hoverChanged != null)
				_hoverChanged.Raise(ProjectInstance, ev);
		}

		private void RemoveHover(ItemInstance item)
		{
			// Clears the item's hover flag after leaving the collection. _internalChange blocks
			// the public hover methods meanwhile.
			if (_internalRemove) return;
			_internalRemove = true;
			_internalChange = true;
			currentHover.Remove(item);
			if (item.IsHovered)
				item.IsHovered = false;
			_internalRemove = false;
			_internalChange = false;
		}

		public void RemoveFromHover(ItemInstance item)
		{
			if (_internalChange) return;

			SelectionChangeEvents ev = new SelectionChangeEvents(new ItemInstance[] { item }, null);
			if (_hoverChanging != null)
				_hoverChanging.Raise(ProjectInstance, ev);
			RemoveHover(item);
			// LastHovered is reset to null whichever item is removed.
			LastHovered = null;
			if (_hoverChanged != null)
				_hoverChanged.Raise(ProjectInstance, ev);
		}

		private bool Remove(ItemInstance item)
		{
			if (_internalRemove)
				return false;

			// Returns true only when the item was actually selected. The guard flag is reset on
			// both paths before returning.
			_internalRemove = true;
			if (currentSelection.Contains(item))
			{
				currentSelection.Remove(item);
				item.ItemPropertyChanged -= v_ItemPropertyChanged;
				if (item.IsSelected)
					item.IsSelected = false;
				_internalRemove = false;
				return true;
			}
			else
			{
				// For an item that was not selected, outside SetCurrentVisuals, the first visual
				// showing that item is dropped from the visual selection.
				if (!_settingVisuals)
				{
					var v = currentVisualSelection.FirstOrDefault(c => c.ItemInstance == item);
					if (v != null)
					{
						currentVisualSelection.Remove(v);
					}
				}
			}
			_internalRemove = false;
			return false;
		}

		public void RemoveFromSelection(ItemInstance item)
		{
			// SelectionChanging is raised before checking membership. Name, SelectionChanged and
			// properties are refreshed only when the item was really removed.
			var ev = new SelectionChangeEvents(new[] { item }, null);
			if (_selectionChanging != null)
				_selectionChanging.Raise(ProjectInstance, ev);
			if (Remove(item))
			{
				UpdateSelectionName();
				if (_selectionChanged != null)
					_selectionChanged.Raise(ProjectInstance, ev);
				LazyNotifySelectedProperties();
			}
		}

		private bool Clear()
		{
			// An empty selection returns false and leaves the visual selection as it is.
			if (currentSelection.Count == 0) return false;

			// The items are copied before clearing, so their flags and handlers can be reset after
			// the collection is empty.
			var items = currentSelection.ToArray();
			currentSelection.Clear();
			if (!_settingVisuals)
				currentVisualSelection.Clear();
			foreach (ItemInstance item in items)
			{
				item.IsSelected = false;
				item.ItemPropertyChanged -= v_ItemPropertyChanged;
			}
			return true;
		}

		private void v_ItemPropertyChanged(ItemInstance sender,
			NotifyItemPropertyChangedEventEventArgs e)
		{
			// Handler attached to selected items. If the sender's item is no longer selected, it
			// detaches itself. Otherwise only a DisplayName change, matched by reference to
			// CommonProperties.DisplayName, refreshes the name and description.
			if (!CurrentSelection.Contains(e.Item))
			{
				e.Item.ItemPropertyChanged -= v_ItemPropertyChanged;
			}
			else
			{
				if (ReferenceEquals(e.PropertyType, CommonProperties.DisplayName))
				{
					UpdateSelectionName();
				}
			}
		}

		/// <summary>
		/// Метод генерирующий событие SelectionChanged и очищающий список выделенных объектов
		/// </summary>
		public void ClearSelection()
		{
			// Snapshot taken before clearing, so both events report the removed items.
			// SelectionChanging fires even on an empty selection.
			var items = CurrentSelection.ToArray();
			if (_selectionChanging != null)
				_selectionChanging.Raise(ProjectInstance, new SelectionChangeEvents(items, null));
			if (Clear())
			{
				UpdateSelectionName();
				if (_selectionChanged != null)
					_selectionChanged.Raise(ProjectInstance, new SelectionChangeEvents(items, null));
				LazyNotifySelectedProperties();
			}
		}

		/// <summary>
		/// Метод, очищающий список объектов под мышью
		/// </summary>
		private void ClearHov()
		{
			// Clears hover without raising events. _internalChange keeps the public hover methods
			// from acting while the flags are reset.
			_internalChange = true;
			var items = currentHover.ToArray();
			currentHover.Clear();
			foreach (var item in items)
			{
				item.IsHovered = false;
			}
			_internalChange = false;
		}

		public void ClearHover()
		{
			// Both hover events are raised even when nothing is hovered.
			var items = currentHover.ToArray();
			var ev = new SelectionChangeEvents(items, null);
			if (_hoverChanging != null)
				_hoverChanging.Raise(ProjectInstance, ev);
			ClearHov();
			if (_hoverChanged != null)
				_hoverChanged.Raise(ProjectInstance, ev);
		}

		public bool CanSelectPrev()
		{
			return (_curSelIdx != 0);
		}

		public void SelectPrev()
		{
			if (CanSelectPrev())
			{
				_curSelIdx--;
				// Stored ids are turned back into items through ItemById with WaitRequest. Ids
				// that resolve to null are skipped by SetSelectedComponents.
				SetSelectedComponents(_selectionStack[_curSelIdx].Select(c => this.ProjectInstance.ItemById(c, RequestMode.WaitRequest)).ToArray(),
					SelectionTypes.Replace);
			}
		}

		public bool CanSelectNext()
		{
			return (_curSelIdx < (_selectionStack.Count - 1));
		}

		public void SelectNext()
		{
			if (CanSelectNext())
			{
				_curSelIdx++;
				SetSelectedComponents(_selectionStack[_curSelIdx].Select(c => this.ProjectInstance.ItemById(c, RequestMode.WaitRequest)).ToArray(),
					SelectionTypes.Replace);
			}
		}

		public void Goto(ItemInstance[] newSel)
		{
			// Cuts off entries after the current one. For example, stack [A,B,C] with index 1
			// removes C, appends D to give [A,B,D], and index becomes 2. On an empty stack at
			// index 0 this step is skipped and the first entry becomes index 0.
			if (_selectionStack.Count > _curSelIdx)
			{
				_selectionStack.RemoveRange(_curSelIdx + 1, _selectionStack.Count - 1 - _curSelIdx);
			}
			// Only ids are stored, so history does not hold the item instances themselves.
			_selectionStack.Add(newSel.Select(c => c.Id).ToArray());
			_curSelIdx = _selectionStack.Count - 1;
			SetSelectedComponents(newSel, SelectionTypes.Replace);
		}

		public void SetCurrentVisuals(IEnumerable<VisualInstance> visinsts, SelectionTypes selectionTypes = SelectionTypes.Replace, bool updateFocus = true)
		{
			// Keeps Remove and Clear from touching currentVisualSelection while this method builds
			// it.
			_settingVisuals = true;

			bool canSelect = true;
			// For Replace, Click and Auto, the visual selection is cleared unless it already holds
			// exactly the given visuals. For example, current {V1,V2} with new {V1} has a
			// different count, so it is cleared and then V1 is added.
			switch (selectionTypes)
			{
				case SelectionTypes.Replace:
				case SelectionTypes.Click:
				case SelectionTypes.Auto:
					{
						foreach (var v in visinsts)
						{
							if (!CurrentVisualSelection.Contains(v))
							{
								canSelect = false;
							}
						}
						if (CurrentVisualSelection.Count != visinsts.Count())
						{
							canSelect = false;
						}
						if (!canSelect)
						{
							CurrentVisualSelection.Clear();
						}
					}
					break;
			}

			var list = new List<ItemInstance>();
			foreach (var vis in visinsts)
			{
				if (vis != null)
				{
					try
					{
						// The item is collected even for Remove, because the same selection type
						// is applied to the items afterwards.
						list.Add(vis.ItemInstance);
						switch (selectionTypes)
						{
							case SelectionTypes.Toggle:
								{
									if (CurrentVisualSelection.Contains(vis))
									{
										CurrentVisualSelection.Remove(vis);
									}
									else
									{
										CurrentVisualSelection.Add(vis);
									}
								}
								break;
							case SelectionTypes.Remove:
								CurrentVisualSelection.Remove(vis);
								break;
							default:
								{
									if (!CurrentVisualSelection.Contains(vis))
									{
										CurrentVisualSelection.Add(vis);
									}
								}
								break;
						}
					}
					catch (Exception ex)
					{
						// A failure on one visual is traced and the loop goes on with the rest.
						TimedTrace.WriteException(false, ex);
					}
				}
			}
			// The item selection is changed with the same selection type as the visuals.
			SetSelectedComponents(list, selectionTypes);

			if (updateFocus)
				UpdateFocus();

			// Reset at the end, so the visual-selection guard covers SetSelectedComponents and
			// UpdateFocus as well.
			_settingVisuals = false;
		}

		public bool GetComponentSelected(object component)
		{
			// Non-ItemInstance components are never reported as selected.
			if (!(component is ItemInstance))
				return false;

			return currentSelection.Contains((ItemInstance)component);
		}

		/// <summary>
		/// Событие, возникающее при изменении состава выделения
		/// </summary>
		public event SelectionHandler SelectionChanged
		{
			// Each custom accessor creates its weak event on first add, and a remove before any
			// add is ignored. The same pattern repeats for the other three events.
			add
			{
				if (_selectionChanged == null)
					_selectionChanged = new FastSmartWeakEvent<SelectionHandler>();
				_selectionChanged.Add(value);
			}
			remove
			{
				if (_selectionChanged != null)
					_selectionChanged.Remove(value);
			}
		}

		/// <summary>
		/// Событие, возникающее перед изменением состава выделения
		/// </summary>
		public event SelectionHandler SelectionChanging
		{
			add
			{
				if (_selectionChanging == null)
					_selectionChanging = new FastSmartWeakEvent<SelectionHandler>();
				_selectionChanging.Add(value);
			}
			remove
			{
				if (_selectionChanging != null)
					_selectionChanging.Remove(value);
			}
		}

		/// <summary>
		/// Событие, возникающее при изменении состава выделения
		/// </summary>
		public event SelectionHandler HoverChanged
		{
			add
			{
				if (_hoverChanged == null)
					_hoverChanged = new FastSmartWeakEvent<SelectionHandler>();
				_hoverChanged.Add(value);
			}
			remove
			{
				if (_hoverChanged != null)
					_hoverChanged.Remove(value);
			}
		}

		/// <summary>
		/// Событие, возникающее перед изменением состава выделения
		/// </summary>
		public event SelectionHandler HoverChanging
		{
			add
			{
				if (_hoverChanging == null)
					_hoverChanging = new FastSmartWeakEvent<SelectionHandler>();
				_hoverChanging.Add(value);
			}
			remove
			{
				if (_hoverChanging != null)
					_hoverChanging.Remove(value);
			}
		}

		/// <summary>
		/// Gets the number of objects selected.
		/// </summary>
		public int SelectionCount
		{
			get { return currentSelection.Count; }
		}

		public void SetSelectedComponents(ICollection<ItemInstance> components, SelectionTypes selectionType)
		{
			// Null is treated as an empty collection.
			if (components == null)
			{
				components = new List<ItemInstance>();
			}

			SelectionChangeEvents ev;
			SelectionCollection current = currentSelection;
			List<ItemInstance> add;
			switch (selectionType)
			{
				// Add: only non-null items not already selected are reported and added. Nothing
				// past SelectionChanging happens if none are new.
				case SelectionTypes.Add:
					add = new List<ItemInstance>();
					foreach (ItemInstance item in components)
					{
						if (item != null)
							if (!current.Contains(item))
								add.Add(item);
					}
					ev = new SelectionChangeEvents(null, add.ToArray());
					if (_selectionChanging != null)
						_selectionChanging.Raise(ProjectInstance, ev);
					bool b = false;
					foreach (var item in add)
					{
						// Add is evaluated before || so every item is processed even after the
						// first success.
						b = Add(item) || b;
					}
					if (b)
					{
						UpdateSelectionName();
						if (_selectionChanged != null)
							_selectionChanged.Raise(ProjectInstance, ev);
						LazyNotifySelectedProperties();
					}
					break;
				case SelectionTypes.Click:
					// Click: only the first non-null component is used, replacing the whole
					// selection. The break leaves the loop whether SelectItem reported a change or
					// not.
					foreach (ItemInstance item in components)
					{
						if (item != null)
						{
							ev = new SelectionChangeEvents(null, new[] { item });
							if (_selectionChanging != null)
								_selectionChanging.Raise(ProjectInstance, ev);
							if (!SelectItem(item))
								break;
							if (_selectionChanged != null)
								_selectionChanged.Raise(ProjectInstance, ev);
							UpdateSelectionName();
							LazyNotifySelectedProperties();
							break;
						}
					}
					break;

				// Remove: every non-null item is listed in the event, even ones that are not
				// selected. Follow-up work runs only if at least one was removed.
				case SelectionTypes.Remove:
					add = new List<ItemInstance>();
					foreach (ItemInstance item in components)
					{
						if (item != null)
							add.Add(item);
					}
					ev = new SelectionChangeEvents(add.ToArray(), null);
					if (_selectionChanging != null)
						_selectionChanging.Raise(ProjectInstance, ev);
					b = false;
					foreach (var item in add)
					{
						b = Remove(item) || b;
					}
					if (b)
					{
						UpdateSelectionName();
						if (_selectionChanged != null)
							_selectionChanged.Raise(ProjectInstance, ev);
						LazyNotifySelectedProperties();
					}
					break;
				case SelectionTypes.Replace:
					// Replace returns without events when every non-null component is already
					// selected and components.Count equals the selection count. Nulls count toward
					// components.Count, so {A,null} against a selection {A,B} is also treated as
					// unchanged.
					bool canSelect = true;
					foreach (ItemInstance item in components)
					{
						if (item != null)
							if (!current.Contains(item))
							{
								canSelect = false;
								break;
							}
					}
					if (canSelect)
					{
						if (components.Count == current.Count)
						{
							break;
						}
					}
					add = new List<ItemInstance>();
					foreach (ItemInstance item in components)
					{
						if (item != null)
							add.Add(item);
					}
					// The event carries the whole old selection as removed and the new list as
					// added, even for items present in both.
					ev = new SelectionChangeEvents(currentSelection.ToArray(), add.ToArray());
					if (_selectionChanging != null)
						_selectionChanging.Raise(ProjectInstance, ev);
					b = SetSelection(add);
					if (b)
					{
						if (_selectionChanged != null)
						_selectionChanged.Raise(ProjectInstance, ev);
						UpdateSelectionName();
						LazyNotifySelectedProperties();
					}
					break;
				case SelectionTypes.Toggle:
					// Toggle splits the components into selected ones to remove and others to add.
					// Removals run before additions.
					List<ItemInstance> rem = new List<ItemInstance>();
					List<ItemInstance> ad = new List<ItemInstance>();
					foreach (ItemInstance item in components)
					{
						if (item != null)
						{
							if (currentSelection.Contains(item))
							{
								rem.Add(item);
							}
							else
							{
								ad.Add(item);
							}
						}
					}
					ev = new SelectionChangeEvents(rem.ToArray(), ad.ToArray());
					if (_selectionChanging != null)
						_selectionChanging.Raise(ProjectInstance, ev);
					b = false;
					foreach (var item in rem)
					{
						b = Remove(item) || b;
					}
					foreach (var item in ad)
					{
						b = Add(item) || b;
					}
					if (b)
					{
						UpdateSelectionName();
						if (_selectionChanged != null)
							_selectionChanged.Raise(ProjectInstance, ev);
						LazyNotifySelectedProperties();
					}
					break;
				// Auto behaves like Click: the first non-null component alone replaces the
				// selection.
				case SelectionTypes.Auto:
					foreach (ItemInstance scanObject in components)
					{
						if (scanObject != null)
						{
							ev = new SelectionChangeEvents(null, new[] { scanObject });
							if (_selectionChanging != null)
								_selectionChanging.Raise(ProjectInstance, ev);
							if (!SelectItem(scanObject))
								break;
							if (_selectionChanged != null)
								_selectionChanged.Raise(ProjectInstance, ev);
							UpdateSelectionName();
							LazyNotifySelectedProperties();
							break;
						}
					}
					break;
			}
		}

		public void SetSelectedComponents(ICollection<ItemInstance> components)
		{
			// Defaults to a full replace.
			SetSelectedComponents(components, SelectionTypes.Replace);
		}

		/// <summary>
		/// Находит визуальный элемент, отображающий inst, начиная визуальный поиск с элемента visinst
		/// </summary>
		/// <param name="visinst"></param>
		/// <param name="inst"></param>
		/// <param name="checkParent">Определяет, нужно ли искать в элементах, содержащих inst</param>
		/// <returns></returns>
		public static VisualInstance FindVisualInstancesForItemInstance(VisualInstance visinst, ItemInstance inst, bool checkParent = true)
		{
			// Returns null when there is no start visual, or when the start visual already shows
			// inst.
			if (visinst == null)
				return null;

			if (ReferenceEquals(visinst.ItemInstance, inst))
				return null;

			// Without parent checking, or when inst is a direct child of the start visual's item,
			// inst is looked up in the start visual's container.
			if (!checkParent || ReferenceEquals(inst.Parent, visinst.ItemInstance))
				return visinst.VisualContainer[inst];

			var cont = inst;
			// Walks up from inst to the ancestor directly under the start visual's item, or to the
			// root if none is. For example, the chain C→B→P with the start on P stops at B.
			while (cont.Parent != null && !ReferenceEquals(cont.Parent, visinst.ItemInstance))
			{
				cont = cont.Parent;
			}
			var visCont = visinst.VisualContainer[cont];
			if (visCont == null)
				return null;

			// A container lookup that returns a visual for the same item would recurse forever, so
			// it yields null instead.
			if (ReferenceEquals(visCont.ItemInstance, visinst.ItemInstance))
				return null;

			// Continues from the ancestor's visual. In the example, B is C's parent, so the next
			// call looks C up directly.
			return FindVisualInstancesForItemInstance(visCont, inst, true);
		}

		/// <summary>
		/// Находит визуальные элементы, отображающие inst, начиная визуальный поиск с элемента visinst
		/// </summary>
		/// <param name="visinst"></param>
		/// <param name="inst"></param>
		/// <param name="checkParent">Определяет, нужно ли искать в элементах, содержащих inst</param>
		/// <returns></returns>
		public static List<VisualInstance> FindVisualInstancesForItemInstances(VisualInstance visinst, IEnumerable<ItemInstance> inst, bool checkParent = true)
		{
			// Returns null for a null start or a null sequence. Items with no visual are left out,
			// so the list can be shorter than the input.
			if (visinst == null)
				return null;
			if (inst == null)
				return null;
			List<VisualInstance> l = new List<VisualInstance>();
			foreach (var item in inst)
			{
				var vis = FindVisualInstancesForItemInstance(visinst, item, checkParent);
				if (vis != null)
				{
				    l.Add(vis);
				}
			}
			return l;
		}

        public void Dispose()
        {

            // Clears the collections directly rather than through Clear and ClearHov. No selection
            // or hover events are raised, and item flags and handlers are left as they are.
            currentSelection.Clear();
            currentVisualSelection.Clear();
            currentHover.Clear();

            _lastHovered = null;
            FocusedElement = null;

            // Raised immediately rather than through the delayed path.
            NotifyPropertyChanged(SelectedPropertiesMember);
        }


        /// <summary>
        /// Событие об изменении какого-либо свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		private void LazyNotifyCurrentSelection()
		{
			// Assumes the project supplies an IUIService: there is no null check, so a missing
			// service throws. The notification is deferred through LazyInvoke.
			IUIService uiService = ProjectInstance.GetService<IUIService>();
			uiService.LazyInvoke(NotifyCurrentSelection, 300, false);
		}

		/// <summary>
		/// Property name used by both the delayed SelectedProperties notification and Dispose.
		/// </summary>
		private const string SelectedPropertiesMember = "SelectedProperties";

		private void NotifyCurrentSelection()
		{
			NotifyPropertyChanged(nameof(CurrentSelection));
		}

		public void LazyNotifySelectedProperties()
		{
			IUIService uiService = ProjectInstance.GetService<IUIService>();
			uiService.LazyInvoke(NotifySelectedProperties, 300, false);
		}

		private void NotifySelectedProperties()
		{
			NotifyPropertyChanged(SelectedPropertiesMember);
		}

		/// <summary>
		/// Despite the name, this notifies synchronously.
		/// </summary>
		private void LazyNotifyLastHovered()
		{
			NotifyLastHovered();
		}

		private void NotifyLastHovered()
		{
			NotifyPropertyChanged(nameof(LastHovered));
		}

		private void LazyNotifySelectionName()
		{
			// Deferred through the project's IUIService like the other lazy notifications. A burst
			// of SelectionName changes is passed to LazyInvoke one call each.
			IUIService uiService = ProjectInstance.GetService<IUIService>();
			uiService.LazyInvoke(NotifySelectionName, 300, false);
		}

		private void NotifySelectionName()
		{
			NotifyPropertyChanged(nameof(SelectionName));
		}

		private void LazyNotifySelectionDescription()
		{
			IUIService uiService = ProjectInstance.GetService<IUIService>();
			uiService.LazyInvoke(NotifySelectionDescription, 300, false);
		}

		private void NotifySelectionDescription()
		{
			NotifyPropertyChanged(nameof(SelectionDescription));
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="s"></param>
		private void NotifyPropertyChanged(string s)
		{
			// All PropertyChanged raising goes through VisualService, which receives this
			// instance, the property name and the current handler.
			VisualService.NotifyPropertyChanged(this, s, PropertyChanged);
		}
	}
}
