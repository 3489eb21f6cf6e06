using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace TranslatorST.Metadata
{
    /// <summary>
	/// Хранит информацию о переменных которые обрабатываются виртуальной машиной.
	/// </summary>
	public class VMInformation
	{
		/// <summary>
		/// Информация о переменных.
		/// </summary>
		public Dictionary<Int64, VMVariableInfo> Vars = new Dictionary<long, VMVariableInfo>();

        /// <summary>
        /// Empties the table in place, so code holding a reference to Vars sees the cleared
        /// dictionary rather than a stale copy.
        /// </summary>
        internal void Clear()
		{
			Vars.Clear();
		}
    }
}
