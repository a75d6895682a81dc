/*
 * Keeps a three-level tree of devices, inputs and tuners, each level holding a native handle, its
 * own name and a Discovered flag. TValtaRixDeviceList holds devices keyed by DeviceID, each device
 * holds inputs keyed by first tuner index, and each input holds tuners keyed by tuner index, with
 * a ReaderWriterLock at every level. A walk over any level starts with a First call and must end
 * with the matching IterateComplete, which clears the enumeration field and releases the writer
 * lock. A detection pass first clears every flag, lets the detect steps set them again, and then
 * removes and disposes tuners, inputs and devices that nothing flagged. TApplicationSource is a
 * separate record of per-application source settings.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace valtarix
{
    /// <summary>
    /// One tuner of an input, named "&lt;device name&gt;-&lt;tuner index&gt;", with one flag for
    /// each way it was found during detection.
    /// </summary>
    public class TValtaRixDeviceTuner : IDisposable
    {
        public string Name;
        public TValtaRixDevice Device;
        public TValtaRixDeviceInput Input;
        public uint TunerIndex;
        public string RegistryKey;
        public bool Discovered;
        public bool RegRegistered;
        public bool BDARegistered;
        public bool DRIBDARegistered;
        /// <summary>
        /// Native handle created in the constructor and released only by Dispose(true).
        /// </summary>
        unsafe public valtarix_device_t* Handle;

        public unsafe TValtaRixDeviceTuner(TValtaRixDevice Device, TValtaRixDeviceInput Input, uint TunerIndex)
        {
            this.Device = Device;
            this.Input = Input;
            this.TunerIndex = TunerIndex;

            // For example, device name "1012ABCD" with TunerIndex 3 gives "1012ABCD-3".
            string TunerName = string.Format("{0}-{1:D}", Device.Name, TunerIndex);
            Name = TunerName;
            // The key is built from the same name, so it matches the registry path that
            // GetFirmwareModelInternal reads for tuner 0.
            RegistryKey = string.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\Bririfen\\ValtaRix\\Tuners\\{0}", TunerName);

            // All four flags start false, so a tuner stays only if a detect step sets one of them
            // before cleanup runs.
            Discovered = false;
            RegRegistered = false;
            BDARegistered = false;
            DRIBDARegistered = false;

            // Each tuner opens its own native handle for the device ID and its own tuner index.
            Handle = valtarix.valtarix_device_create(Device.DeviceID, 0, TunerIndex, valtarix.dbg);
        }

        /// <summary>
        /// The native handle is destroyed only on the explicit Dispose path; with Disposing false
        /// nothing is released.
        /// </summary>
        unsafe protected virtual void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                valtarix.valtarix_device_destroy(Handle);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class TValtaRixDeviceInput : IDisposable 
    {
        public string Name;
        public TValtaRixDevice Device;
        /// <summary>
        /// Counts tuners created by AddTuner for a new index; a repeat index does not add to it.
        /// </summary>
        public uint TunerCount;
        public uint FirstTunerIndex;
        public bool Discovered;
        unsafe public valtarix_device_t* Handle;
        /// <summary>
        /// Guards TunerList; the walk methods and AddTuner and RemoveTuner all take the writer
        /// lock.
        /// </summary>
        protected ReaderWriterLock Lock;
        protected Dictionary<uint, TValtaRixDeviceTuner> TunerList;
        /// <summary>
        /// Holds the state of an open tuner walk; null when no walk is open.
        /// </summary>
        protected ValueType TunerEnum;

        /// <summary>
        /// FirstTunerIndex is both this input's key in the device's InputList and the tuner index
        /// passed to its native handle.
        /// </summary>
        public unsafe TValtaRixDeviceInput(TValtaRixDevice Device, bool MultipleInputs, uint FirstTunerIndex)
        {
            this.Device = Device;
            TunerCount = 0;
            this.FirstTunerIndex = FirstTunerIndex;
            // With several inputs on one device, each input name gets its first tuner index, for
            // example "1012ABCD-2"; a single input simply takes the device name.
            if (MultipleInputs)
            {
                Name = string.Format("{0}-{1:D}", Device.Name, FirstTunerIndex);
            }
            else
            {
                Name = Device.Name;
            }
            Discovered = false;
            Lock = new ReaderWriterLock();
            TunerList = new Dictionary<uint, TValtaRixDeviceTuner>();
            TunerEnum = null;
            Handle = valtarix.valtarix_device_create(Device.DeviceID, 0, FirstTunerIndex, valtarix.dbg);
        }

        unsafe protected virtual void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                // The native handle is destroyed before the tuners are removed and disposed.
                valtarix.valtarix_device_destroy(Handle);

                // The walk is ended before RemoveTuner, so the writer lock taken for the walk is
                // released before removal takes it again. A fresh walk is then started for each
                // next tuner until the list is empty.
                TValtaRixDeviceTuner Tuner = TunerFirst();
                TunerIterateComplete();
                if (Tuner != null)
                {
                    do
                    {
                        RemoveTuner(Tuner);
                        Tuner.Dispose();
                        Tuner = TunerFirst();
                        TunerIterateComplete();
                    } while (Tuner != null);
                }
            }
        }

        /// <summary>
        /// Walks the tuners from the first until a name matches exactly; if none does, the walk
        /// runs out and null is returned. The walk is ended in either case before returning.
        /// </summary>
        public TValtaRixDeviceTuner TunerFind(string Name)
        {
            TValtaRixDeviceTuner Tuner = TunerFirst();
            if (Tuner != null)
            {
                do
                {
                    if (Tuner.Name == Name)
                    {
                        break;
                    }
                    Tuner = TunerNext();
                } while (Tuner != null);
            }
            TunerIterateComplete();
            return Tuner;
        }

        /// <summary>
        /// Ends any open tuner walk; when the current thread does not hold the writer lock it does
        /// nothing, so it can be called after a walk that found nothing.
        /// </summary>
        public void TunerIterateComplete()
        {
            if (Lock.IsWriterLockHeld)
            {
                TunerEnum = null;
                Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns the existing tuner for this index, or creates, stores and counts a new one, all
        /// under the writer lock, so two callers with the same index get the same object.
        /// </summary>
        public TValtaRixDeviceTuner AddTuner(uint TunerIndex)
        {
            TValtaRixDeviceTuner Tuner = null;

            Lock.AcquireWriterLock(Timeout.Infinite);

            Tuner = null;
            // TryGetValue leaves Tuner null when the index is absent, which selects the create
            // branch.
            TunerList.TryGetValue(TunerIndex, out Tuner);
            if (Tuner == null)
            {
                Tuner = new TValtaRixDeviceTuner(Device, this, TunerIndex);
                TunerList.Add(TunerIndex, Tuner);
                TunerCount = TunerCount + 1;
            }

            Lock.ReleaseWriterLock();

            return Tuner;
        }

        /// <summary>
        /// Only removes the tuner from the list by its index; the caller still owns it and must
        /// dispose it.
        /// </summary>
        public void RemoveTuner(TValtaRixDeviceTuner Tuner)
        {
            Lock.AcquireWriterLock(Timeout.Infinite);

            TunerList.Remove(Tuner.TunerIndex);

            Lock.ReleaseWriterLock();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class TValtaRixDevice : IDisposable
    {
        public string Name;
        public uint DeviceID;
        public string DeviceAuth;
        public bool Legacy;
        public bool Discovered;
        unsafe public valtarix_device_t* Handle;
        protected ReaderWriterLock Lock;
        protected Dictionary<uint, TValtaRixDeviceInput> InputList;
        /// <summary>
        /// Holds the state of an open input walk; null when no walk is open.
        /// </summary>
        protected ValueType InputEnum;
        /// <summary>
        /// The three Cached fields use null to mean not yet computed.
        /// </summary>
        protected string CachedModel;
        protected string CachedDetectSupportedChannelmaps;
        protected string CachedDetectSupportedTranscodeProfiles;

        /// <summary>
        /// The device also opens its own native handle, using tuner index 0.
        /// </summary>
        public unsafe TValtaRixDevice(uint DeviceID)
        {
            this.DeviceID = DeviceID;
            // The name is the ID as eight upper-case hex digits, for example 0x1012ABCD gives
            // "1012ABCD".
            Name = string.Format("{0:X8}", DeviceID);
            DeviceAuth = "";
            Discovered = false;
            // The legacy flag is fixed here from the ID alone and is not recomputed later.
            Legacy = DetectLegacy(DeviceID);
            Lock = new ReaderWriterLock();
            InputList = new Dictionary<uint, TValtaRixDeviceInput>();
            InputEnum = null;
            CachedModel = null;
            CachedDetectSupportedChannelmaps = null;
            CachedDetectSupportedTranscodeProfiles = null;
            Handle = valtarix.valtarix_device_create(DeviceID, 0, 0, valtarix.dbg);
        }

        unsafe protected virtual void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                valtarix.valtarix_device_destroy(Handle);

                // This drains the input list the same way the tuner list is drained: take the
                // first input, end the walk, then remove and dispose it.
                TValtaRixDeviceInput Input = InputFirst();
                InputIterateComplete();
                if (Input != null)
                {
                    do
                    {
                        RemoveInput(Input);
                        Input.Dispose();
                        Input = InputFirst();
                        InputIterateComplete();
                    }
                    while (Input != null);
                }
            }
        }

        /// <summary>
        /// Walks the inputs until one name matches exactly, and returns null when none does. The
        /// walk is ended before returning either way.
        /// </summary>
        public TValtaRixDeviceInput InputFind(string Name)
        {
            TValtaRixDeviceInput Input = InputFirst();
            if (Input != null)
            {
                do
                {
                    if (Input.Name == Name)
                    {
                        break;
                    }
                    Input = InputNext();
                }
                while (Input != null);
            }
            InputIterateComplete();
            return Input;
        }

        /// <summary>
        /// Ends any open input walk; it does nothing unless the current thread holds the writer
        /// lock.
        /// </summary>
        public void InputIterateComplete()
        {
            if (Lock.IsWriterLockHeld)
            {
                InputEnum = null;
                Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Searches tuners across every input through TunerFirst and TunerNext, so the first match
        /// in walk order wins. TunerIterateComplete closes whatever walks remain open.
        /// </summary>
        public TValtaRixDeviceTuner TunerFind(String Name)
        {
            TValtaRixDeviceTuner Tuner = TunerFirst();
            if (Tuner != null)
            {
                do
                {
                    if (Tuner.Name == Name)
                    {
                        break;
                    }
                    Tuner = TunerNext();
                }
                while (Tuner != null);
            }
            TunerIterateComplete();
            return Tuner;
        }

        /// <summary>
        /// Returns the first tuner of the first input that has one, leaving that input's tuner walk
        /// and this device's input walk open for TunerNext to continue.
        /// </summary>
        public TValtaRixDeviceTuner TunerFirst()
        {
            TValtaRixDeviceInput Input = InputFirst();
            if (Input != null)
            {
                do
                {
                    TValtaRixDeviceTuner Tuner = Input.TunerFirst();
                    if (Tuner != null)
                    {
                        return Tuner;
                    }
                    // An input with no tuners has its tuner walk ended before the next input is
                    // tried.
                    Input.TunerIterateComplete();
                    Input = InputNext();
                }
                while (Input != null);
            }
            return null;
        }

        /// <summary>
        /// The first result is kept, including the "unknown" fallback, so later calls never ask the
        /// hardware or the registry again.
        /// </summary>
        public string GetFirmwareModel()
        {
            if (CachedModel == null)
            {
                CachedModel = GetFirmwareModelInternal();
            }
            return CachedModel;
        }

        /// <summary>
        /// Branch order matters because the tests are substring checks on the model string. A model
        /// containing "dvbtc" must be caught before the separate "dvbc" and "dvbt" branches. The
        /// exact "valtarix_dvbt" model is grouped with the combined terrestrial and cable maps. An
        /// unrecognised model, including "unknown", yields an empty string.
        /// </summary>
        public string GuessSupportedChannelmaps()
        {
            // The model comes from the cached lookup, so an "unknown" model matches none of the
            // branches.
            string Model = GetFirmwareModel();

            // "atsc" is tested first, so a model string that also contains "cablecard" gets the
            // wider ATSC list.
            if (Model.Contains("atsc"))
            {
                return "kr-bcast kr-cable us-bcast us-cable us-hrc us-irc";
            }
            else if (Model.Contains("cablecard"))
            {
                return "kr-cable us-cable us-hrc us-irc";
            }
            else if (Model.Contains("dvbtc") || Model == "valtarix_dvbt")
            {
                return "au-bcast au-cable eu-bcast eu-cable tw-bcast tw-cable";
            }
            else if (Model.Contains("dvbc"))
            {
                return "au-cable eu-cable tw-cable";
            }
            else if (Model.Contains("dvbt"))
            {
                return "au-bcast eu-bcast tw-bcast";
            }
            else if (Model.Contains("isdbt"))
            {
                return "jp-bcast us-bcast";
            }
            return "";
        }

        /// <summary>
        /// Computes the detected channel maps once on the first call and returns the cached string
        /// after that.
        /// </summary>
        public string DetectSupportedChannelmaps()
        {
            if (CachedDetectSupportedChannelmaps == null)
            {
                CachedDetectSupportedChannelmaps = DetectSupportedChannelmapsInternal();
            }
            return CachedDetectSupportedChannelmaps;
        }

        /// <summary>
        /// Only models beginning with "valtarixtc" report transcode profiles. Every other model
        /// gives an empty string.
        /// </summary>
        public string GuessSupportedTranscodeProfiles()
        {
            string Model = GetFirmwareModel();
            // For example, "valtarixtc_x" gives "heavy mobile", while "x_valtarixtc" gives an
            // empty string because the test is a prefix test.
            if (Model.StartsWith("valtarixtc"))
            {
                return "heavy mobile";
            }
            return "";
        }

        /// <summary>
        /// Computed once on the first call and then served from the cache.
        /// </summary>
        public string DetectSupportedTranscodeProfiles()
        {
            if (CachedDetectSupportedTranscodeProfiles == null)
            {
                CachedDetectSupportedTranscodeProfiles = DetectSupportedTranscodeProfilesInternal();
            }
            return CachedDetectSupportedTranscodeProfiles;
        }

        /// <summary>
        /// Returns the input already stored under FirstTunerIndex, or creates and stores one, under
        /// the writer lock. MultipleInputs only affects naming, and only when a new input is
        /// created.
        /// </summary>
        public TValtaRixDeviceInput AddInput(bool MultipleInputs, uint FirstTunerIndex)
        {
            TValtaRixDeviceInput Input = null;

            Lock.AcquireWriterLock(Timeout.Infinite);

            Input = null;
            InputList.TryGetValue(FirstTunerIndex, out Input);
            if (Input == null)
            {
                Input = new TValtaRixDeviceInput(this, MultipleInputs, FirstTunerIndex);
                InputList.Add(FirstTunerIndex, Input);
            }

            Lock.ReleaseWriterLock();

            return Input;
        }

        /// <summary>
        /// Removes by FirstTunerIndex only; disposing the input is left to the caller.
        /// </summary>
        public void RemoveInput(TValtaRixDeviceInput Input)
        {
            Lock.AcquireWriterLock(Timeout.Infinite);
            InputList.Remove(Input.FirstTunerIndex);
            Lock.ReleaseWriterLock();
        }

        /// <summary>
        /// The top twelve bits of the ID select a family, and two families also compare the full ID
        /// against a cut-off. For example 0x1003FFFF has family 0x100 and is below 0x10040000, so
        /// it is legacy, while 0x10040000 is not.
        /// </summary>
        protected bool DetectLegacy(uint DeviceID)
        {
            switch (DeviceID >> 20)
            {
                case 0x100:
                    if (DeviceID < 0x10040000)
                    {
                        return true;
                    }
                    return false;
                case 0x101:
                case 0x102:
                case 0x103:
                case 0x111:
                case 0x121:
                case 0x122:
                    return true;
                // For example 0x1202FFFF is legacy and 0x12030000 is not.
                case 0x120:
                    if (DeviceID < 0x12030000)
                    {
                        return true;
                    }
                    return false;
            }
            // Any family not listed is non-legacy.
            return false;
        }

        /// <summary>
        /// The native model string is used only for a discovered device with a live handle.
        /// Otherwise, or when the native call returns null, the Model value under the key of tuner
        /// 0 is tried, and "unknown" is returned when that value is null or empty.
        /// </summary>
        unsafe protected string GetFirmwareModelInternal()
        {
            if (Discovered)
            {
                sbyte* ResultModel = null;
                if (Handle != null)
                {
                    ResultModel = valtarix.valtarix_device_get_model_str(Handle);
                    if (ResultModel != null)
                    {
                        return valtarix.CStringToSystemString(ResultModel);
                    }
                }
            }
            // The key is built like a tuner RegistryKey for index 0, for example
            // "...\\Tuners\\1012ABCD-0".
            string Model = valtarix.RegistryGetValueString(string.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\Bririfen\\ValtaRix\\Tuners\\{0}-0", Name), "Model");
            if ((Model != null) && (Model != ""))
            {
                return Model;
            }

            return "unknown";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class TValtaRixDeviceList : IDisposable
    {
        /// <summary>
        /// Guards DeviceList and FFoundErrorCode reads; the walk over devices holds it for writing.
        /// </summary>
        protected ReaderWriterLock Lock;
        protected Dictionary<uint, TValtaRixDevice> DeviceList;
        protected ValueType DeviceEnum;
        /// <summary>
        /// Reset to 0 at the start of each detection pass and read through FoundErrorCode.
        /// </summary>
        protected ushort FFoundErrorCode;

        public TValtaRixDeviceList()
        {
            Lock = new ReaderWriterLock();
            DeviceList = new Dictionary<uint, TValtaRixDevice>();
            DeviceEnum = null;
            FFoundErrorCode = 0;
        }

        /// <summary>
        /// Every device is disposed under the writer lock and the dictionary is then cleared, so no
        /// device stays reachable after disposal.
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                Lock.AcquireWriterLock(Timeout.Infinite);
                foreach (TValtaRixDevice Device in DeviceList.Values)
                {
                    Device.Dispose();
                }
                DeviceList.Clear();
                Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Reads the error code under the reader lock so it is not read while a writer holds the
        /// list.
        /// </summary>
        public ushort FoundErrorCode()
        {
            Lock.AcquireReaderLock(Timeout.Infinite);
            ushort Result = FFoundErrorCode;
            Lock.ReleaseReaderLock();
            return Result;
        }

        /// <summary>
        /// Ends any open device walk; it does nothing when the current thread holds no writer lock.
        /// </summary>
        public void DeviceIterateComplete()
        {
            if (Lock.IsWriterLockHeld)
            {
                DeviceEnum = null;
                Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Looks the device up by the given name and then searches that device's inputs by the same
        /// name. It returns null when no device is found.
        /// </summary>
        public TValtaRixDeviceInput InputFind(string Name)
        {
            TValtaRixDevice Device = DeviceFind(Name);
            if (Device == null)
            {
                return null;
            }
            return Device.InputFind(Name);
        }

        /// <summary>
        /// Returns the first input of the first device that has one, leaving the device walk open.
        /// Devices without inputs have their input walk ended before moving on.
        /// </summary>
        public TValtaRixDeviceInput InputFirst()
        {
            TValtaRixDevice Device = DeviceFirst();
            if (Device != null)
            {
                do
                {
                    TValtaRixDeviceInput Input = Device.InputFirst();
                    if (Input != null)
                    {
                        return Input;
                    }
                    Device.InputIterateComplete();
                    Device = DeviceNext();
                }
                while (Device != null);
            }
            return null;
        }

        /// <summary>
        /// Same two-step lookup as InputFind, but it ends with the device's TunerFind.
        /// </summary>
        public TValtaRixDeviceTuner TunerFind(string Name)
        {
            TValtaRixDevice Device = DeviceFind(Name);
            if (Device == null)
            {
                return null;
            }
            return Device.TunerFind(Name);
        }

        /// <summary>
        /// Returns the first tuner found across devices in walk order; devices with no tuners have
        /// their tuner walk ended first.
        /// </summary>
        public TValtaRixDeviceTuner TunerFirst()
        {
            TValtaRixDevice Device = DeviceFirst();
            if (Device != null)
            {
                do
                {
                    TValtaRixDeviceTuner Tuner = Device.TunerFirst();
                    if (Tuner != null)
                    {
                        return Tuner;
                    }
                    Device.TunerIterateComplete();
                    Device = DeviceNext();
                }
                while (Device != null);
            }
            return null;
        }

        /// <summary>
        /// Entry must run first so every flag starts false; discovery, registry and DirectShow
        /// checks then set flags, and cleanup last drops whatever stayed unflagged.
        /// </summary>
        public void Detect()
        {
            DetectExecuteEntry();
            DetectExecuteDiscover();
            DetectExecuteRegistry();
            DetectExecuteDirectShowFilters();
            DetectExecuteCleanup();
        }

        /// <summary>
        /// A registry-only pass: objects that only discovery or filter checks would flag are not
        /// re-flagged here, so cleanup can remove them.
        /// </summary>
        public void DetectRegistry()
        {
            DetectExecuteEntry();
            DetectExecuteRegistry();
            DetectExecuteCleanup();
        }

        /// <summary>
        /// For example 0x1001FFFF reports multiple inputs and 0x10020000 does not; families 0x101
        /// and 0x121 always do.
        /// </summary>
        protected bool DetectMultipleInputs(uint DeviceID)
        {
            switch (DeviceID >> 20)
            {
                case 0x100:
                    if (DeviceID < 0x10020000)
                    {
                        return true;
                    }
                    return false;
                case 0x101:
                case 0x121:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the error code and, with nested walks, the Discovered flag of every device, input
        /// and tuner and the three registration flags of every tuner. Each inner walk is ended
        /// before the outer walk moves on.
        /// </summary>
        protected void DetectExecuteEntry()
        {
            FFoundErrorCode = 0;
            TValtaRixDevice Device = DeviceFirst();
            if (Device != null)
            {
                do
                {
                    Device.Discovered = false;
                    TValtaRixDeviceInput Input = Device.InputFirst();
                    if (Input != null)
                    {
                        do
                        {
                            Input.Discovered = false;
                            TValtaRixDeviceTuner Tuner = Input.TunerFirst();
                            if (Tuner != null)
                            {
                                do
                                {
                                    // All four flags must be reset here, since cleanup removes a
                                    // tuner only when every one of them is false.
                                    Tuner.Discovered = false;
                                    Tuner.RegRegistered = false;
                                    Tuner.BDARegistered = false;
                                    Tuner.DRIBDARegistered = false;
                                    Tuner = Input.TunerNext();
                                }
                                while (Tuner != null);
                            }
                            Input.TunerIterateComplete();
                            Input = Device.InputNext();
                        }
                        while (Input != null);
                    }
                    Device.InputIterateComplete();
                    Device = DeviceNext();
                }
                while (Device != null);
            }
            DeviceIterateComplete();
        }

        /// <summary>
        /// Decides removal bottom-up: a tuner goes when none of its four flags is set, an input
        /// goes when it is not discovered and kept no tuner, and a device goes when it is not
        /// discovered and kept no input. Removal is deferred to lists and applied after each walk
        /// ends, so no list changes while a walk over it is open.
        /// </summary>
        protected void DetectExecuteCleanup()
        {
            List<TValtaRixDevice> DeviceRemoveList = new List<TValtaRixDevice>();
            TValtaRixDevice Device = DeviceFirst();
            if (Device != null)
            {
                do
                {
                    List<TValtaRixDeviceInput> InputRemoveList = new List<TValtaRixDeviceInput>();
                    bool InputRetained = false;
                    TValtaRixDeviceInput Input = Device.InputFirst();
                    if (Input != null)
                    {
                        do
                        {
                            List<TValtaRixDeviceTuner> TunerRemoveList = new List<TValtaRixDeviceTuner>();
                            // Set when any tuner of this input survives, which keeps the input
                            // even if the input itself was not discovered.
                            bool TunerRetained = false;
                            TValtaRixDeviceTuner Tuner = Input.TunerFirst();
                            if (Tuner != null)
                            {
                                do
                                {
                                    if ((Tuner.Discovered == false) && (Tuner.RegRegistered == false) && (Tuner.BDARegistered == false) && (Tuner.DRIBDARegistered == false))
                                    {
                                        TunerRemoveList.Add(Tuner);
                                        Tuner = Input.TunerNext();
                                    }
                                    else
                                    {
                                        TunerRetained = true;
                                        Tuner = Input.TunerNext();
                                    }
                                }
                                while (Tuner != null);
                            }
                            // The tuner walk must end before RemoveTuner takes the writer lock for
                            // removal.
                            Input.TunerIterateComplete();
                            foreach (TValtaRixDeviceTuner Item in TunerRemoveList)
                            {
                                Input.RemoveTuner(Item);
                                Item.Dispose();
                            }
                            // An input with no tuners at all leaves TunerRetained false, so it is
                            // removed unless it was discovered.
                            if ((Input.Discovered == false) && (TunerRetained == false))
                            {
                                InputRemoveList.Add(Input);
                                Input = Device.InputNext();
                            }
                            else
                            {
                                InputRetained = true;
                                Input = Device.InputNext();
                            }
                        }
                        while (Input != null);
                    }
                    // The input walk is ended before RemoveInput locks the input list.
                    Device.InputIterateComplete();
                    foreach (TValtaRixDeviceInput Item in InputRemoveList)
                    {
                        Device.RemoveInput(Item);
                        Item.Dispose();
                    }
                    // A device kept only by its own Discovered flag may have had every input
                    // removed above.
                    if ((Device.Discovered == false) && (InputRetained == false))
                    {
                        DeviceRemoveList.Add(Device);
                        Device = DeviceNext();
                    }
                    else
                    {
                        Device = DeviceNext();
                    }
                }
                while (Device != null);
            }
            // Devices are taken out of DeviceList directly rather than through a locked method,
            // and disposed.
            foreach (TValtaRixDevice Item in DeviceRemoveList)
            {
                DeviceList.Remove(Item.DeviceID);
                Item.Dispose();
            }
            // The device walk stays open while removed devices are taken out, and only ends here.
            DeviceIterateComplete();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Settings for one application's source; BDAVCTMode is derived from BdaDriver rather than
    /// passed in.
    /// </summary>
    public class TApplicationSource
    {
        public string Application;
        public string SourceType;
        public string ModelFilter;
        public bool BdaDriver;
        public string BDAPIDFilter;
        public string BDAVCTMode;
        public string ChannelMapping;

        public TApplicationSource(string Application, string SourceType, string ModelFilter, bool BdaDriver, string BDAPIDFilter, string ChannelMapping)
        {
            this.Application = Application;
            this.SourceType = SourceType;
            this.ModelFilter = ModelFilter;
            this.BdaDriver = BdaDriver;
            this.BDAPIDFilter = BDAPIDFilter;
            // For example BdaDriver true gives BDAVCTMode "Normal", and false gives an empty
            // string.
            if (BdaDriver)
            {
                BDAVCTMode = "Normal";
            }
            else
            {
                BDAVCTMode = "";
            }
            this.ChannelMapping = ChannelMapping;
        }
    }
}
