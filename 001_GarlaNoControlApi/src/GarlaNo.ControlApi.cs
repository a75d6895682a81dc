/*
 * Declares the Windows Runtime surface a host uses to drive the viewer. A single ControlApi class
 * issues the playback, seek, volume, brightness and window commands, alongside small
 * event-argument classes and delegate types that carry the matching notifications. Every member of
 * ControlApi is extern, so each call is bound at run time through Windows Runtime activation and
 * interface dispatch; the event-argument classes carry their values in plain properties.
 * ControlApi's public methods mirror the internal IControlApiClass member for member.
 * Each argument class that carries a value pairs a one-argument constructor with an internal
 * factory interface. Every class is marked Agile and Both, so its instances can be created in
 * either apartment model and called from any thread without marshaling.
 */
#nullable enable
namespace GarlaNo.ControlApi
{
    /// <summary>
    /// Carries a brightness value as a double, the same type that SetBacklightAsync and
    /// AdjustBacklightAsync take. The first Activatable allows creation with no argument, and the
    /// second routes the one-argument constructor through IBacklightEventArgsFactory, so these
    /// attributes must stay in step with the two constructors below.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.Activatable(typeof(global::GarlaNo.ControlApi.IBacklightEventArgsFactory), 16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class BacklightEventArgs : global::GarlaNo.ControlApi.IBacklightEventArgsClass, global::Windows.Foundation.IStringable
    {
        public BacklightEventArgs()
        {
        }

        /// <summary>
        /// Resolves to CreateBacklightEventArgs on the factory interface; the value is passed in
        /// only and nothing is written back to the caller.
        /// </summary>
        public BacklightEventArgs([global::System.Runtime.InteropServices.In] double Value)
        {
            this.Value = Value;
        }

        public double Value { get; set; }

        /// <summary>
        /// Implemented explicitly, so C# code reaches the text form only through an IStringable
        /// reference, while other projections see it as the standard stringable method.
        /// </summary>
        string global::Windows.Foundation.IStringable.ToString()
        {
            return Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The only type here marked AllowForWeb, which makes it the one object that can be handed to
    /// script running in a WebView. It has default activation only and no factory, so it takes no
    /// settings at construction.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.AllowForWeb]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class ControlApi : global::GarlaNo.ControlApi.IControlApiClass, global::Windows.Foundation.IStringable
    {
        public extern ControlApi();
        /// <summary>
        /// Takes a double, like the volume calls, and returns void, so the caller gets no new level
        /// or confirmation from the call itself.
        /// </summary>
        public extern void AdjustBacklightAsync([global::System.Runtime.InteropServices.In] double Adjust);
        /// <summary>
        /// Takes an int, unlike the double used for volume and brightness, which matches the int
        /// carried by PositionEventArgs.
        /// </summary>
        public extern void AdjustPositionAsync([global::System.Runtime.InteropServices.In] int Adjust);
        public extern void AdjustVolumeAsync([global::System.Runtime.InteropServices.In] double Adjust);
        /// <summary>
        /// One of three members that return a string directly, with GetSupported and GetVersion;
        /// under the nullable context that string is declared non-null.
        /// </summary>
        public extern string Discover();
        public extern void Exit();
        /// <summary>
        /// Returns void despite the Get prefix, so no level can be read from this call; its handler
        /// type, GetBacklightAsyncEventHandler, also takes no arguments.
        /// </summary>
        public extern void GetBacklightAsync();
        public extern void GetPositionAsync();
        public extern string GetSupported();
        public extern string GetVersion();
        public extern void GetVolumeAsync();
        /// <summary>
        /// ReadOnlyArray marks the array as input-only across the runtime boundary: the callee
        /// reads the contents, and any change it makes is not copied back into the caller's array.
        /// Several addresses can be passed in one call.
        /// </summary>
        public extern void Play([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] string[] Urls);
        /// <summary>
        /// Registration is by a plain string name rather than a delegate instance, so any host that
        /// can pass a string can use it; the same pattern is used for position and volume.
        /// </summary>
        public extern void RegisterBacklightAsync([global::System.Runtime.InteropServices.In] string EventName);
        public extern void RegisterPositionAsync([global::System.Runtime.InteropServices.In] string EventName);
        public extern void RegisterVolumeAsync([global::System.Runtime.InteropServices.In] string EventName);
        public extern void SetBacklightAsync([global::System.Runtime.InteropServices.In] double Level);
        /// <summary>
        /// Seconds is an int, so only whole-second positions can be requested; a fractional target
        /// cannot be expressed through this call.
        /// </summary>
        public extern void SetPositionAsync([global::System.Runtime.InteropServices.In] int Seconds);
        /// <summary>
        /// Level is a double, matching VolumeEventArgs, which SetVolumeAsyncEventHandler receives.
        /// </summary>
        public extern void SetVolumeAsync([global::System.Runtime.InteropServices.In] double Level);
        public extern void ShowApplicationMenu();
        public extern void ToggleFullscreen();
        public extern void TogglePause();
        public extern void ToggleZoom();
        extern string global::Windows.Foundation.IStringable.ToString();
    }

    /// <summary>
    /// Has only a default constructor and no factory, so it carries no value set at creation;
    /// VersionEventArgs and PlayEventArgs follow the same shape.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class DiscoverEventArgs : global::GarlaNo.ControlApi.IDiscoverEventArgsClass, global::Windows.Foundation.IStringable
    {
        public DiscoverEventArgs()
        {
        }

        public string Result { get; set; } = "";

        string global::Windows.Foundation.IStringable.ToString()
        {
            return Result;
        }
    }

    /// <summary>
    /// The Guid gives this delegate its fixed runtime interface identity, so changing it would
    /// break callers built against the current metadata; each delegate below has its own.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2285291604U, 64237, 22009, 122, 13, 13, 73, 148, 124, 184, 202)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void PlayEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.PlayEventArgs Args);

    /// <summary>
    /// The int value matches the Seconds and Adjust parameters of the position calls; its
    /// one-argument constructor resolves through IPositionEventArgsFactory, named in the second
    /// Activatable.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.Activatable(typeof(global::GarlaNo.ControlApi.IPositionEventArgsFactory), 16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class PositionEventArgs : global::GarlaNo.ControlApi.IPositionEventArgsClass, global::Windows.Foundation.IStringable
    {
        public PositionEventArgs()
        {
        }

        public PositionEventArgs([global::System.Runtime.InteropServices.In] int Value)
        {
            this.Value = Value;
        }

        public int Value { get; set; }

        string global::Windows.Foundation.IStringable.ToString()
        {
            return Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Wraps a double like BacklightEventArgs and is the argument type shared by the Adjust and Set
    /// volume handlers.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.Activatable(typeof(global::GarlaNo.ControlApi.IVolumeEventArgsFactory), 16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class VolumeEventArgs : global::GarlaNo.ControlApi.IVolumeEventArgsClass, global::Windows.Foundation.IStringable
    {
        public VolumeEventArgs()
        {
        }

        public VolumeEventArgs([global::System.Runtime.InteropServices.In] double Value)
        {
            this.Value = Value;
        }

        public double Value { get; set; }

        string global::Windows.Foundation.IStringable.ToString()
        {
            return Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Has no value constructor, even though GetVersion itself returns a string.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class VersionEventArgs : global::GarlaNo.ControlApi.IVersionEventArgsClass, global::Windows.Foundation.IStringable
    {
        public VersionEventArgs()
        {
        }

        public string Result { get; set; } = "";

        string global::Windows.Foundation.IStringable.ToString()
        {
            return Result;
        }
    }

    /// <summary>
    /// Passed to PlayEventHandler; no constructor here takes the addresses given to Play.
    /// </summary>
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public sealed class PlayEventArgs : global::GarlaNo.ControlApi.IPlayEventArgsClass, global::Windows.Foundation.IStringable
    {
        public PlayEventArgs()
        {
        }

        public string[] Urls { get; set; } = new string[0];

        string global::Windows.Foundation.IStringable.ToString()
        {
            return string.Join(" ", Urls);
        }
    }

    /// <summary>
    /// Shares BacklightEventArgs with SetBacklightAsyncEventHandler, so one argument type serves
    /// both relative and absolute brightness changes.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2460857609U, 33262, 21442, 120, 218, 151, 99, 239, 203, 108, 181)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void AdjustBacklightAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.BacklightEventArgs Args);

    [global::Windows.Foundation.Metadata.Guid(3035053726U, 63818, 21878, 66, 7, 16, 77, 100, 92, 119, 150)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void AdjustVolumeAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.VolumeEventArgs Args);


    /// <summary>
    /// ExclusiveTo ties this factory to PositionEventArgs alone; because it is internal, C# callers
    /// use the public constructor, which resolves to CreatePositionEventArgs.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(3439151899U, 53928, 24235, 76, 230, 195, 121, 85, 4, 138, 41)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::GarlaNo.ControlApi.PositionEventArgs))]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    internal interface IPositionEventArgsFactory
    {
        /// <summary>
        /// Its parameter type must stay the same as the int constructor on PositionEventArgs, or
        /// the constructor can no longer be matched to this factory method.
        /// </summary>
        global::GarlaNo.ControlApi.PositionEventArgs CreatePositionEventArgs([global::System.Runtime.InteropServices.In] int Value);
    }

    [global::Windows.Foundation.Metadata.Guid(1493256155U, 3759, 24115, 124, 27, 60, 121, 154, 58, 56, 96)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::GarlaNo.ControlApi.VolumeEventArgs))]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    internal interface IVolumeEventArgsFactory
    {
        /// <summary>
        /// Resolves the double constructor on VolumeEventArgs; the two must keep the same parameter
        /// type.
        /// </summary>
        global::GarlaNo.ControlApi.VolumeEventArgs CreateVolumeEventArgs([global::System.Runtime.InteropServices.In] double Value);
    }

    [global::Windows.Foundation.Metadata.Guid(4044764013U, 495, 20834, 126, 59, 163, 100, 31, 241, 114, 100)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void AdjustPositionAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.PositionEventArgs Args);

    /// <summary>
    /// Takes no arguments, like the other toggle, menu, exit and Get*Async handlers, so the
    /// notification signals only that the action occurred.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(3169394278U, 14777, 23203, 93, 77, 96, 23, 204, 254, 65, 254)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void ToggleFullscreenEventHandler();

    [global::Windows.Foundation.Metadata.Guid(1697468007U, 25898, 21093, 71, 254, 153, 180, 137, 84, 192, 70)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::GarlaNo.ControlApi.BacklightEventArgs))]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    internal interface IBacklightEventArgsFactory
    {
        /// <summary>
        /// Backs the double constructor on BacklightEventArgs; only that class may use this
        /// factory, per ExclusiveTo.
        /// </summary>
        global::GarlaNo.ControlApi.BacklightEventArgs CreateBacklightEventArgs([global::System.Runtime.InteropServices.In] double Value);
    }

    /// <summary>
    /// Unlike the Get handlers for volume, position and brightness, which take nothing, this one
    /// receives a VersionEventArgs.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2407434752U, 5618, 21742, 66, 82, 114, 67, 68, 111, 253, 101)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void GetVersionEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.VersionEventArgs Args);

    [global::Windows.Foundation.Metadata.Guid(2771500657U, 25909, 20579, 102, 179, 188, 6, 180, 86, 109, 196)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void GetVolumeAsyncEventHandler();

    [global::Windows.Foundation.Metadata.Guid(3931084893U, 33923, 20536, 67, 113, 145, 163, 108, 135, 2, 249)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void SetBacklightAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.BacklightEventArgs Args);

    /// <summary>
    /// Receives PositionEventArgs, the same type as AdjustPositionAsyncEventHandler, so absolute
    /// and relative seeks report the same int-based shape.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2928284418U, 5922, 22038, 74, 50, 236, 247, 176, 149, 29, 63)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void SetPositionAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.PositionEventArgs Args);

    [global::Windows.Foundation.Metadata.Guid(2997053675U, 51141, 23879, 124, 240, 201, 167, 119, 8, 165, 31)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void SetVolumeAsyncEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.VolumeEventArgs Args);

    /// <summary>
    /// Exclusive to ControlApi and internal, so no other type implements it. Windows Runtime lays
    /// out interface methods in declaration order, so reordering, adding or removing members here
    /// or on ControlApi changes the binary layout that existing callers rely on.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2860953474U, 1334, 23107, 91, 151, 49, 84, 11, 220, 185, 172)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::GarlaNo.ControlApi.ControlApi))]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    internal interface IControlApiClass
    {
        void AdjustBacklightAsync([global::System.Runtime.InteropServices.In] double Adjust);
        void AdjustPositionAsync([global::System.Runtime.InteropServices.In] int Adjust);
        void AdjustVolumeAsync([global::System.Runtime.InteropServices.In] double Adjust);
        string Discover();
        void Exit();
        void GetBacklightAsync();
        void GetPositionAsync();
        string GetSupported();
        string GetVersion();
        void GetVolumeAsync();
        /// <summary>
        /// ReadOnlyArray must appear here as well as on ControlApi.Play, so both declarations
        /// describe the same input-only array direction.
        /// </summary>
        void Play([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] string[] Urls);
        void RegisterBacklightAsync([global::System.Runtime.InteropServices.In] string EventName);
        void RegisterPositionAsync([global::System.Runtime.InteropServices.In] string EventName);
        void RegisterVolumeAsync([global::System.Runtime.InteropServices.In] string EventName);
        void SetBacklightAsync([global::System.Runtime.InteropServices.In] double Level);
        void SetPositionAsync([global::System.Runtime.InteropServices.In] int Seconds);
        void SetVolumeAsync([global::System.Runtime.InteropServices.In] double Level);
        void ShowApplicationMenu();
        void ToggleFullscreen();
        void TogglePause();
        void ToggleZoom();
    }

    /// <summary>
    /// Parameterless, so the notification carries no menu state.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(4252709171U, 5482, 21485, 74, 1, 120, 102, 174, 29, 104, 86)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void ShowApplicationMenuEventHandler();

    /// <summary>
    /// Parameterless; it signals only that an exit was requested.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(21250470U, 13391, 23241, 81, 170, 130, 10, 222, 120, 171, 155)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void ExitEventHandler();

    [global::Windows.Foundation.Metadata.Guid(3225717632U, 5540, 24368, 70, 168, 76, 104, 43, 186, 205, 61)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void ToggleZoomEventHandler();

    [global::Windows.Foundation.Metadata.Guid(943469023U, 29276, 24509, 83, 143, 123, 229, 12, 198, 130, 145)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void GetPositionAsyncEventHandler();

    [global::Windows.Foundation.Metadata.Guid(1789817475U, 32559, 21729, 112, 175, 111, 230, 18, 87, 11, 139)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void GetBacklightAsyncEventHandler();

    /// <summary>
    /// Receives DiscoverEventArgs, while Discover itself returns its result as a string.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(4289786615U, 8618, 21467, 72, 182, 96, 250, 230, 72, 194, 165)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void DiscoverEventHandler([global::System.Runtime.InteropServices.In] global::GarlaNo.ControlApi.DiscoverEventArgs Args);

    /// <summary>
    /// Parameterless, so a listener learns that pause was toggled but not the resulting play state.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(2653918982U, 48013, 22597, 95, 33, 204, 108, 255, 46, 147, 131)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    public delegate void TogglePauseEventHandler();

    internal interface IBacklightEventArgsClass
    {
        double Value { get; set; }
    }

    internal interface IPositionEventArgsClass
    {
        int Value { get; set; }
    }

    internal interface IVolumeEventArgsClass
    {
        double Value { get; set; }
    }

    internal interface IDiscoverEventArgsClass
    {
        string Result { get; set; }
    }

    internal interface IVersionEventArgsClass
    {
        string Result { get; set; }
    }

    internal interface IPlayEventArgsClass
    {
        string[] Urls { get; set; }
    }
}
