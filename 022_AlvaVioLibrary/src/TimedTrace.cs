using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace AlvaVio.Library
{
    /// <summary>
    /// Протокол программы: строки с отметкой времени и потока, записываемые в System.Diagnostics.Trace
    /// (ApplicationHlp подключает к нему файл sys_log).
    /// </summary>
    public static class TimedTrace
    {
        /// <summary>
        /// Показ сообщения пользователю для методов ...AndShow и WriteException(true, ...);
        /// пока не задан, сообщение только пишется в протокол.
        /// </summary>
        public static Action<string> ShowMessageDelegate;

        private class CategoryState
        {
            public bool Status = true;
            public bool Traced;
        }

        private class SourceComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
            int IEqualityComparer<object>.GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        private static readonly Dictionary<object, Dictionary<string, CategoryState>> s_sources =
            new Dictionary<object, Dictionary<string, CategoryState>>(new SourceComparer());

        private static string Timed(string message)
        {
            var thread = Thread.CurrentThread;
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}{2}] {3}", DateTime.Now, thread.ManagedThreadId,
                string.IsNullOrEmpty(thread.Name) ? "" : ":" + thread.Name, message);
        }

        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0 || format == null)
                return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + CollectionUtils.GetArrayString(args);
            }
        }

        private static void Show(string message)
        {
            var show = ShowMessageDelegate;
            if (show != null)
                show(message);
        }

        public static void Write(params object[] args)
        {
            Trace.WriteLine(Timed(CollectionUtils.GetArrayString(args, 0, " ")));
        }

        public static void WriteTimed(string format, params object[] args)
        {
            Trace.WriteLine(Timed(Format(format, args)));
        }

        public static void WriteTimedAndShow(string format, params object[] args)
        {
            var message = Format(format, args);
            Trace.WriteLine(Timed(message));
            Show(message);
        }

        public static void WriteTimedWithStack(string format, params object[] args)
        {
            Trace.WriteLine(Timed(Format(format, args) + Environment.NewLine + Environment.StackTrace));
        }

        public static void WriteTimedWithStackAndShow(string format, params object[] args)
        {
            var message = Format(format, args);
            Trace.WriteLine(Timed(message + Environment.NewLine + Environment.StackTrace));
            Show(message);
        }

        public static void WriteException(Exception ex)
        {
            WriteException(false, ex);
        }

        public static void WriteException(Exception ex, params object[] args)
        {
            WriteException(false, ex, args);
        }

        /// <summary>
        /// Пишет исключение со всеми вложенными и переданными значениями; show показывает его текст.
        /// </summary>
        public static void WriteException(bool show, Exception ex, params object[] args)
        {
            var sb = new StringBuilder("!Exception");
            if (args != null && args.Length > 0)
                sb.Append(" (").Append(CollectionUtils.GetArrayString(args)).Append(")");
            sb.Append(" : ").Append(ex);
            Trace.WriteLine(Timed(sb.ToString()));
            if (show && ex != null)
                Show(ex.Message);
        }

        /// <summary>
        /// Исключение источника по категории (например, состояние связи): пока статус категории false,
        /// пишется только первое исключение, следующие пропускаются до SetCategoryStatusForSource(..., true).
        /// </summary>
        public static void WriteException(object source, string category, Exception ex, params object[] args)
        {
            bool write;
            lock (s_sources)
            {
                var state = GetState(source, category);
                write = state.Status || !state.Traced;
                if (!state.Status)
                    state.Traced = true;
            }
            if (write)
                WriteException(false, ex, args);
        }

        public static void SetCategoryStatusForSource(object source, string category, bool status)
        {
            lock (s_sources)
            {
                var state = GetState(source, category);
                if (status)
                    state.Traced = false;
                state.Status = status;
            }
        }

        /// <summary>
        /// true, пока исключения источника по категории пишутся в протокол.
        /// </summary>
        public static bool GetCategoryStatus(object source, string category)
        {
            lock (s_sources)
            {
                var state = GetState(source, category);
                return state.Status || !state.Traced;
            }
        }

        public static void ResetSources()
        {
            lock (s_sources)
                s_sources.Clear();
        }

        /// <summary>
        /// Отмечает в протоколе начало записи (запуск или перезапуск лога).
        /// </summary>
        public static void Restart()
        {
            var process = Process.GetCurrentProcess();
            WriteTimed("Start {0} (pid={1}) {2}", process.ProcessName, process.Id, Environment.CommandLine);
        }

        private static CategoryState GetState(object source, string category)
        {
            Dictionary<string, CategoryState> categories;
            if (!s_sources.TryGetValue(source, out categories))
                s_sources[source] = categories = new Dictionary<string, CategoryState>();
            CategoryState state;
            if (!categories.TryGetValue(category, out state))
                categories[category] = state = new CategoryState();
            return state;
        }
    }
}
