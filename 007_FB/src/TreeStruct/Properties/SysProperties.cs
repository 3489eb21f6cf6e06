namespace FB.TreeStruct.Properties
{
	/// <summary>Системные свойства.</summary>
	public class SysProperties
	{
		/// <summary>Идентификатор свойства PinIDs.</summary>
		private const int PropIDPinIDs = 1;

		/// <summary>Идентификатор свойства ChannelIDs.</summary>
		private const int PropIDChannelIDs = 2;

		/// <summary>Идентификатор свойства FaultIndex.</summary>
		private const int PropIDFaultIndex = 3;

		/// <summary>Идентификатор свойства WriteIndex.</summary>
		private const int PropIDWriteIndex = 4;

		/// <summary>Идентификатор свойства ExecuteIndex.</summary>
		private const int PropIDExecuteIndex = 5;

		/// <summary>Идентификатор свойства ConnectIndex.</summary>
		private const int PropIDConnectIndex = 6;

		/// <summary>Идентификатор свойства WriteCondition.</summary>
		private const int PropIDWriteCondition = 7;

		/// <summary>Идентификатор свойства ExecuteOnSlave.</summary>
		private const int PropIDExecuteOnSlave = 20;

		/// <summary>Идентификатор свойства TaskFaultOnAllModulesFault.</summary>
		private const int PropIDTaskFaultOnAllModulesFault = 21;

		/// <summary>Идентификатор свойства WriteDelayOnStartCycles.</summary>
		private const int PropIDWriteDelayOnStartCycles = 22;

		/// <summary>Тип свойства PinIDs.</summary>
		public static readonly PropertyType PinIDsPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDPinIDs,
				Type = "int"
			};

		/// <summary>Тип свойства ChannelIDs.</summary>
		public static readonly PropertyType ChannelIDsPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDChannelIDs,
				Type = "int"
			};

		/// <summary>Тип свойства FaultIndex.</summary>
		public static readonly PropertyType FaultIndexPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDFaultIndex,
				Type = "int"
			};

		/// <summary>Тип свойства WriteIndex.</summary>
		public static readonly PropertyType WriteIndexPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDWriteIndex,
				Type = "int"
			};

		/// <summary>Тип свойства ExecuteIndex.</summary>
		public static readonly PropertyType ExecuteIndexPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDExecuteIndex,
				Type = "int"
			};

		/// <summary>Тип свойства ConnectIndex.</summary>
		public static readonly PropertyType ConnectIndexPropertyType = new PropertyType
		{
			Category = PropertyCategory.SysProperties,
			PropID = PropIDConnectIndex,
			Type = "int"
		};

		/// <summary>Тип свойства WriteCondition.</summary>
		public static readonly PropertyType WriteConditionPropertyType = new PropertyType
			{
				Category = PropertyCategory.SysProperties,
				PropID = PropIDWriteCondition,
				Type = "int"
			};

		/// <summary>Тип свойства ExecuteOnSlave.</summary>
		public static readonly PropertyType ExecuteOnSlavePropertyType =
			new PropertyType
				{
					Category = PropertyCategory.SysProperties,
					PropID = PropIDExecuteOnSlave,
					Type = "int"
				};

		/// <summary>Тип свойства TaskFaultOnAllModulesFault.</summary>
        public static readonly PropertyType TaskFaultOnAllModulesFaultPropertyType =
            new PropertyType
            {
                Category = PropertyCategory.SysProperties,
                PropID = PropIDTaskFaultOnAllModulesFault,
                Type = "int"
            };

        /// <summary>Тип свойства WriteDelayOnStartCycles.</summary>
        public static readonly PropertyType WriteDelayOnStartCyclesPropertyType =
            new PropertyType
            {
                Category = PropertyCategory.SysProperties,
                PropID = PropIDWriteDelayOnStartCycles,
                Type = "int"
            };
	}
}
