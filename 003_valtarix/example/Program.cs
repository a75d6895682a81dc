using System;
using System.Data;
using System.Windows.Forms;
using valtarix;

namespace InuseExample
{
    /// <summary>
    /// Plays the tuner install program's part: asks about a locked tuner with InuseForm, releasing
    /// its lock key on Override, and builds the state of one channel tab.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static unsafe void Main()
        {
            valtarix_device_t device = new valtarix_device_t { lockkey = 0x2a5c11 };
            using (InuseForm form = new InuseForm())
            {
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.Ignore)
                {
                    form.LockkeyRelease(&device);
                }
                Console.WriteLine("InuseForm: {0}, tuner lock key {1}", result, device.lockkey == 0 ? "released" : "held");
            }

            DataSet channels = new DataSet("Channels");
            DataTable table = channels.Tables.Add("Channel");
            table.Columns.Add("Number", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("2.1", "KTWO");
            table.Rows.Add("5.1", "KFIV");

            InstallFormChannelsState state = new InstallFormChannelsState("Antenna", "Antenna 1", channels);
            Console.WriteLine("Tab \"{0}\" (Tag is its state: {1}); tables {2}, rows {3}; remap mode \"{4}\"; sort {5}",
                state.TabPage.Text, state.TabPage.Tag == state, state.DataSet.Tables.Count,
                state.DataSet.Tables["Channel"].Rows.Count, state.RemapMode, state.SortDirection);
            using (Form tabs = new Form { Text = "Channels" })
            {
                TabControl control = new TabControl { Dock = DockStyle.Fill };
                control.TabPages.Add(state.TabPage);
                tabs.Controls.Add(control);
                tabs.ShowDialog();
            }
        }
    }
}
