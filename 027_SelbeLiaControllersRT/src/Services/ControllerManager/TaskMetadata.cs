/*
 * Hosts a Lua interpreter that runs the project's translated Lua code and uses its SUBSCRIPTION
 * functions to move values between raw controller byte buffers and .NET objects. The constructor
 * loads a wrapper script once per external function-block class name, then the translated code,
 * then looks up four Lua functions that the later calls depend on. GetData pins a received buffer,
 * lets Lua decode it and maps the returned tuples to ComplexData by subscription id. WriteData and
 * WritePouCalls serialize values into a writer within a size limit, with dictionary values encoded
 * by Lua into a native buffer. Dispose releases the functions and then the interpreter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using FILETIME = AlvaVio.Library.Interop.WinAPI.FILETIME;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.Services.ConfigurationService;
using NLua;
using TranslatorST.DataTypes;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    internal class TaskMetadata : IDisposable
    {
        /// <summary>
        /// Key under which a FILETIME is stored in Lua userdata, used both when reading dates back
        /// and when creating date userdata.
        /// </summary>
        private const string UserDataFileTime = "FileTime";
        private readonly ComplexDataExchangeProtocol _manager;
        private readonly POUTaskConfig _pouConfig;
        private Lua Lua;
        private LuaFunction _funcReadVarValuesFromSub;
        private LuaFunction _funcAddVarsForRead;
        private LuaFunction _funcWriteVarValue;
        private LuaFunction _funcGetVarInfo;

        /// <summary>
        /// Class names for which the wrapper script is always instantiated; the project's own
        /// external function blocks are added afterwards without repeating these.
        /// </summary>
        private static readonly string[] ExternalClasses = new string[] { "AlarmCondition", "ScaleCondition", "ScaleDICondition", "ArchiveProc", "ReportFB", "READ_ARCHIVE_DATA", "EventsCounter", "SEND_SMS", "READ_SMS", "SEND_EMAIL", "GetObjectName", "COMPort", "COMPortByte", "SysProcessCreate", "SysProcessCreateAsync", "SysProcessCreateWithResult", "SysProcessCreateWithResultAsync",  "UsersAdd", "UsersDelete", "UsersSetPassword", "UsersSetGroups", "UsersGet", "UsersGetGroups", "UsersRename" };

        public TaskMetadata(ComplexDataExchangeProtocol manager, POUTaskConfig pouConfig)
        {
            _manager = manager;
            _pouConfig = pouConfig;
            // Without translated code there is no SUBSCRIPTION table to call, so construction
            // fails early.
            if (pouConfig.ConfigCreator.TranslatedLUACode == null) throw new InvalidOperationException("Ошибка компиляции проекта");

            Lua = new Lua();
            var script = XmlSerializerCache.LoadStringFromResource(GetType(), "LuaExternalClassScript.lua");
            foreach (string cls in ExternalClasses)
            {
                // The {CLASS} placeholder in the template is replaced by each name, so one script
                // defines a separate class per name, each run as its own chunk.
                Lua.DoString(script.Replace("{CLASS}", cls), "chunk");
            }
            // Except skips names already loaded above and also removes duplicates within the
            // project's list.
            foreach (string cls in pouConfig.ConfigCreator.ExternalFBs.Except(ExternalClasses))
            {
                Lua.DoString(script.Replace("{CLASS}", cls), "chunk");
            }
            // The project code runs after the wrapper classes, so those definitions already exist
            // while it executes.
            Lua.DoString(pouConfig.ConfigCreator.TranslatedLUACode, "chunk");

            // These four functions, looked up by dotted path in the SUBSCRIPTION table, are the
            // only Lua entry points used after construction.
            _funcReadVarValuesFromSub = Lua.GetFunction("SUBSCRIPTION.ReadVarValuesFromSub");
            _funcAddVarsForRead = Lua.GetFunction("SUBSCRIPTION.AddVarsForRead");
            _funcWriteVarValue = Lua.GetFunction("SUBSCRIPTION.WriteVarValue");
            _funcGetVarInfo = Lua.GetFunction("SUBSCRIPTION.GetVarInfo");
        }

        public void AddSubscribedItem(ItemSubscribtionEntry entry)
        {
            // Registers in Lua which item, by id and transliterated path, belongs to this
            // subscription id, so that later reads can report values tagged with that id.
            var result = (bool)_funcAddVarsForRead.Call(entry.ItemSubscribtionId, entry.ItemDef.ItemId, ComplexDataExchangeProtocol.TranslitePath(entry.ItemDef.PathInItem))[0];
        }

        /// <summary>
        /// Returns only values whose subscription id is in subscribeEntries and whose item id
        /// matches that entry; any exception is logged and the values gathered so far are returned.
        /// </summary>
        public IEnumerable<ComplexData> GetData(byte[] bytes, Dictionary<int, ItemSubscribtionEntry> subscribeEntries)
        {
            var result = new List<ComplexData>();
            int p1 = Lua.StackPos;
            // Pinning keeps the array from moving while Lua reads it through a raw pointer; the
            // pin is released in finally, after the userdata wrapping the pointer is disposed.
            var gch = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            var ptr = gch.AddrOfPinnedObject();
            var localData = Lua.CreateUserData(ptr);
            try
            {
                int p = Lua.StackPos;
                var values = _funcReadVarValuesFromSub.Call(localData); int p2 = Lua.StackPos;
                // Each tuple is a Lua table turned into a 0-based array: [0] subscription id, [1]
                // item id, [2] value, [3] flag. For example {7, 42, 3.5, 1}, with entry 7 having
                // ItemId 42, yields ComplexData for 3.5 with the flag argument true.
                var tuples = TableToArray((LuaTable)values[0]); int p3 = Lua.StackPos;
                foreach (object[] tuple in tuples)
                {
                    var subscribeID = ConversionUtils.Convert<int>(tuple[0]);
                    var itemDefId = ConversionUtils.Convert<int>(tuple[1]);

                    // A known subscription id whose entry now points to a different item is
                    // skipped as well.
                    if (subscribeEntries.TryGetValue(subscribeID, out var entry) && itemDefId == entry.ItemDef.ItemId)
                    {
                        var value = tuple[2];
                        // Only a value that is still userdata is converted here, using the entry's
                        // declared type.
                        if (value is LuaUserData) { value = ConvertFromLuaValue(value, entry.DataType); }
                        var complexData = new ComplexData(entry.ItemDef, value, ConversionUtils.Convert<int>(tuple[3]) == 1, true)
                        {
                            SubscribtionEntry = entry
                        };
                        result.Add(complexData);
                    }
                }
                int p4 = Lua.StackPos;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
            finally
            {
                localData.Dispose();
                gch.Free();
            }
            int p5 = Lua.StackPos;
            return result;
        }

        /// <summary>
        /// Empty tables become null, tables become a dictionary or array, date userdata becomes a
        /// DateTime, and every other value is returned unchanged. A conversion error is logged and
        /// yields null.
        /// </summary>
        private static object ConvertFromLuaValue(object luaValue, TranslatorST.IType dataType)
        {
            object value = null;
            try
            {
                if (luaValue is LuaTable)
                {
                    LuaTable luaTable = (LuaTable)luaValue;
                    if (luaTable.Keys.Count == 0) return null;
                    // The first key decides the shape: string keys give a dictionary and double
                    // keys give an array. Any other key type throws, which the catch turns into
                    // null.
                    if (luaTable.Keys.GetFirstElem() is string) return TableToDictionary(luaTable);
                    if (luaTable.Keys.GetFirstElem() is double) return TableToArray(luaTable);
                    throw new InvalidOperationException();
                }
                // With a null type, any userdata is read as a FILETIME.
                if (Equals(dataType, ElementaryType.DATE_AND_TIME) || Equals(dataType, ElementaryType.DATE) || (dataType == null) && luaValue is LuaUserData)
                {
                    // The raw FILETIME is kept in value so that the catch can log it if the
                    // DateTime conversion fails.
                    var v = ((LuaUserData)luaValue).GetRawValue<FILETIME>(UserDataFileTime);
                    value = v;
                    var result = v.FILETIMEToDateTime();
                    ((LuaUserData)luaValue).Dispose();
                    return result;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, "Ошибка конвертации значения", value, dataType);
                return null;
            }

            return luaValue;
        }

        /// <summary>
        /// The reverse of ConvertFromLuaValue: DateTime becomes FILETIME userdata, TimeSpan becomes
        /// milliseconds, and dictionaries and arrays become new tables. The tables and userdata it
        /// creates must be disposed by the caller, as WriteComplexData does.
        /// </summary>
        private object ConvertToLuaValue(object value)
        {
            if (value is DateTime) return Lua.CreateUserData(((DateTime)value).DateTimeUtcToFILETIME(), UserDataFileTime);
            if (value is TimeSpan) return ((TimeSpan)value).TotalMilliseconds;
            if (value is System.Collections.IDictionary) return DictionaryToTable((System.Collections.IDictionary)value);
            if (value is System.Array) return ArrayToTable((System.Array)value);
            return value;
        }

        /// <summary>
        /// Nested tables are disposed depth-first before the outer table.
        /// </summary>
        private void DisposeTable(LuaTable luaTable)
        {
            foreach (var value in luaTable.Values)
            {
                if (value is LuaTable) { DisposeTable((LuaTable)value); }
            }
            luaTable.Dispose();
        }

        /// <summary>
        /// Keys are cast to string, so a non-string key throws. The source table is disposed after
        /// copying and must not be used afterwards.
        /// </summary>
        private static Dictionary<string, object> TableToDictionary(LuaTable luaTable)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            var enumerator = luaTable.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                object value = ConvertFromLuaValue(enumerator.Value, null);
                dict[(string)enumerator.Key] = value;
            }
            luaTable.Dispose();
            return dict;
        }

        /// <summary>
        /// Lua indices start at 1 and are shifted to 0, with gaps filled by null; keys 1 and 3 give
        /// [v1, null, v3]. The source table is disposed.
        /// </summary>
        private static object[] TableToArray(LuaTable luaTable)
        {
            var list = new List<object>();
            var enumerator = luaTable.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                var value = ConvertFromLuaValue(enumerator.Value, null);
                var index = Convert.ToInt32(enumerator.Key) - 1;
                while (list.Count <= index) { list.Add(null); }
                list[index] = value;
            }
            luaTable.Dispose();
            return list.ToArray();
        }
        /// <summary>
        /// String keys are transliterated by the current code generator so they match the names
        /// used in the Lua code; other keys are stored as numbers. Values are converted
        /// recursively.
        /// </summary>
        LuaTable DictionaryToTable(System.Collections.IDictionary dict)
        {
            var lt = Lua.CreateTable();
            foreach (System.Collections.DictionaryEntry dictEntry in dict)
            {
                var value = ConvertToLuaValue(dictEntry.Value);
                if (dictEntry.Key is string)
                    lt[TranslatorST.Settings.GetTranslationSettings.CurrentCodeGenerator.Translite((string)dictEntry.Key)] = value;
                else
                    lt[Convert.ToDouble(dictEntry.Key)] = value;
            }
            return lt;
        }

        /// <summary>
        /// Only the first dimension is walked, and elements are stored unconverted under keys 1.0
        /// through n.
        /// </summary>
        LuaTable ArrayToTable(Array arr)
        {
            var lt = Lua.CreateTable();
            for (var i = 0; i < arr.GetLength(0); i++)
            {
                var v = arr.GetValue(i);
                lt[i + 1.0] = v;
            }
            return lt;
        }

        /// <summary>
        /// Encoding by type: bool as one byte; numbers as a double when needConvertValue is set,
        /// otherwise through the controller configuration's writer; DateTime as a FILETIME long;
        /// TimeSpan as a milliseconds double; strings through the configuration writer;
        /// dictionaries with an itemDef through Lua. Any other type throws NotImplementedException,
        /// which the callers catch and log.
        /// </summary>
        private byte[] GetValueBytes(object value, SubscribeItemDef itemDef = null, bool needConvertValue = true)
        {
            var mt = new MemoryStream();
            var bw = new BinaryWriter(mt);
            var hlp = ((global::Controllers.Configuration.ControllerConfig)_manager.ControllerConfiguration).BinaryWriter;
            Type valueType = value.GetType();
            if (valueType == typeof(bool)) { bw.Write((bool)value); }
            else if (valueType.IsPrimitive || valueType == typeof(decimal))
            {
                if (needConvertValue) bw.Write(ConversionUtils.Convert<double>(value));
                else
                    hlp.Write(bw, value, null, false);
            }
            else if (valueType == typeof(DateTime)) { bw.Write(((DateTime)value).DateTimeToFILETIMELong()); }
            else if (valueType == typeof(TimeSpan)) { bw.Write(((TimeSpan)value).TotalMilliseconds); }
            else if (valueType == typeof(string)) { hlp.Write(bw, (string)value, false); }
            else if (value is System.Collections.IDictionary && itemDef != null) 
            {
                var data = WriteComplexData(value, itemDef);
                // A null result from Lua writes nothing, so the returned array is empty.
                if (data != null) bw.Write(data);
            }
            else throw new NotImplementedException(String.Format("Запись {0} (тип {1}) не подерживается для ItemDef={2}", value, valueType, itemDef));
            // The position after writing equals the byte count; for a bool, count is 1. The stream
            // is rewound so that exactly those bytes are read back.
            var count = (int)bw.Seek(0, SeekOrigin.Current);
            bw.Seek(0, SeekOrigin.Begin);
            var br = new BinaryReader(mt);
            var data1 = br.ReadBytes(count);
            bw.Seek(0, SeekOrigin.Begin);
            return data1;
        }

        /// <summary>
        /// GetVarInfo's first result is the native size of the item's data; a size of 0 returns an
        /// empty array. Lua's WriteVarValue fills an unmanaged buffer of that size, which is then
        /// copied out. The buffer, the pointer userdata and the converted Lua value are released in
        /// finally on every path, and an error is logged and returns null.
        /// </summary>
        private byte[] WriteComplexData(object value, SubscribeItemDef itemDef)
        {
            var pathInItem = ComplexDataExchangeProtocol.TranslitePath(itemDef.PathInItem);
            var size = Convert.ToInt32(_funcGetVarInfo.Call(itemDef.ItemId, pathInItem)[0]);
            if (size == 0) return new byte[0];
            var luaValue = ConvertToLuaValue(value);
            var ptr = Marshal.AllocCoTaskMem(size);
            var localData = Lua.CreateUserData(ptr);
            try
            {
                _funcWriteVarValue.Call(itemDef.ItemId, pathInItem, localData, luaValue);
                int p = Lua.StackPos;
                var data = new byte[size];
                Marshal.Copy(ptr, data, 0, size);
                return data;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
                localData.Dispose();
                if (luaValue is LuaTable)
                    DisposeTable((LuaTable)luaValue);
                else if (luaValue is LuaUserData)
                    ((LuaUserData)luaValue).Dispose();
            }

            return null;
        }

        /// <summary>
        /// Each record is the manager's command bytes, an int32 length, one flag byte and the
        /// payload. Writing stops at the first value that does not fit, and canWrite is set to
        /// false. Items whose type is unknown or whose encoding fails are added to writtenDatas but
        /// not counted. The return value counts only records actually written.
        /// </summary>
        public int WriteData(BinaryWriter writer, IEnumerable<ComplexData> datas, int maxSize, List<ComplexData> writtenDatas, ref bool canWrite)
        {
            var cnt = 0;
            foreach (var value in datas)
            {
                int hash;
                if (!_manager.TryGetItemDefHash(value.ItemDef, out hash))
                {
                    TimedTrace.WriteTimedAndShow("Невозможно записать {0}, так как тип не описан", value);
                    writtenDatas.Add(value);
                    continue;
                }
                byte[] data;
                try
                {
                    data = GetValueBytes(value.Value, value.ItemDef, value.NeedConvertValue);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteTimedAndShow("Ошибка записи {0} (Id={1}) : {2}", value.Value, value.ItemDef.ItemId, ex.Message);
                    writtenDatas.Add(value);
                    continue;
                }
                var count = data.Length;
                if (writer.Seek(0, SeekOrigin.Current) + 2 + count > maxSize)
                {
                    canWrite = false;
                    // A value too large even as the first entry is reported and still added to
                    // writtenDatas.
                    if (writtenDatas.Count != 0) break;
                    TimedTrace.WriteTimedAndShow("Невозможно записать {0}, так как размер {1} превышает максимальный {2}", value, count, maxSize);
                    writtenDatas.Add(value);
                    break;
                }

                writer.Write(_manager.GetItemDefCommandBytes(value.ItemDef, hash));
                writer.Write(count);
                // The flag byte is 1 when blocked; otherwise it is WriteOp shifted left by one, so
                // WriteOp 2 gives 4.
                writer.Write((byte)(value.IsBlocked ? 1 : ((byte)value.WriteOp) << 1));
                writer.Write(data);
                cnt++;
                writtenDatas.Add(value);
            }
            return cnt;
        }

        /// <summary>
        /// GetVarInfo's second result is the hash, and nil means the item's type is not described.
        /// Exceptions are logged and also return false with a hash of 0.
        /// </summary>
        public bool TryGetItemDefHash(SubscribeItemDef itemDef, out int hash)
        {
            try
            {
                var pathInItem = ComplexDataExchangeProtocol.TranslitePath(itemDef.PathInItem);
                var values = _funcGetVarInfo.Call(itemDef.ItemId, pathInItem);
                var hashObj = values[1];
                if (hashObj == null)
                { 
                    hash = 0; return false; 
                }
                hash = Convert.ToInt32(hashObj);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, itemDef);
                hash = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each call is written as a zero byte, the command bytes and an int16 parameter count.
        /// Each parameter follows as its transliterated name, an int32 zero hash, an int32 length
        /// and the value bytes. The 20-byte room check is made once per call, not per parameter.
        /// The return value is the number of calls written.
        /// </summary>
        public short WritePouCalls(BinaryWriter writer, IEnumerable<PouCallData> callDatas, int maxSize, List<PouCallData> writtenDatas, ref bool canWrite)
        {
            short cnt = 0;

            foreach (var value in callDatas)
            {
                int hash;
                if (!TryGetItemDefHash(value.ItemDef, out hash))
                {
                    TimedTrace.WriteTimedAndShow("Невозможно записать {0}, так как тип не описан", value);
                    writtenDatas.Add(value);
                    continue;
                }
                if (writer.Seek(0, SeekOrigin.Current) + 20 > maxSize)
                {
                    canWrite = false;
                    break;
                }
                writer.Write((byte)0);
                writer.Write(_manager.GetItemDefCommandBytes(value.ItemDef, hash));
                // The position of the count is remembered so that it can be overwritten later.
                var countPos = writer.Seek(0, SeekOrigin.Current);
                writer.Write((short)(value.Params == null ? 0 : value.Params.Count));
                short writtenParams = 0;
                if (value.Params != null)
                {
                    foreach (var param in value.Params)
                    {
                        const int paramHash = 0;
                        byte[] data;
                        try
                        {
                            data = GetValueBytes(param.Value);
                        }
                        catch (Exception ex)
                        {
                            TimedTrace.WriteTimedAndShow("Ошибка записи значения {0} (Параметр={1}) : {2}", param.Value, param.Name, ex.Message);
                            // A failed parameter is skipped; the parameter count is corrected
                            // after the loop.
                            writtenDatas.Add(value);
                            continue;
                        }
                        ((global::Controllers.Configuration.ControllerConfig)_manager.ControllerConfiguration).BinaryWriter.Write(writer, ComplexDataExchangeProtocol.TranslitePath(param.Name), false);
                        writer.Write(paramHash);
                        writer.Write(data.Length);
                        writer.Write(data);
                        writtenParams++;
                    }
                    // When some parameters failed, the count is patched in place and the writer
                    // returns to the end. For example, 3 parameters with one failure rewrite the
                    // count as 2.
                    if (writtenParams != value.Params.Count)
                    {
                        var endPos = writer.Seek(0, SeekOrigin.Current);
                        writer.Seek((int)countPos, SeekOrigin.Begin);
                        writer.Write(writtenParams);
                        writer.Seek((int)endPos, SeekOrigin.Begin);
                    }
                }
                cnt++;
                writtenDatas.Add(value);
            }
            return cnt;
        }

        /// <summary>
        /// The functions are released before the interpreter. Lua is set to null, so a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Lua != null)
            {
                if (_funcReadVarValuesFromSub != null) _funcReadVarValuesFromSub.Dispose();
                if (_funcAddVarsForRead != null) _funcAddVarsForRead.Dispose();
                if (_funcWriteVarValue != null) _funcWriteVarValue.Dispose();
                if (_funcGetVarInfo != null) _funcGetVarInfo.Dispose();
                Lua.Dispose();
                Lua = null;
            }
        }
    }
}
