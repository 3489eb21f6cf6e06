// Stand-in for NLua's referenced Lua values (see Lua.cs): a table, function or userdata held in the Lua
// registry until it is disposed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace NLua
{
    public abstract class LuaBase : IDisposable
    {
        internal readonly Lua Owner;
        private int _reference;

        internal LuaBase(Lua owner, int reference)
        {
            Owner = owner;
            _reference = reference;
        }

        internal void Push()
        {
            Owner.State.RawGetInteger(LuaRegistry.Index, _reference);
        }

        public void Dispose()
        {
            // After the state was closed there is nothing left to release.
            if (_reference != 0 && Owner.State != null)
                Owner.State.Unref(LuaRegistry.Index, _reference);
            _reference = 0;
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(Lua owner, int reference) : base(owner, reference) { }

        public object[] Call(params object[] args)
        {
            var state = Owner.State;
            var top = state.GetTop();
            Push();
            foreach (var arg in args ?? new object[0])
                Owner.Push(arg);
            return Owner.CallOnStack(top, args?.Length ?? 0);
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(Lua owner, int reference) : base(owner, reference) { }

        public object this[object key]
        {
            get
            {
                var state = Owner.State;
                var top = state.GetTop();
                Push();
                Owner.Push(key);
                state.GetTable(-2);
                var value = Owner.ToObject(-1);
                state.SetTop(top);
                return value;
            }
            set
            {
                var state = Owner.State;
                var top = state.GetTop();
                Push();
                Owner.Push(key);
                Owner.Push(value);
                state.SetTable(-3);
                state.SetTop(top);
            }
        }

        public ICollection Keys => Items().Keys;

        public ICollection Values => Items().Values;

        public IDictionaryEnumerator GetEnumerator()
        {
            return Items().GetEnumerator();
        }

        private Dictionary<object, object> Items()
        {
            var state = Owner.State;
            var top = state.GetTop();
            var items = new Dictionary<object, object>();
            Push();
            state.PushNil();
            while (state.Next(-2))
            {
                items[Owner.ToObject(-2)] = Owner.ToObject(-1);
                state.Pop(1);
            }
            state.SetTop(top);
            return items;
        }
    }

    public class LuaUserData : LuaBase
    {
        internal LuaUserData(Lua owner, int reference) : base(owner, reference) { }

        /// <summary>
        /// The structure a full userdata holds; its metatable must be the one registered under typeName.
        /// </summary>
        public T GetRawValue<T>(string typeName) where T : struct
        {
            var state = Owner.State;
            var top = state.GetTop();
            try
            {
                Push();
                if (state.Type(-1) != LuaType.UserData || !state.GetMetaTable(-1))
                    throw new InvalidCastException($"Значение не является {typeName}");
                state.GetField(LuaRegistry.Index, typeName);
                if (!state.RawEqual(-1, -2))
                    throw new InvalidCastException($"Значение не является {typeName}");
                return (T)Marshal.PtrToStructure(state.ToUserData(top + 1), typeof(T));
            }
            finally
            {
                state.SetTop(top);
            }
        }
    }
}
