/*
 * Holds the state behind one channels tab: the tab page, chosen device, channel map strings,
 * native channel list pointers, grid sort settings and a private data set.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace valtarix
{
	public class InstallFormChannelsState
	{
		public TabPage TabPage;

		public string SourceType;

		public string SourceName;

		public string SeletedDevice;

		public string RemapMode;

		public string ChannelmapNative;

		public string ChannelmapNativeScanGroup;

		public string ChannelmapRemapTrigger;

		public unsafe valtarix_channel_list_t* ChannelListNativeScanGroup;

		public unsafe valtarix_channel_list_t* ChannelListRemapTrigger;

		public DataGridViewColumn SortDataColumn;

		public DataGridViewColumn SortViewColumn;

		public ListSortDirection SortDirection;

		public int UpdateState;

		public DataSet DataSet;

		public unsafe InstallFormChannelsState(string SourceType, string SourceName, DataSet RefDataSet)
		{
			TabPage = new TabPage(SourceName);
			// The Tag points back to this object, so code holding only the TabPage can reach its
			// state.
			TabPage.Tag = this;
			this.SourceType = SourceType;
			this.SourceName = SourceName;
			// DataSet.Clone copies the reference schema without its rows, so each tab starts with
			// empty tables of the same layout.
			DataSet = RefDataSet.Clone();
			SeletedDevice = null;
			RemapMode = "";
			ChannelmapNative = null;
			ChannelmapNativeScanGroup = null;
			ChannelmapRemapTrigger = null;
			ChannelListNativeScanGroup = null;
			ChannelListRemapTrigger = null;
			SortDataColumn = null;
			SortViewColumn = null;
			SortDirection = ListSortDirection.Ascending;
		}
	}
}
