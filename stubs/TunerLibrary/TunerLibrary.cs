/*
 * Stand-in for the native tuner device library that 003 calls (a device library not to be had
 * here). It holds only the members 003 uses: the device and channel list structs, and the lock key
 * release, which clears the lock that the stand-in device holds so a run can see that it happened.
 */
public struct valtarix_device_t
{
    /// <summary>The lock key the tuner is held with; 0 when it is free.</summary>
    public uint lockkey;
}

public struct valtarix_channel_list_t
{
}

public static class TunerLibrary
{
    public static unsafe void valtarix_device_tuner_lockkey_release(valtarix_device_t* hd)
    {
        hd->lockkey = 0;
    }
}
