/*
 * Loads the condition list from the embedded DefaultConditions.xml resource when New runs Init,
 * and keeps two views of it: file order, and an array indexed by the numeric ESysConditions value.
 * GetPoutCondition counts only Variable conditions in file order. The indexer reads by ID.
 */
using System;
using System.Reflection;
using System.IO;
using SelbeLia.Common.Events;
using SelbeLia.Common;
using SelbeLia.Resources;
using AlvaVio.Library.Gui;
using AlvaVio.Library;

namespace SelbeLia.Services.ConditionsService
{
    public class ConditionsService
    {
        private Condition[] _conditionByIndex;
        private Condition[] _conditionByID;

        private ConditionsService()
        {
        }
        public static ConditionsService New()
        {
            ConditionsService newService = new ConditionsService();
            newService.Init();
            return newService;
        }

        private void Init()
        {
            using (Stream strm = Assembly.GetAssembly(GetType()).GetManifestResourceStream(GetType(), "DefaultConditions.xml"))
            {
                _conditionByIndex = ((ConditionsPersist)XmlSerializerCache.Load(typeof(ConditionsPersist), strm)).Conditions;
            }
            // The array has one slot fewer than ESysConditions has values. Each condition with an
            // Id other than scNone is stored at its numeric value, and a later duplicate
            // overwrites an earlier one. IDs absent from the XML leave null slots.
            _conditionByID = new Condition[Enum.GetValues(typeof(ESysConditions)).Length - 1];
            foreach (Condition cond in _conditionByIndex)
            {
                if (cond.Id != ESysConditions.scNone)
                {
                    _conditionByID[(int)cond.Id] = cond;
                }
            }
        }

        /// <summary>
        /// index counts Variable conditions only. With file types System, Variable, Fb, Variable,
        /// index 1 returns the fourth entry. A negative index, or one past the last Variable,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public Condition GetPoutCondition(int index)
        {
            int realIndex = 0;
            for (int i = 0; i < _conditionByIndex.Length; i++)
            {
                if (_conditionByIndex[i].Type == ConditionType.Variable)
                {
                    if (realIndex == index)
                    {
                        return _conditionByIndex[i];
                    }
                    else
                    {
                        realIndex++;
                    }
                }
            }
            throw new ArgumentOutOfRangeException("index", "Недопустимый индекс условия переменной : " + index);
        }


        /// <summary>
        /// Reads the array directly, so a value outside its bounds throws IndexOutOfRangeException.
        /// </summary>
        public Condition this[ESysConditions id]
        {
            get { return _conditionByID[(int)id]; }
        }
    }
}
