/*
 * Invokes each delegate of a multicast delegate through reflection and collects the results. Pairs
 * an enum value with localized display text for grid columns. Adjusts a private Windows Forms
 * per-thread message loop counter through reflection.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;


namespace AlvaVio.Library
{
    public class FireEventHlp
    {
        /// <summary>
        /// Overloads without a flag swallow exceptions, and overloads without arguments pass an
        /// empty array.
        /// </summary>
        public static Queue FireEvent(bool throwException, MulticastDelegate eventsToFire)
        {
            return FireEvent(throwException, eventsToFire, new Object[0]);
        }
        public static Queue FireEvent(MulticastDelegate eventsToFire)
        {
            return FireEvent(false, eventsToFire, new Object[0]);
        }
        public static Queue FireEvent(MulticastDelegate eventsToFire, params object[] args)
        {
            return FireEvent(false, eventsToFire, args);
        }
        public static Queue FireEvent(bool throwException, MulticastDelegate eventsToFire, params object[] args)
        {
            return FireEventWithArgs(throwException, eventsToFire, args);
        }
        public static Queue FireEventWithArgs(bool throwException, MulticastDelegate eventsToFire, object[] args)
        {
            Queue returnedValues = new Queue();

            if (eventsToFire == null)
            {
                return returnedValues;
            }

            // Each target is invoked on its own, so one failing delegate stops the rest only when
            // throwException is set. args must match the delegate's parameters.
            Delegate[] delegateList = eventsToFire.GetInvocationList();

            foreach (Delegate d in delegateList)
            {
                try
                {
                    // Results keep invocation-list order. A void delegate adds null, and a
                    // delegate that throws adds nothing, so later results shift forward.
                    returnedValues.Enqueue(d.DynamicInvoke(args));
                }
                catch (Exception e)
                {
                    // DynamicInvoke wraps a target's exception in TargetInvocationException, so
                    // the inner one is logged. The bare throw still rethrows the exception as it
                    // was caught, and values collected so far are lost.
                    if (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }
                    if (throwException)
                    {
                        TimedTrace.WriteException(false, e);
                        throw;
                    }
                    else
                        TimedTrace.WriteException(true, e);
                }
            }
            return returnedValues;
        }
    }

    /// <summary>
    /// Класс-обертка вокруг типа Enum для реализации его локализизации.
    /// Используется в гридах, которым для отображения части колонок 
    /// требуются локализированные типы Enum
    /// </summary>
    public class GridEnum
    {
        private string _displayMember;
        private object _valueMember;

        public static System.Collections.Generic.List<GridEnum> GetGridEnumsFromEnumType(Type enumType)
        {
            System.Collections.Generic.List<GridEnum> res = new System.Collections.Generic.List<GridEnum>();

            // enumType must be an enum type, or Enum.GetValues throws ArgumentException; each
            // constant becomes one wrapper.
            foreach (Enum e in Enum.GetValues(enumType))
                res.Add(new GridEnum(e));

            return res;
        }

        public GridEnum(Object value)
        {
            _valueMember = value;
            // The display text is computed once here and stored.
            _displayMember = LocalizedEnumConverter.GetDisplayValue(_valueMember);
        }

        public Object ValueMember
        {
            get { return _valueMember; }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
        }

        public override string ToString()
        {
            return DisplayMember;
        }

        public override bool Equals(Object obj)
        {
            GridEnum otherGridEnum = obj as GridEnum;
            if (otherGridEnum == null)
                return false;

            // Equality and hash code depend only on the wrapped value, so wrappers of the same
            // constant match in lists and dictionaries.
            return object.Equals(this.ValueMember, otherGridEnum.ValueMember);
        }

        public override int GetHashCode()
        {
            return ValueMember.GetHashCode();
        }

    }
}

namespace AlvaVio.Library
{
	public class Hacks
	{
		public static void FixMenuItemLeak()
		{
		}

		public static void SetMessageLoopCounter()
		{
			// Loads the nested ThreadContext type by its assembly-qualified name, throwing if it
			// is missing, then gets the current thread's context from its non-public static
			// FromCurrent method.
			Type threadContext =
				Type.GetType("System.Windows.Forms.Application+ThreadContext, System.Windows.Forms, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true);

			MethodInfo fromCurrent = threadContext.GetMethod("FromCurrent", BindingFlags.Static | BindingFlags.NonPublic);
			object context = fromCurrent.Invoke(null, new Object[] { });
			FieldInfo messageLoopCount = threadContext.GetField("messageLoopCount", BindingFlags.NonPublic | BindingFlags.Instance);
			// The private counter is raised to 1 only when it is 0; any other value is left
			// unchanged.
			if ((int)messageLoopCount.GetValue(context) == 0)
			{
				messageLoopCount.SetValue(context, 1);
			}
		}
	}
}
