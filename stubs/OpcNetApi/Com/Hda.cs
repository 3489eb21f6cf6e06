// Stands in for OpcNetApi.Com.dll (OpcCom.Hda.Server): the HDA client over a server object that
// implements the OPC HDA COM interfaces (OpcRcw.Hda IOPCHDA_Server, IOPCHDA_SyncRead, IOPCHDA_SyncUpdate).
// Those interfaces and their structures are declared by the program's own interop assemblies, so this
// wrapper reaches them by name through the object's interface map (as a late-bound COM client would)
// and reads the returned OPCHDA_ITEM buffers itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Opc;
using Opc.Hda;

namespace OpcCom.Hda
{
    public class Server : IDisposable
    {
        private const string RcwNamespace = "OpcRcw.Hda.";

        private object m_server;
        private readonly bool m_releaseServer;

        public Server(object server, bool releaseServer)
        {
            m_server = server ?? throw new ArgumentNullException(nameof(server));
            m_releaseServer = releaseServer;
        }

        /// <summary>Gets the server handles of the items (IOPCHDA_Server.GetItemHandles).</summary>
        public IdentifiedResult[] CreateItems(ItemIdentifier[] items)
        {
            object[] args = { items.Length, items.Select(i => i.ItemName).ToArray(), new int[items.Length], null, null };
            Call("IOPCHDA_Server", "GetItemHandles", args);
            int[] handles = ReadInts((IntPtr)args[3], items.Length);
            int[] errors = ReadInts((IntPtr)args[4], items.Length);
            var results = new IdentifiedResult[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                results[i] = new IdentifiedResult(items[i], errors[i] == 0 ? ResultID.S_OK : new ResultID("0x" + errors[i].ToString("X8")));
                if (errors[i] == 0)
                    results[i].ServerHandle = handles[i];
            }
            return results;
        }

        /// <summary>Releases the server handles of the items (IOPCHDA_Server.ReleaseItemHandles).</summary>
        public void ReleaseItems(ItemIdentifier[] items)
        {
            object[] args = { items.Length, ServerHandles(items), null };
            Call("IOPCHDA_Server", "ReleaseItemHandles", args);
            Marshal.FreeCoTaskMem((IntPtr)args[2]);
        }

        /// <summary>Reads the stored values of the items (IOPCHDA_SyncRead.ReadRaw).</summary>
        public ItemValueCollection[] ReadRaw(Time startTime, Time endTime, int maxValues, bool includeBounds, ItemIdentifier[] items)
        {
            MethodInfo method = Method("IOPCHDA_SyncRead", "ReadRaw");
            ParameterInfo[] parameters = method.GetParameters();
            object[] args =
            {
                NewTime(parameters[0], startTime), NewTime(parameters[1], endTime), maxValues, includeBounds ? 1 : 0,
                items.Length, ServerHandles(items), null, null
            };
            Invoke(method, args);
            return ReadItems((IntPtr)args[6], (IntPtr)args[7], items, 1);
        }

        /// <summary>
        /// Reads the aggregate of each item over resampleInterval seconds (0: the whole span)
        /// (IOPCHDA_SyncRead.ReadProcessed). Each value carries the start and the end of its interval.
        /// </summary>
        public ItemValueCollection[] ReadProcessed(Time startTime, Time endTime, decimal resampleInterval, Item[] items)
        {
            MethodInfo method = Method("IOPCHDA_SyncRead", "ReadProcessed");
            ParameterInfo[] parameters = method.GetParameters();
            object[] args =
            {
                NewTime(parameters[0], startTime), NewTime(parameters[1], endTime),
                NewFileTime(parameters[2].ParameterType, (long)(resampleInterval * TimeSpan.TicksPerSecond)),
                items.Length, ServerHandles(items), items.Select(i => i.AggregateID).ToArray(), null, null
            };
            Invoke(method, args);
            return ReadItems((IntPtr)args[6], (IntPtr)args[7], items, 2);
        }

        /// <summary>Writes the values of the collections (IOPCHDA_SyncUpdate.Insert, or Replace when replace is set).</summary>
        public void Insert(ItemValueCollection[] items, bool replace)
        {
            MethodInfo method = Method("IOPCHDA_SyncUpdate", replace ? "Replace" : "Insert");
            Type fileTimeType = method.GetParameters()[2].ParameterType.GetElementType();
            var handles = new List<int>();
            var times = new List<object>();
            var values = new List<object>();
            var qualities = new List<int>();
            foreach (ItemValueCollection collection in items)
            {
                foreach (ItemValue value in collection)
                {
                    handles.Add(Convert.ToInt32(collection.Item.ServerHandle));
                    times.Add(NewFileTime(fileTimeType, value.Timestamp.ToUniversalTime().ToFileTimeUtc()));
                    values.Add(value.Value);
                    qualities.Add((ushort)value.Quality.GetCode());
                }
            }
            Array fileTimes = Array.CreateInstance(fileTimeType, times.Count);
            for (int i = 0; i < times.Count; i++)
                fileTimes.SetValue(times[i], i);
            object[] args = { handles.Count, handles.ToArray(), fileTimes, values.ToArray(), qualities.ToArray(), null };
            Invoke(method, args);
            Marshal.FreeCoTaskMem((IntPtr)args[5]);
        }

