using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// Письмо через Simple MAPI (mapi32.dll, Windows): почтовый клиент показывает письмо пользователю перед
    /// отправкой.
    /// </summary>
    public class MAPI
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;

        private readonly List<string> _recipients = new List<string>();

        public void AddRecipientTo(string address)
        {
            _recipients.Add(address);
        }

        /// <summary>
        /// Открыть письмо в почтовом клиенте; возвращает код результата MAPI (0 - успешно).
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            var recipSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            var recipients = Marshal.AllocHGlobal(recipSize * Math.Max(_recipients.Count, 1));
            try
            {
                for (var i = 0; i < _recipients.Count; i++)
                {
                    var recip = new MapiRecipDesc { recipClass = MAPI_TO, name = _recipients[i], address = "SMTP:" + _recipients[i] };
                    Marshal.StructureToPtr(recip, new IntPtr(recipients.ToInt64() + i * recipSize), false);
                }
                var message = new MapiMessage { subject = subject, noteText = body, recipCount = _recipients.Count, recips = recipients };
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                for (var i = 0; i < _recipients.Count; i++)
                    Marshal.DestroyStructure(new IntPtr(recipients.ToInt64() + i * recipSize), typeof(MapiRecipDesc));
                Marshal.FreeHGlobal(recipients);
            }
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }
    }
}
