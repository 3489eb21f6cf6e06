// Stand-in for NLua's Lua (the version the code was written for is not served; served NLua lacks StackPos,
// CreateUserData and LuaUserData.GetRawValue<T>): one Lua state with only the members the code calls. The Lua
// work is done by the served KeraLua. Numbers come back as double, tables, functions and userdata as
// references that the caller disposes. The state also stands in for the controller runtime's Lua environment: it
// starts with the globals that the translated task code (059) names when it loads, a plain `class`, an empty `init`
// and an empty TYPES.Elementary.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace NLua
{
    public class Lua : IDisposable
    {
        private const int MultipleResults = -1;

        /// <summary>
        /// The controller runtime's globals as the task's Lua uses them: class.Name() makes a class, whose methods
        /// follow; calling it with values makes an instance and runs its __init with them; calling an instance runs
        /// __call; a name the instance doesn't hold is read through __get, and its assignment goes through __set,
        /// which returns true when it took the value (else the instance keeps it). init holds the programs' initial values.
        /// TYPES.Elementary holds the elementary types' descriptors, which the variables' metadata names; they serve the
        /// runtime's SUBSCRIPTION library, which is not rebuilt, so here the table is empty.
        /// </summary>
        private const string RuntimeEnvironment = @"
class = setmetatable({}, { __index = function()
  return function()
    local cls = {}
    cls.__index = function(self, key)
      local method = rawget(cls, key)
      if method ~= nil or rawget(cls, '__get') == nil then return method end
      return cls.__get(self, key)
    end
    cls.__newindex = function(self, key, value)
      if rawget(cls, '__set') == nil or not cls.__set(self, key, value) then rawset(self, key, value) end
    end
    return setmetatable(cls, { __call = function(_, values)
      local instance = setmetatable({}, cls)
      if cls.__init ~= nil then instance:__init(values) end
      return instance
    end })
  end
end })
init = {}
TYPES = { Elementary = {} }";

        internal KeraLua.Lua State { get; private set; }

        public Lua()
        {
            State = new KeraLua.Lua(true);
            DoString(RuntimeEnvironment, "environment");
        }

        /// <summary>
        /// The index of the top of the Lua stack (the number of values on it).
        /// </summary>
        public int StackPos => State.GetTop();

        public object[] DoString(string chunk, string chunkName = "chunk")
        {
            var top = State.GetTop();
            var status = State.LoadString(chunk, chunkName);
            if (status != LuaStatus.OK)
                throw PopError(top);
            return CallOnStack(top, 0);
        }

        /// <summary>
        /// The function at a dotted path of tables from the globals ("A.B.F"), or null when there is none.
        /// </summary>
        public LuaFunction GetFunction(string fullPath)
        {
            var value = GetObject(fullPath);
            if (value is LuaFunction function)
                return function;
            (value as LuaBase)?.Dispose();
            return null;
        }

        public LuaTable CreateTable()
        {
            State.NewTable();
            return new LuaTable(this, State.Ref(LuaRegistry.Index));
        }

        /// <summary>
        /// A light userdata holding an address; the Lua side reads the memory there.
        /// </summary>
        public LuaUserData CreateUserData(IntPtr data)
        {
            State.PushLightUserData(data);
            return new LuaUserData(this, State.Ref(LuaRegistry.Index));
        }

        /// <summary>
        /// A full userdata holding a copy of the structure, with the metatable registered under typeName.
        /// </summary>
        public LuaUserData CreateUserData<T>(T value, string typeName) where T : struct
        {
            var ptr = State.NewUserData(Marshal.SizeOf(typeof(T)));
            Marshal.StructureToPtr(value, ptr, false);
            State.NewMetaTable(typeName);
            State.SetMetaTable(-2);
            return new LuaUserData(this, State.Ref(LuaRegistry.Index));
        }

        private object GetObject(string fullPath)
        {
            var top = State.GetTop();
            try
            {
                var names = fullPath.Split('.');
                State.GetGlobal(names[0]);
                for (var i = 1; i < names.Length; i++)
                {
                    if (State.Type(-1) != LuaType.Table)
                        return null;
                    State.GetField(-1, names[i]);
                }
                return ToObject(-1);
            }
            finally
            {
                State.SetTop(top);
            }
        }

        /// <summary>
        /// Calls the function lying above the arguments on the stack (the top was oldTop before it was pushed)
        /// and returns all its results.
        /// </summary>
        internal object[] CallOnStack(int oldTop, int argumentCount)
        {
            if (State.PCall(argumentCount, MultipleResults, 0) != LuaStatus.OK)
                throw PopError(oldTop);
            var results = new List<object>();
            for (var i = oldTop + 1; i <= State.GetTop(); i++)
                results.Add(ToObject(i));
            State.SetTop(oldTop);
            return results.ToArray();
        }

        private Exception PopError(int oldTop)
        {
            var message = State.ToString(-1, false);
            State.SetTop(oldTop);
            return new InvalidOperationException(message);
        }

        internal object ToObject(int index)
        {
            switch (State.Type(index))
            {
                case LuaType.Boolean:
                    return State.ToBoolean(index);
                case LuaType.Number:
                    return State.ToNumber(index);
                case LuaType.String:
                    return State.ToString(index, false);
                case LuaType.Table:
                    State.PushCopy(index);
                    return new LuaTable(this, State.Ref(LuaRegistry.Index));
                case LuaType.Function:
                    State.PushCopy(index);
                    return new LuaFunction(this, State.Ref(LuaRegistry.Index));
                case LuaType.UserData:
                case LuaType.LightUserData:
                    State.PushCopy(index);
                    return new LuaUserData(this, State.Ref(LuaRegistry.Index));
                default:
                    return null;
            }
        }

        internal void Push(object value)
        {
            switch (value)
            {
                case null:
                    State.PushNil();
                    break;
                case bool b:
                    State.PushBoolean(b);
                    break;
                case string s:
                    State.PushString(s);
                    break;
                case LuaBase reference:
                    reference.Push();
                    break;
                case IntPtr ptr:
                    State.PushLightUserData(ptr);
                    break;
                case IConvertible number when value.GetType().IsPrimitive || value is decimal:
                    State.PushNumber(number.ToDouble(null));
                    break;
                default:
                    throw new ArgumentException($"Значение {value} (тип {value.GetType()}) не передаётся в Lua");
            }
        }

        public void Dispose()
        {
            if (State == null)
                return;
            State.Close();
            State = null;
        }
    }
}