        public void Dispose()
        {
            if (m_server != null && m_releaseServer && Marshal.IsComObject(m_server))
                Marshal.ReleaseComObject(m_server);
            m_server = null;
        }

        private MethodInfo Method(string interfaceName, string methodName)
        {
            if (m_server == null) throw new ObjectDisposedException(GetType().Name);
            Type type = m_server.GetType().GetInterfaces().FirstOrDefault(i => i.FullName == RcwNamespace + interfaceName);
            if (type == null)
                throw new NotSupportedException("The server does not implement " + interfaceName + ".");
            return type.GetMethod(methodName);
        }

        private void Call(string interfaceName, string methodName, object[] args)
        {
            Invoke(Method(interfaceName, methodName), args);
        }

        private void Invoke(MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(m_server, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static int[] ServerHandles(ItemIdentifier[] items)
        {
            return items.Select(i => Convert.ToInt32(i.ServerHandle)).ToArray();
        }

        /// <summary>An OPCHDA_TIME (bString, szTime, ftTime) holding an absolute time.</summary>
        private static object NewTime(ParameterInfo parameter, Time time)
        {
            Type type = parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType;
            object result = Activator.CreateInstance(type);
            FieldInfo ftTime = type.GetField("ftTime");
            ftTime.SetValue(result, NewFileTime(ftTime.FieldType, time.AbsoluteTime.ToUniversalTime().ToFileTimeUtc()));
            return result;
        }

        /// <summary>An OPCHDA_FILETIME (dwLowDateTime, dwHighDateTime) holding a FILETIME count.</summary>
        private static object NewFileTime(Type type, long value)
        {
            object result = Activator.CreateInstance(type);
            type.GetField("dwLowDateTime").SetValue(result, unchecked((int)value));
            type.GetField("dwHighDateTime").SetValue(result, (int)(value >> 32));
            return result;
        }

        private static int[] ReadInts(IntPtr buffer, int count)
        {
            var result = new int[count];
            if (buffer != IntPtr.Zero)
            {
                Marshal.Copy(buffer, result, 0, count);
                Marshal.FreeCoTaskMem(buffer);
            }
            return result;
        }

        /// <summary>
        /// Reads the OPCHDA_ITEM array (hClient, haAggregate, dwCount, then the timestamp, quality and
        /// value buffers, packed by 4) and frees what the server allocated; timestampsPerValue is 2 where
        /// each value carries its interval's start and end.
        /// </summary>
        private static ItemValueCollection[] ReadItems(IntPtr itemValues, IntPtr errors, ItemIdentifier[] items, int timestampsPerValue)
        {
            int itemSize = 12 + 3 * IntPtr.Size;
            int[] codes = ReadInts(errors, items.Length);
            var results = new ItemValueCollection[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                results[i] = new ItemValueCollection(items[i]);
                IntPtr item = itemValues + itemSize * i;
                int count = Marshal.ReadInt32(item, 8);
                IntPtr times = Marshal.ReadIntPtr(item, 12);
                IntPtr qualities = Marshal.ReadIntPtr(item, 12 + IntPtr.Size);
                IntPtr values = Marshal.ReadIntPtr(item, 12 + 2 * IntPtr.Size);
                if (codes[i] == 0)
                {
                    for (int j = 0; j < count; j++)
                    {
                        IntPtr variant = values + j * VariantSize;
                        results[i].Add(new ItemValue
                        {
                            Timestamp = DateTime.FromFileTimeUtc(Marshal.ReadInt64(times, 8 * j * timestampsPerValue)),
                            Quality = new Opc.Da.Quality(unchecked((short)Marshal.ReadInt32(qualities, 4 * j))),
                            Value = Marshal.GetObjectForNativeVariant(variant)
                        });
                        VariantClear(variant);
                    }
                }
                Marshal.FreeCoTaskMem(times);
                Marshal.FreeCoTaskMem(qualities);
                Marshal.FreeCoTaskMem(values);
            }
            Marshal.FreeCoTaskMem(itemValues);
            return results;
        }

        private static readonly int VariantSize = 8 + 2 * IntPtr.Size;

        /// <summary>Frees what a VARIANT holds (a BSTR of a string value); the values read here are copies.</summary>
        private static void VariantClear(IntPtr variant)
        {
            const short VT_BSTR = 8;
            if (Marshal.ReadInt16(variant) == VT_BSTR)
                Marshal.FreeBSTR(Marshal.ReadIntPtr(variant, 8));
            Marshal.WriteInt16(variant, 0);
        }
    }
}
