/*
 * Exposes one object that script in a web page can call, and turns each call into a synchronous
 * raise of a matching event that the host player subscribes to. Each command method first asks
 * that command's token table for its combined handler. When nothing is subscribed, the method does
 * nothing, or returns an empty string. GetSupported lets the page see in advance which commands
 * have subscribers. Value-returning commands pass a fresh argument object through the handlers and
 * return what they leave in its Result. The position, backlight and volume queries return nothing,
 * and their Register methods only store a name string that is exposed through read-only
 * properties.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace GarlaNo.ControlApi
{
    /// <summary>
    /// AllowForWeb lets this object be handed to web page script, Threading Both lets it be created
    /// in either apartment, and Agile marshaling means a call from the page runs directly on the
    /// calling thread. Every handler is invoked inside the called method, so each subscriber runs
    /// on that same thread before the method returns. An exception a handler throws stops the
    /// remaining handlers of that event and propagates out of the method to the page.
    /// </summary>
    [global::Windows.Foundation.Metadata.AllowForWeb()]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Activatable(16777216U)]
    [global::Windows.Foundation.Metadata.Version(16777216U)]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    internal sealed class ControlApiHost : global::GarlaNo.ControlApi.IControlApiClass
    {
        /// <summary>
        /// One token table per command holds that command's subscribers. Each field starts null and
        /// is created on first use by GetOrCreateEventRegistrationTokenTable, which writes the new
        /// table back through its ref argument. Every accessor and command must therefore pass the
        /// field itself by ref, or the table would be rebuilt on each call and the subscribers
        /// lost.
        /// </summary>
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler> __GetVersionEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler> __DiscoverEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler> __PlayEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler> __TogglePauseEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler> __GetPositionAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler> __SetPositionAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler> __AdjustPositionAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler> __GetBacklightAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler> __SetBacklightAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler> __AdjustBacklightAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler> __GetVolumeAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler> __SetVolumeAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler> __AdjustVolumeAsyncEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler> __ToggleFullscreenEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler> __ToggleZoomEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler> __ShowApplicationMenuEventHandler;
        private global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler> __ExitEventHandler;
        /// <summary>
        /// Windows Runtime style event. The add accessor registers the handler in the table, which
        /// issues an EventRegistrationToken for it; a plain C# add accessor returns nothing, so the
        /// token stays in the table. The other sixteen events follow the same shape, each over its
        /// own field.
        /// </summary>
        public event global::GarlaNo.ControlApi.GetVersionEventHandler OnGetVersion
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetVersionEventHandler).AddEventHandler(value);
            }
            remove
            {
                // Removal also goes through GetOrCreate, so removing from an event that was never
                // used creates an empty table instead of failing on the null field.
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetVersionEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Subscribers receive a DiscoverEventArgs whose Result becomes the string that Discover
        /// returns to the page.
        /// </summary>
        public event global::GarlaNo.ControlApi.DiscoverEventHandler OnDiscover
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __DiscoverEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __DiscoverEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Subscribers receive a PlayEventArgs carrying the URL array that the page passed to
        /// Play.
        /// </summary>
        public event global::GarlaNo.ControlApi.PlayEventHandler OnPlay
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __PlayEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __PlayEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Raised with no arguments; the subscriber alone decides whether this means pause or
        /// resume, because this class keeps no playback state.
        /// </summary>
        public event global::GarlaNo.ControlApi.TogglePauseEventHandler OnTogglePause
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __TogglePauseEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __TogglePauseEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Raised with no arguments by GetPositionAsync. Subscribing here also makes GetSupported
        /// advertise RegisterPositionAsync, which has no event of its own.
        /// </summary>
        public event global::GarlaNo.ControlApi.GetPositionAsyncEventHandler OnGetPositionAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetPositionAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetPositionAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// OnSetPositionAsync and OnAdjustPositionAsync both receive a PositionEventArgs. A
        /// handler tells an absolute target from a relative change only by which of the two events
        /// it is attached to.
        /// </summary>
        public event global::GarlaNo.ControlApi.SetPositionAsyncEventHandler OnSetPositionAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetPositionAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetPositionAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        public event global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler OnAdjustPositionAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustPositionAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustPositionAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Subscribing here makes GetSupported list both RegisterBacklightAsync and
        /// GetBacklightAsync.
        /// </summary>
        public event global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler OnGetBacklightAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetBacklightAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetBacklightAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Set and adjust backlight share BacklightEventArgs, so the event a handler is attached
        /// to is what distinguishes a level from a change.
        /// </summary>
        public event global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler OnSetBacklightAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetBacklightAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetBacklightAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        public event global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler OnAdjustBacklightAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustBacklightAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustBacklightAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Subscribing here makes GetSupported list both RegisterVolumeAsync and GetVolumeAsync.
        /// </summary>
        public event global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler OnGetVolumeAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetVolumeAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __GetVolumeAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Set and adjust volume share VolumeEventArgs, so the event a handler is attached to is
        /// what distinguishes a level from a change.
        /// </summary>
        public event global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler OnSetVolumeAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetVolumeAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __SetVolumeAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        public event global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler OnAdjustVolumeAsync
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustVolumeAsyncEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __AdjustVolumeAsyncEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// The fullscreen and zoom events carry no arguments. This class records neither state, so
        /// the subscriber must know the current state in order to flip it.
        /// </summary>
        public event global::GarlaNo.ControlApi.ToggleFullscreenEventHandler OnToggleFullscreen
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ToggleFullscreenEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ToggleFullscreenEventHandler).RemoveEventHandler(value);
            }
        }
        public event global::GarlaNo.ControlApi.ToggleZoomEventHandler OnToggleZoom
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ToggleZoomEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ToggleZoomEventHandler).RemoveEventHandler(value);
            }
        }
        public event global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler OnShowApplicationMenu
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ShowApplicationMenuEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ShowApplicationMenuEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// Raised by Exit with no arguments; whatever exiting involves happens entirely in the
        /// subscriber.
        /// </summary>
        public event global::GarlaNo.ControlApi.ExitEventHandler OnExit
         {
            add
             {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ExitEventHandler).AddEventHandler(value);
            }
            remove
            {
                global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler>.GetOrCreateEventRegistrationTokenTable(ref __ExitEventHandler).RemoveEventHandler(value);
            }
        }
        /// <summary>
        /// These hold the names stored by the three Register methods. They start as empty strings,
        /// so the properties return "" until a name is registered. Each later Register call
        /// overwrites the previous name, and a null argument is stored as null.
        /// </summary>
        private string fPositionEventName = "";
        private string fBacklightEventName = "";
        private string fVolumeEventName = "";
        /// <summary>
        /// Returns the last name given to RegisterPositionAsync. Nothing in this class validates,
        /// parses or uses the name itself.
        /// </summary>
        public string PositionEventName
         {
            get
             {
                return this.fPositionEventName;
            }
        }
        public string BacklightEventName
         {
            get
             {
                return this.fBacklightEventName;
            }
        }
        public string VolumeEventName
         {
            get
             {
                return this.fVolumeEventName;
            }
        }
        /// <summary>
        /// Builds the list of callable commands by checking every token table in a fixed order. A
        /// name is added only when that table's InvocationList is non-null, meaning at least one
        /// handler is subscribed. The three Register methods have no event, so each is listed
        /// exactly when the matching Get event has a subscriber. GetSupported never lists itself.
        /// </summary>
        public string GetSupported()
        {
            var list = new global::System.Collections.Generic.List<string>();
            // Reading InvocationList through GetOrCreate allocates an empty table for any event
            // not yet touched. The value stays null until a handler is added, and becomes null
            // again after the last one is removed.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVersionEventHandler).InvocationList != null)
             {
                list.Add("GetVersion");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__DiscoverEventHandler).InvocationList != null)
             {
                list.Add("Discover");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__PlayEventHandler).InvocationList != null)
             {
                list.Add("Play");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__TogglePauseEventHandler).InvocationList != null)
             {
                list.Add("TogglePause");
            }
            // RegisterPositionAsync is placed before GetPositionAsync in the output.
            // RegisterPositionAsync itself has no subscriber check and works whether or not it is
            // advertised.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetPositionAsyncEventHandler).InvocationList != null)
             {
                list.Add("RegisterPositionAsync");
                list.Add("GetPositionAsync");
            }
            // Set and Adjust are advertised independently of Get, so a host can support seeking
            // without supporting position queries.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetPositionAsyncEventHandler).InvocationList != null)
             {
                list.Add("SetPositionAsync");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustPositionAsyncEventHandler).InvocationList != null)
             {
                list.Add("AdjustPositionAsync");
            }
            // The backlight group follows the same pairing rule as position: Register appears only
            // when the Get event has a subscriber.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetBacklightAsyncEventHandler).InvocationList != null)
             {
                list.Add("RegisterBacklightAsync");
                list.Add("GetBacklightAsync");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetBacklightAsyncEventHandler).InvocationList != null)
             {
                list.Add("SetBacklightAsync");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustBacklightAsyncEventHandler).InvocationList != null)
             {
                list.Add("AdjustBacklightAsync");
            }
            // The volume group follows the same pairing rule as position and backlight.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVolumeAsyncEventHandler).InvocationList != null)
             {
                list.Add("RegisterVolumeAsync");
                list.Add("GetVolumeAsync");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetVolumeAsyncEventHandler).InvocationList != null)
             {
                list.Add("SetVolumeAsync");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustVolumeAsyncEventHandler).InvocationList != null)
             {
                list.Add("AdjustVolumeAsync");
            }
            // The remaining commands map one name to one event, in the same order as the event
            // declarations.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleFullscreenEventHandler).InvocationList != null)
             {
                list.Add("ToggleFullscreen");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleZoomEventHandler).InvocationList != null)
             {
                list.Add("ToggleZoom");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ShowApplicationMenuEventHandler).InvocationList != null)
             {
                list.Add("ShowApplicationMenu");
            }
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ExitEventHandler).InvocationList != null)
             {
                list.Add("Exit");
            }
            // Joins the names into a JSON-style array of quoted strings. With only Play and Exit
            // subscribed, s becomes "Play" in quotes, then gains a comma and "Exit" in quotes, and
            // the method returns ["Play","Exit"]. The names are fixed literals with no quotes or
            // backslashes, so they need no escaping.
            string s = "";
            foreach (var i in list)
             {
                // A comma goes before every name except the first, which is detected by s still
                // being empty.
                if (s != "")
                 {
                    s += ",";
                }
                s += "\"" + i + "\"";
            }
            // The brackets are added even around an empty list, so with no subscribers the result
            // is [].
            return "[" + s + "]";
        }

        /// <summary>
        /// Returns "" when no handler is subscribed. An empty string therefore means either that no
        /// handler is subscribed or that a handler reported an empty value.
        /// </summary>
        public string GetVersion()
        {
            // This null check itself creates the table on the first call, even if nobody has ever
            // subscribed.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVersionEventHandler).InvocationList == null)
             {
                return "";
            }
            // A fresh argument object is made for each call. Every subscriber receives the same
            // instance in registration order, so when several handlers set Result, the last one to
            // run decides the returned value.
            var args = new VersionEventArgs();
            // The combined delegate runs all handlers before the next line reads Result. A value
            // set later from asynchronous work inside a handler would not be seen by this call.
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVersionEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVersionEventHandler).InvocationList(args);
            return args.Result;
        }

        /// <summary>
        /// Same pattern as GetVersion over the discover subscribers. The string returned is
        /// whatever the handlers placed in Result, passed to the page unchanged.
        /// </summary>
        public string Discover()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__DiscoverEventHandler).InvocationList == null)
             {
                return "";
            }
            var args = new DiscoverEventArgs();
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.DiscoverEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__DiscoverEventHandler).InvocationList(args);
            return args.Result;
        }

        /// <summary>
        /// Forwards the page's URL array to the Play subscribers and returns nothing. With no
        /// subscriber the URLs are silently ignored. ReadOnlyArray marks the parameter as
        /// input-only at the Windows Runtime boundary.
        /// </summary>
        public void Play([global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] string[] Urls)
        {
            // The early return avoids invoking a null delegate, which would throw a
            // NullReferenceException instead of quietly ignoring an unsupported command.
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__PlayEventHandler).InvocationList == null)
             {
                return;
            }
            var args = new PlayEventArgs();
            // The array reference is stored as given. Null or empty arrays are not checked here
            // and reach the handlers unchanged.
            args.Urls = Urls;
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.PlayEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__PlayEventHandler).InvocationList(args);
        }

        /// <summary>
        /// Raises the event with no arguments and no result. The page gets no confirmation of the
        /// new playback state from this call.
        /// </summary>
        public void TogglePause()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__TogglePauseEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.TogglePauseEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__TogglePauseEventHandler).InvocationList();
        }

        /// <summary>
        /// Only records the name. It does not check for a subscriber, raise any event or validate
        /// the string, and it succeeds even when GetSupported does not list it.
        /// </summary>
        public void RegisterPositionAsync(string EventName)
        {
            this.fPositionEventName = EventName;
        }

        /// <summary>
        /// Raises the query with no arguments and returns void, so the page receives no value from
        /// this call. The only related state kept here is the name from RegisterPositionAsync,
        /// readable through PositionEventName.
        /// </summary>
        public void GetPositionAsync()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetPositionAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetPositionAsyncEventHandler).InvocationList();
        }

        /// <summary>
        /// Wraps the target in PositionEventArgs with no range check. SetPositionAsync(90)
        /// delivers 90 to the handler, and a negative or past-the-end value reaches the handler
        /// unchanged.
        /// </summary>
        public void SetPositionAsync(int Seconds)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetPositionAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetPositionAsyncEventHandler).InvocationList(new PositionEventArgs(Seconds));
        }

        /// <summary>
        /// Uses the same PositionEventArgs as SetPositionAsync but raises the adjust event.
        /// AdjustPositionAsync(-10) delivers -10, and interpreting the value as relative is left to
        /// the subscriber.
        /// </summary>
        public void AdjustPositionAsync(int Adjust)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustPositionAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustPositionAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustPositionAsyncEventHandler).InvocationList(new PositionEventArgs(Adjust));
        }

        /// <summary>
        /// Stores the name that BacklightEventName returns, overwriting any earlier one, with no
        /// subscriber check.
        /// </summary>
        public void RegisterBacklightAsync(string EventName)
        {
            this.fBacklightEventName = EventName;
        }

        /// <summary>
        /// Like GetPositionAsync, this returns nothing to the page, and the subscriber runs before
        /// the method returns.
        /// </summary>
        public void GetBacklightAsync()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetBacklightAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetBacklightAsyncEventHandler).InvocationList();
        }

        /// <summary>
        /// Level is forwarded in BacklightEventArgs without clamping or scaling, so the valid
        /// range is defined only by the subscriber.
        /// </summary>
        public void SetBacklightAsync(double Level)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetBacklightAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetBacklightAsyncEventHandler).InvocationList(new BacklightEventArgs(Level));
        }

        /// <summary>
        /// Adjust travels in the same argument type as a set level. A call such as
        /// AdjustBacklightAsync(0.1) delivers 0.1 to the adjust subscribers only.
        /// </summary>
        public void AdjustBacklightAsync(double Adjust)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustBacklightAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustBacklightAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustBacklightAsyncEventHandler).InvocationList(new BacklightEventArgs(Adjust));
        }

        /// <summary>
        /// Stores the name that VolumeEventName returns, overwriting any earlier one, with no
        /// subscriber check.
        /// </summary>
        public void RegisterVolumeAsync(string EventName)
        {
            this.fVolumeEventName = EventName;
        }

        /// <summary>
        /// Raises the volume query with no arguments and returns nothing, matching the position and
        /// backlight queries.
        /// </summary>
        public void GetVolumeAsync()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVolumeAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.GetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__GetVolumeAsyncEventHandler).InvocationList();
        }

        /// <summary>
        /// Level is forwarded in VolumeEventArgs with no bounds check, so values outside the
        /// player's range reach the subscriber as given.
        /// </summary>
        public void SetVolumeAsync(double Level)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetVolumeAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.SetVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__SetVolumeAsyncEventHandler).InvocationList(new VolumeEventArgs(Level));
        }

        /// <summary>
        /// Forwards the change as a double in the same argument type used by SetVolumeAsync.
        /// Negative values pass through unchanged.
        /// </summary>
        public void AdjustVolumeAsync(double Adjust)
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustVolumeAsyncEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.AdjustVolumeAsyncEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__AdjustVolumeAsyncEventHandler).InvocationList(new VolumeEventArgs(Adjust));
        }

        /// <summary>
        /// A no-op when nothing is subscribed. The page can consult GetSupported for
        /// ToggleFullscreen to know whether the call will have any effect.
        /// </summary>
        public void ToggleFullscreen()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleFullscreenEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleFullscreenEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleFullscreenEventHandler).InvocationList();
        }

        /// <summary>
        /// Flips zoom through the subscriber. Two calls in a row reach the handler twice, and this
        /// class does not track whether zoom is currently on.
        /// </summary>
        public void ToggleZoom()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleZoomEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ToggleZoomEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ToggleZoomEventHandler).InvocationList();
        }

        /// <summary>
        /// Asks the subscriber to show its menu. Nothing is returned, so the page cannot learn from
        /// this call whether the menu opened.
        /// </summary>
        public void ShowApplicationMenu()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ShowApplicationMenuEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ShowApplicationMenuEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ShowApplicationMenuEventHandler).InvocationList();
        }

        /// <summary>
        /// Like every other no-argument command, this raises its event only when a subscriber
        /// exists and otherwise returns silently. Any exit work happens inside the subscriber.
        /// </summary>
        public void Exit()
        {
            if (global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ExitEventHandler).InvocationList == null)
             {
                return;
            }
            global::System.Runtime.InteropServices.WindowsRuntime.EventRegistrationTokenTable<global::GarlaNo.ControlApi.ExitEventHandler>.GetOrCreateEventRegistrationTokenTable(ref this.__ExitEventHandler).InvocationList();
        }
    }
}
