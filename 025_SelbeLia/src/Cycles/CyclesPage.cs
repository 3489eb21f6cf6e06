/*
 * Shows cycle statistics in a read-only grid bound at load to an array taken from the runtime's
 * statistic data. A one-second timer repaints the grid while the checkbox is ticked; unticking
 * stops the timer and shows a manual refresh button. The grid is never rebound, so its rows stay
 * as they were at load.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using SelbeLia.Hlp;
using SelbeLia.RT;

namespace SelbeLia.Cycles
{
    [Guid("1FF382E4-C53C-4cd7-94FF-7BB5E3E792B6")]
    [ComVisible(true)]
    [SelbeLia.Common.PropPage.PropPage("Статистика", "NoDesign Local")]
    public partial class CyclesPage : SelbeLia.Common.PropPage.MSPropPage
    {
        private void CyclesPage_Load(object sender, System.EventArgs e)
        {
            // The column names must match property names of the bound element type; the Columns
            // indexer yields null for an unknown name.
            _dataGridView.DataSource = RTManager.Instance.RTCycles.Statistic.Data.ToArray();
            _dataGridView.Columns["Description"].DisplayIndex = 0;
            _dataGridView.Columns["Period"].DisplayIndex = 1;
            _dataGridView.Columns["Average"].DisplayIndex = 2;
            _dataGridView.Columns["Min"].DisplayIndex = 3;
            _dataGridView.Columns["Max"].DisplayIndex = 4;
            _dataGridView.Columns["WorkTime"].DisplayIndex = 5;
            _dataGridView.Columns["CurrentOperation"].DisplayIndex = 6;
            _dataGridView.Columns["BusyTime"].DisplayIndex = 7;
            
            _timer.Start();
        }

        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both settings follow the one checkbox, so the button is visible exactly when
            // automatic repainting is off.
            _timer.Enabled = _checkBox.Checked;            
            _buttonUpdate.Visible = !_checkBox.Checked;
        }

        private void _buttonUpdate_Click(object sender, System.EventArgs e)
        {
            _dataGridView.Refresh();
        }
    }
}
