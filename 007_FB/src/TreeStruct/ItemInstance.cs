/*
 * Base for items held in a configuration tree: each item resolves its ItemType lazily from
 * ConfigManager, keyed by Kind and a type identifier, and retries once after normalizing that
 * identifier. It also reads and writes properties by numeric ID, where pin-indexed properties take
 * an extra pin number. CorrectNumber uses the nested NumberManager to move a numbered item off a
 * number range that overlaps siblings of the same Kind and ModuleType. It can then rename the host
 * tree item to a default name built from the type name and the number. Context-menu actions,
 * binary export and standalone types are empty or throwing hooks for subclasses to override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ComponentModel = System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Common;

namespace FB.TreeStruct
{
	/// <summary>
	/// Базовый класс для объектов, хранимых в дереве сконфигурированных элементов.
	/// </summary>
    [Serializable]
    public abstract class ItemInstance : CustomTypeDescriptorBase, ComponentModel.IComponent, IDisposable, ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Serialized key that, together with Kind, selects the ItemType in ConfigManager; the
		/// cached _type is not serialized, so it is looked up again after deserialization.
		/// </summary>
		protected string _typeID;  //Тип. Например: "ST1.Id1"
		[NonSerialized]
		ComponentModel.ISite _site;
        [NonSerialized]
        ItemType _type;  //Связанный с экземпляром тип. (Например, для параметра IEC 61 131, тип может быть "DWord". А экземпляром будет конкретный параметр с именем и комментариями)

        /// <summary>
        /// The identifier is stored without checking, unlike the TypeID setter, so an unknown
        /// identifier only fails when Type is first read.
        /// </summary>
        public ItemInstance(string typeID)
        {
            _typeID = typeID;
        }

        public virtual Type[] GetPropPages()
        {
            return new Type[] { };
        }

		/// <summary>
		/// Тип определения. (Например для батарейного элемента, определения "Фунция" или "Батарейный элемент"). Тип является Singleton в пределах одного проекта
		/// </summary>
		[XmlIgnore]
		[ComponentModel.Browsable(false)]
		public ItemType Type
		{
			// Order of lookup: cached value, then a ConfigManager query, then ResolveType and a
			// second query; if both miss it throws InvalidOperationException. A found type is
			// cached until the TypeID setter clears it or the Type setter replaces it.
			get
			{
                if (_type == null)
                {
                    _type = ConfigManager.Instance.GetItem(this.Kind, _typeID);
                    if (_type == null)
                    {
                        ResolveType();

                        _type = ConfigManager.Instance.GetItem(this.Kind, _typeID);
                    }
                    if (_type == null)
                        throw new InvalidOperationException(string.Format("Тип элемента {0} не определен.", _typeID));
                }
                return _type;
			}
            set
            {
                _type = value;
            }
		}
        /// <summary>
        /// Rewrites _typeID in place, so the normalized form is what gets stored and serialized
        /// afterwards; subclasses may override it to add their own aliases.
        /// </summary>
        public virtual void ResolveType()
        {

            _typeID = _typeID.Trim();
            // Cyrillic А, Р and Т look like Latin A, P and T but are different characters;
            // replacing them lets identifiers typed with the wrong keyboard layout match. Example:
            // " *.А16/0... " becomes "*.A16/0...".
            _typeID = _typeID.Replace('А', 'A');
            _typeID = _typeID.Replace('Р', 'P'); //рус->англ.
            _typeID = _typeID.Replace('Т', 'T');

            // Only the first matching branch applies. Removing the last three characters turns
            // "*.A16.8/2..." into "*.A16.8/2".
            if (_typeID == "*.A16/0..." || _typeID == "*.A16.8/2..." || _typeID == "*.A16.8/0...")
            {
                _typeID = _typeID.Substring(0, _typeID.Length - 3);
            }
            else if (_typeID == "*.A16/2/0-5mA")
            {
                _typeID = "*.A16/2/0";
            }
            else if (_typeID == "*.D40R" || _typeID == "*.D40S") //Закодированные варианты контакторов, для старых проектов
            {
                _typeID = "*.D40";
            }
            else if (_typeID == "MFC")
            {
                _typeID = "MFC4823";
            }
            
        }

		[XmlIgnore]
		[ComponentModel.Browsable(false)]
		public virtual string Category
		{
			get
			{
				return Type.Category;
			}
		}

        /// <summary>
        /// На входе: Тип дочернего элемента (окружения). Например "Должен ли данный экземпляр ParamInstance с параметром (например, типа "DWord") находиться в указанном окружении (например, в папке "Параметры")"                    
		/// reference.TypeID может быть null. В этом случае должны использоваться правила для определения допустимости дочернего элемента childType
		/// Например для reference.TypeID == null правило могло бы быть - только элементы в дочерней папке
		/// a для reference.TypeID == "System" төже правило - только элементы в дочерней папке System
        /// </summary>
        /// <param name="childType"></param>
        /// <returns></returns>
        public virtual bool IsValidChild(ItemType childType, ChildReference childRef)
        {
            // A null TypeID on the reference accepts any child type; otherwise the child must
            // match it exactly. Example: a reference "DWord" accepts a child of type "DWord" and
            // rejects one of type "Word".
            if (childRef.TypeID != null && childRef.TypeID != childType.TypeID)
                return false;
            
            return true;
        }

		/// <summary>
		/// Отработка каких-либо операций при установке параметра в конфигурацю проекта. Например, создание дополнительных параметров, установка особых параметров и пр.
		/// </summary>
		public virtual void OnInsertInProject()
		{
		}

		public virtual int GetHelpTopicID()
		{
			return 0;
		}

        /// <summary>
        /// Тип "горячего экземпляра" - конфигурируемого оборудования: например, 
		/// "*.A4_RTD/..." для экземпляра HotInsatnce типа ADAM 4150, 
		/// "P6258_S4" для HotInstance платы формирования P2572 (с четырьмя Ethernet портами)
        /// </summary>
		[ComponentModel.DisplayName("Тип")]
		[ComponentModel.Editor(typeof(AlvaVio.Library.GUI.SelectFromArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[AlvaVio.Library.GUI.ValuesCollection("AvailableTypes")]
		public virtual string TypeID
		{
			get
			{
				return _typeID;
			}
			set
			{
				// Validates through ConfigManager only, without ResolveType, so a look-alike
				// spelling is rejected here even though the Type getter would accept it. Clearing
				// _type makes the next Type read look up the new identifier.
				if(ConfigManager.Instance.GetItem(this.Kind, value) == null)
					throw new ArgumentOutOfRangeException("Тип", value, "Недопустимый тип");
				_typeID = value;
				_type = null;
			}
		}

		[XmlIgnore]
		[ComponentModel.Browsable(false)]
		public ICollection AvailableTypes
		{
			get
			{
                // With no list from the type, the editor still gets a one-item list holding the
                // current identifier.
                if (Type.AvailableTypes == null)
                    return new string[] { _typeID };

                return Type.AvailableTypes;
			}
		}

		/// <summary>
		/// Only Group and FuncBlock host objects are mapped; any other tree item type gives null.
		/// The casts assume each host kind carries the matching host object class.
		/// </summary>
		public static ItemInstance FromHostItem(ITreeObjectHlp pTargetItem)
		{
            if (pTargetItem.TreeObject.ItemType == (int)SelbeLiaLib.TreeItemType.Group)
                return ((CompositeHostObject)pTargetItem.FBObject).Instance;
            else if (pTargetItem.TreeObject.ItemType == (int)SelbeLiaLib.TreeItemType.FuncBlock)
                return ((FBHostObject)pTargetItem.FBObject).Instance;

			return null;
		}

        /// <summary>
        /// Tracks the range [Number, Number + Dimension - 1] of the item being placed and every
        /// number its siblings occupy, and finds the lowest free start once any overlap has been
        /// seen.
        /// </summary>
        private sealed class NumberManager
        {
            /// <summary>
            /// Requires MinNumber ≥ 0, Number ≥ MinNumber, Dimension ≥ 1 and MaxNumber ≥ MinNumber,
            /// and throws ArgumentOutOfRangeException otherwise.
            /// </summary>
            public NumberManager(INumberedInstance instance)
            {
                if (instance.MinNumber < 0)
                    throw new ArgumentOutOfRangeException("instance.MinNumber", instance.Number, "должен быть не меньше 0");
                if (instance.Number < instance.MinNumber)
                    throw new ArgumentOutOfRangeException("instance.Number", instance.Number, "должен быть не меньше " + instance.MinNumber.ToString());
                if (instance.Dimension < 1)
                    throw new ArgumentOutOfRangeException("instance.Dimension", instance.Dimension, "должен быть не меньше 1");
                if (instance.MaxNumber < instance.MinNumber)
                    throw new ArgumentOutOfRangeException("instance.MaxNubmer", instance.MaxNumber, "не дложен быть меньше instance.MinNumber=" + instance.MinNumber.ToString());

                _currentNumber = instance.Number;
                _dimension = instance.Dimension;
                _maxNumber = instance.MaxNumber;
                _minNumber = instance.MinNumber;
            }


            public bool HasIntersection
            {
                get { return _hasIntersection; }
            }
            /// <summary>
            /// With no recorded overlap the current number is kept. Otherwise starts are tried from
            /// _minNumber to _maxNumber - _dimension. Example: min 0, max 8, dimension 2, used
            /// {0,1,2,3}: starts 0 to 3 each hit a used number, so 4 is returned.
            /// </summary>
            public int ConvenientNumber
            {
                get
                {
                    if (!_hasIntersection)
                    {
                        return _currentNumber;
                    }

                    _usedNumbers.Sort();

                    for (int i = _minNumber; i < _maxNumber - _dimension + 1; ++i)
                    {
                        if (IsConvenient(i))
                        {
                            return i;
                        }
                    }

                    // Reached when no block of _dimension consecutive free numbers starts inside
                    // the scanned range.
                    throw new System.Exception("Не могу подобрать подходящий номер для модуля с неправильным номером: " + _currentNumber.ToString());
                }
            }
            /// <summary>
            /// Each of the _dimension numbers beginning at number must be absent from the used
            /// list.
            /// </summary>
            private bool IsConvenient(int number)
            {
                for (int i = number; i < number + _dimension; ++i)
                {
                    if (_usedNumbers.Contains(i))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Every number in the sibling's range is added. Overlapping siblings add the same
            /// number twice, which does not matter because only Contains reads the list.
            /// </summary>
            public void AddUsedNumber(int number, int numberDimension)
            {
                if (number < _minNumber)
                    throw new ArgumentOutOfRangeException("number", number, "должен быть не меньше " + _minNumber.ToString());
                if (numberDimension < 1)
                    throw new ArgumentOutOfRangeException("numberDimension", numberDimension, "должен быть не меньше 1");

                for (int i = number; i < number + numberDimension; ++i)
                {
                    _usedNumbers.Add(i);
                }
            }

            private int LeftBound
            {
                get
                {
                    return _currentNumber;
                }
            }
            private int RightBound
            {
                get
                {
                    return _currentNumber + _dimension - 1;
                }
            }
            /// <summary>
            /// Inclusive ranges overlap unless one ends before the other starts. Example: current
            /// 4, dimension 2 gives [4,5]; sibling 5, dimension 3 gives [5,7]; 5 ≤ 5 and 7 ≥ 4, so
            /// they overlap. The flag is never reset once set.
            /// </summary>
            public bool CheckForIntersection(int number, int numberDimension)
            {
                if (number < _minNumber)
                    throw new ArgumentOutOfRangeException("number", number, "должен быть не меньше " + _minNumber.ToString());
                if (numberDimension < 1)
                    throw new ArgumentOutOfRangeException("numberDimension", numberDimension, "должен быть не меньше 1");


                int left = number;
                int right = number + numberDimension - 1;

                if (left > this.RightBound || right < this.LeftBound)
                {
                    return false;
                }
                _hasIntersection = true;
                return true;
            }

            private int _currentNumber;
            private int _dimension;
            private int _maxNumber;
            private int _minNumber;

            private ArrayList _usedNumbers = new ArrayList();
            private bool _hasIntersection;
        }

	    /// <summary>
	    /// The cast requires the concrete item to implement INumberedInstance. Siblings are the
	    /// direct parent's FuncBlock and Group children that share this item's Kind and ModuleType.
	    /// </summary>
	    public void CorrectNumber(ITreeItemHlp hostTreeItem)
	    {
	        INumberedInstance instance = (INumberedInstance)this;
            NumberManager mgr = new NumberManager(instance);
	        ITreeItemHlp parent = ((ITreeObjectHlp)hostTreeItem).GetParent(SelbeLiaLib.EParentType.ptDirect);
            // The mask restricts enumeration to the two tree item types that FromHostItem maps.
            foreach (ITreeObjectHlp hostItemObj in parent.EnumHlpChilds((SelbeLiaLib.TreeItemMask) (SelbeLiaLib.TreeItemMask.FuncBlock | SelbeLiaLib.TreeItemMask.Group)))
            {
                ItemInstance item = ItemInstance.FromHostItem(hostItemObj);
                if (item.Kind == this.Kind && item != this)
                {
                    INumberedInstance i = item as INumberedInstance;
                    if (i != null && i.ModuleType == instance.ModuleType)
                    {
                        // Both calls reject a sibling number below this item's MinNumber, so such
                        // a sibling makes CorrectNumber throw.
                        mgr.AddUsedNumber(i.Number, i.Dimension);
                        mgr.CheckForIntersection(i.Number, i.Dimension);
                    }
                }
            }

            if (mgr.HasIntersection)
            {
                // The lowest free start replaces the number, and ApplyChange is called on the host
                // item after the new value is set.
                instance.Number = mgr.ConvenientNumber;
                ((ITreeObjectHlp)hostTreeItem).ApplyChange(string.Empty);
            }

            if (((ITreeObjectHlp)hostTreeItem).Properties.GetBoolProperty(CatID.common, (int)PropID.General.UseDefaultName, false, true))
            {
                // Default name is the type name, a space and the number; for example, "Module" and
                // 4 give "Module 4".
                string newName = string.Format("{0} {1}", Type.Name, instance.Number);
                if (hostTreeItem.TreeItem.ShortName != newName)
                {
                    string tempName = hostTreeItem.TreeItem.ShortName;
                    // The item's own short name is swapped to a "_tmp" suffix for the duration of
                    // GetUniqueChildName and restored straight afterwards, so the search runs
                    // while this item does not hold its current name.
                    hostTreeItem.TreeItem.ShortName = tempName + "_tmp";

                    newName = parent.TreeItem.GetUniqueChildName(newName, false);
                    hostTreeItem.TreeItem.ShortName = tempName;

                    // A rename happens only when the unique name is non-empty and differs from the
                    // current short name.
                    if (!Utils.IsEmpty(newName) && newName != tempName)
                        hostTreeItem.TreeItem.Rename(newName, (int)SelbeLiaLib.SimpleRenameFlags.srfRenameHlp);
                }
            }


	    }

        /// <summary>
        /// Empty in the base class; subclasses write their own binary configuration.
        /// </summary>
        public virtual void WriteBinaryConfig(System.IO.BinaryWriter w)
        {
        }

        #region Implementation of IDisposable

        public event EventHandler Disposed;

		[ComponentModel.Browsable(false)]
		[XmlIgnore]
		public ComponentModel.ISite Site
		{
			get
			{
				return _site;
			}
			set
			{
				_site = value;
			}
		}

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose does nothing here and does not raise Disposed.
        /// </summary>
        public void Dispose()
        {
        }
		#endregion

		#endregion

		#region IComponent methods

		/// <summary>
		/// The base returns null. The Get, Find and Set methods below check for null, while
		/// PropertiesAsArray calls ToArray on the value directly.
		/// </summary>
		[ComponentModel.Browsable( false )]
		public virtual IEnumerable<Properties.PropertyInstance> Properties
		{
			get
			{
				return null;
			}
		}

		[ComponentModel.Browsable(false)]
		public Properties.PropertyInstance[] PropertiesAsArray
		{
			get
			{
				return this.Properties.ToArray();
			}
		}

		/// <summary>
		/// The first property with a matching PropID wins. A pin property is indexed by pinID; for
		/// any other property pinID is ignored and Value is used. The raw value goes through
		/// ConversionUtils.Convert&lt;T&gt;, and a missing property or a null list throws.
		/// </summary>
		public T GetPropertyValue<T>( int propID, int pinID )
		{
			if ( this.Properties != null )
				foreach ( Properties.PropertyInstance prop in this.Properties )
					if ( prop.PropID == propID )
					{
                        Properties.PinPropertyInstance pprop = prop as Properties.PinPropertyInstance;
                        object val;
                        if (pprop != null)
                        {
                            val = pprop[pinID];
                        }
                        else
                        {
                            val = prop.Value;
                        }

						return ConversionUtils.Convert<T>( val );
					
					}
			throw new Exception( string.Format( "Не могу найти свойство {0} у {1} ({2})", propID, this, this.GetType().FullName ) );
		}

		/// <summary>
		/// Reads pin 0, so for a plain property this is just its Value.
		/// </summary>
		public T GetPropertyValue<T>( int propID )
		{
			return GetPropertyValue<T>( propID, 0 );
		}
		
		/// <summary>
		/// Unlike GetPropertyValue, this returns the raw value without conversion and returns null
		/// when nothing is found. A pin property that has no value for the pin is skipped, and the
		/// search continues to later properties with the same ID.
		/// </summary>
		public object FindPropertyValue( int propID, int pinID )
		{
			if ( this.Properties != null )
				foreach ( Properties.PropertyInstance prop in this.Properties )
					if ( prop.PropID == propID )
					{
                        Properties.PinPropertyInstance pprop = prop as Properties.PinPropertyInstance;
                        if (pprop != null)
                        {
                            if (!pprop.HasPinValue(pinID))
                                continue;
                            return pprop[pinID];
                        }
                        else
                            return prop.Value;
					}
			
			return null;
		}


		
		public void SetPropertyValue( int propID, object value )
		{
			SetPropertyValue( propID, 0, value );
		}
		
		/// <summary>
		/// Only the first property with a matching PropID is written. It throws like
		/// GetPropertyValue when none matches.
		/// </summary>
		public void SetPropertyValue( int propID, int pinID, object value )
		{
			if ( this.Properties != null )
				foreach ( Properties.PropertyInstance prop in this.Properties )
					if ( prop.PropID == propID )
					{
                        Properties.PinPropertyInstance pprop = prop as Properties.PinPropertyInstance;
                        if (pprop != null)
                            pprop[pinID] = value;
                        else
						    prop.Value = value;
						return;
					}
			throw new Exception( string.Format( "Не могу найти свойство {0} у {1} ({2})", propID, this, this.GetType().FullName ) );
		}

		#endregion IComponent methods

		#region Custom Actions

		/// <summary>
		/// Перечень действий в контекстном меню
		/// </summary>
		public virtual string[] GetCustomActionsList()
		{
			return new string[] { };
		}

		/// <summary>
		/// Запрос выполнения действия (из контекстного меню)
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public virtual object DoCustomAction( string action )
		{
			return null;
		}

        /// <summary>
        /// Создание собственного комплексного типа для данного экземпляра. 
        /// После этого item будет ссылаться на этот индивидуальный тип. Изменение типа (item.TypeID) приведет к удалению созданного индивидуального типа.
        /// </summary>
        public virtual void CreateStandaloneType()
        {
            // The base class always throws; the message names the current type identifier.
            throw new NotSupportedException(
                "Создание типа не поддерживается для " + this._typeID);
        }

		#endregion Custom Actions

		#region INotifyPropertyChanged Members

        public event ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Выдает сообщение об изменении какого-либо свойства.
		/// </summary>
		/// <param name="name">Имя изменившегося свойства.</param>
		protected void OnPropertyChanged( string name )
		{
			//Событие PropertyChanged определяется в интерфесей INotifyPropertyChanged
            ComponentModel.PropertyChangedEventHandler hanlder = PropertyChanged;

			// The delegate is copied to a local first, so the null check and the call use the same
			// delegate even if a handler unsubscribes in between.
			if ( hanlder != null )
                hanlder( this, new ComponentModel.PropertyChangedEventArgs( name ) );
		}

		#endregion

		/// <summary>
		/// Trims, then replaces double quotes and dots with underscores. Example: ' Pump "A".1 '
		/// becomes 'Pump _A__1'.
		/// </summary>
		public static string ConvertToValidDisplayName( string name )
		{
            name = name.Trim();
		    name = name.Replace('\"', '_');
		    name = name.Replace('.', '_');
		    return name;
		}

		#region Kind

		/// <summary>
		/// Together with _typeID it forms the ConfigManager lookup key, and CorrectNumber compares
		/// it to choose which siblings count.
		/// </summary>
		[XmlIgnore]
		[ComponentModel.Browsable(false)]
		public abstract ItemKind Kind
		{
			get;
		}

		#endregion Kind
	}

}
