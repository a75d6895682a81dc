using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using valtarix;

namespace Tests
{
    public class TunerTests
    {
        /// <summary>Shows InuseForm as the install program does, clicks a button, and releases on Override.</summary>
        private static unsafe (DialogResult result, uint lockkey, string message) Answer(string button)
        {
            (DialogResult, uint, string) outcome = default;
            var ui = new Thread(() =>
            {
                valtarix_device_t device = new valtarix_device_t { lockkey = 0x1234 };
                using (var form = new InuseForm())
                {
                    form.Shown += (sender, e) => ((Button)form.Controls[button]).PerformClick();
                    DialogResult result = form.ShowDialog();
                    if (result == DialogResult.Ignore)
                    {
                        form.LockkeyRelease(&device);
                    }
                    outcome = (result, device.lockkey, form.Text + ": " + form.Controls["MessageText"].Text);
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.IsTrue(ui.Join(30000), "the dialog did not close");
            return outcome;
        }

        [Test]
        public void OverrideReleasesTheLockKey()
        {
            var (result, lockkey, message) = Answer("OverrideBtn");
            Assert.AreEqual(DialogResult.Ignore, result);
            Assert.AreEqual(0u, lockkey);
            Assert.AreEqual("ValtaRix Tuner In Use: ERROR: Resource locked by 000.000.000.000", message);
        }

        [Test]
        public void CancelLeavesTheLockHeld()
        {
            var (result, lockkey, _) = Answer("CancelBtn");
            Assert.AreEqual(DialogResult.Cancel, result);
            Assert.AreEqual(0x1234u, lockkey);
        }

        [Test]
        public unsafe void ChannelTabStateStartsFromTheSharedSchema()
        {
            var shared = new DataSet();
            DataTable table = shared.Tables.Add("Channel");
            table.Columns.Add("Number", typeof(string));
            table.Rows.Add("2.1");

            var state = new InstallFormChannelsState("Antenna", "Antenna 1", shared);
            Assert.AreEqual("Antenna 1", state.TabPage.Text);
            Assert.AreSame(state, state.TabPage.Tag);
            Assert.AreEqual("Number", state.DataSet.Tables["Channel"].Columns[0].ColumnName);
            Assert.AreEqual(0, state.DataSet.Tables["Channel"].Rows.Count);
            Assert.AreEqual(1, shared.Tables["Channel"].Rows.Count);
            Assert.AreEqual("", state.RemapMode);
            Assert.IsNull(state.ChannelmapNative);
            Assert.IsTrue(state.ChannelListNativeScanGroup == null && state.ChannelListRemapTrigger == null);
            Assert.AreEqual(ListSortDirection.Ascending, state.SortDirection);
        }
    }
}
