using System;
using GarlaNo.ControlApi;

namespace ControlApiExample
{
    /// <summary>
    /// Plays the host player's part: creates the control object, subscribes handlers and calls the
    /// commands as the web page would, printing what comes back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var api = new ControlApiHost();
            Console.WriteLine("GetVersion with no subscriber: \"{0}\"", api.GetVersion());

            api.OnGetVersion += args => args.Result = "1.0.0";
            api.OnDiscover += args => args.Result = "[\"tuner-1\"]";
            api.OnPlay += args => Console.WriteLine("Play: {0}", string.Join(" ", args.Urls));
            api.OnTogglePause += () => Console.WriteLine("TogglePause");
            api.OnToggleFullscreen += () => Console.WriteLine("ToggleFullscreen");
            api.OnToggleZoom += () => Console.WriteLine("ToggleZoom");
            api.OnShowApplicationMenu += () => Console.WriteLine("ShowApplicationMenu");
            api.OnExit += () => Console.WriteLine("Exit");
            api.OnGetPositionAsync += () => Console.WriteLine("GetPositionAsync");
            api.OnSetPositionAsync += args => Console.WriteLine("SetPositionAsync: {0}", args.Value);
            api.OnAdjustPositionAsync += args => Console.WriteLine("AdjustPositionAsync: {0}", args.Value);
            api.OnGetBacklightAsync += () => Console.WriteLine("GetBacklightAsync");
            api.OnSetBacklightAsync += args => Console.WriteLine("SetBacklightAsync: {0}", args.Value);
            api.OnAdjustBacklightAsync += args => Console.WriteLine("AdjustBacklightAsync: {0}", args.Value);
            GetVolumeAsyncEventHandler getVolume = () => Console.WriteLine("GetVolumeAsync");
            api.OnGetVolumeAsync += getVolume;
            api.OnSetVolumeAsync += args => Console.WriteLine("SetVolumeAsync: {0}", args.Value);
            api.OnAdjustVolumeAsync += args => Console.WriteLine("AdjustVolumeAsync: {0}", args.Value);

            Console.WriteLine("GetSupported: {0}", api.GetSupported());
            Console.WriteLine("GetVersion: {0}", api.GetVersion());
            Console.WriteLine("Discover: {0}", api.Discover());
            api.Play(new[] { "http://example.com/a.ts", "http://example.com/b.ts" });
            api.TogglePause();
            api.ToggleFullscreen();
            api.ToggleZoom();
            api.ShowApplicationMenu();
            api.RegisterPositionAsync("position");
            api.GetPositionAsync();
            api.SetPositionAsync(90);
            api.AdjustPositionAsync(-10);
            api.RegisterBacklightAsync("backlight");
            api.GetBacklightAsync();
            api.SetBacklightAsync(0.5);
            api.AdjustBacklightAsync(-0.25);
            api.RegisterVolumeAsync("volume");
            api.GetVolumeAsync();
            api.SetVolumeAsync(0.75);
            api.AdjustVolumeAsync(0.1);
            Console.WriteLine("Registered: {0} {1} {2}", api.PositionEventName, api.BacklightEventName, api.VolumeEventName);

            api.OnGetVolumeAsync -= getVolume;
            Console.WriteLine("GetSupported after removing the volume query: {0}", api.GetSupported());
            api.Exit();
        }
    }
}
