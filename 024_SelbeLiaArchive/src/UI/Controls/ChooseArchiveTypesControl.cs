using System;
using System.Windows.Forms;
using SelbeLia.Common;
using SelbeLia.Common.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Archive.UI.Controls
{
    /// <summary>
    /// Выбор типов переменных, которые архивируются в объекте: маска типов (бит на тип объекта),
    /// которую читает страница архивирования переменной (PropID.Archives.ArchiveObjectTypesMask).
    /// </summary>
    public class ChooseArchiveTypesControl : UserControl
    {
        private const uint AllTypes = 0xFFFFu;

        private static readonly EObjectType[] Types = { EObjectType.otFBPin, EObjectType.otFBPout, EObjectType.otValue, EObjectType.otCommand };
        private static readonly string[] TypeNames = { "Входы", "Выходы", "Значения", "Команды" };

        private readonly GroupBox _groupBox;
        private readonly CheckedListBox _listTypes;
        private uint _mask = AllTypes;
        private bool _loading;

        public event EventHandler Changed;

        public ChooseArchiveTypesControl()
        {
            _groupBox = new GroupBox { Dock = DockStyle.Fill, Text = "Архивировать" };
            _listTypes = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            _listTypes.Items.AddRange(TypeNames);
            _listTypes.ItemCheck += OnItemCheck;
            _groupBox.Controls.Add(_listTypes);
            Controls.Add(_groupBox);
        }

        /// <summary>
        /// Без объекта: все типы выбраны.
        /// </summary>
        public void Init(bool inRuntime)
        {
            Show(AllTypes, inRuntime);
        }

        public void LoadFromProperties(INumPropertiesHlp properties, bool inRuntime)
        {
            Show(properties.GetProperty<uint>(CatID.Archive, (int)PropID.Archives.ArchiveObjectTypesMask, true, AllTypes), inRuntime);
        }

        public void SaveToProperties(INumPropertiesHlp properties)
        {
            properties.SetProperty(CatID.Archive, (int)PropID.Archives.ArchiveObjectTypesMask, _mask);
        }

        private void Show(uint mask, bool inRuntime)
        {
            _loading = true;
            _mask = mask;
            for (int i = 0; i < Types.Length; i++)
                _listTypes.SetItemChecked(i, (mask & (1u << (int)Types[i])) != 0);
            _listTypes.Enabled = !inRuntime;
            _loading = false;
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_loading)
                return;
            uint bit = 1u << (int)Types[e.Index];
            _mask = e.NewValue == CheckState.Checked ? _mask | bit : _mask & ~bit;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
