/*
 * Owns a native channel list and frees it through TunerLibrary on explicit Dispose.
 */
using System;
using Microsoft.Win32;
using Microsoft.MediaCenter.Guide;
using Microsoft.MediaCenter.Store;

namespace valtarix
{
    public class TWmcSync : IDisposable
    {
        protected unsafe valtarix_channel_list_t* FrequencyToChannelList;
        protected virtual unsafe void Dispose(Boolean Disposing)
        {
            // A call with Disposing false does nothing, so the list is freed only on the Dispose()
            // path.
            if (Disposing)
            {
                TunerLibrary.valtarix_channel_list_destroy(FrequencyToChannelList);
                return;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
