using System.Collections.Generic;
using GarlaNo.ControlApi;
using NUnit.Framework;

namespace Tests
{
    public class ControlApiTests
    {
        [Test]
        public void GetSupportedListsSubscribedCommandsOnly()
        {
            var api = new ControlApiHost();
            Assert.AreEqual("[]", api.GetSupported());

            GetVolumeAsyncEventHandler getVolume = () => { };
            api.OnGetVolumeAsync += getVolume;
            api.OnTogglePause += () => { };
            Assert.AreEqual("[\"TogglePause\",\"RegisterVolumeAsync\",\"GetVolumeAsync\"]", api.GetSupported());

            api.OnGetVolumeAsync -= getVolume;
            Assert.AreEqual("[\"TogglePause\"]", api.GetSupported());
        }

        [Test]
        public void GetVersionAndDiscoverReturnTheHandlersResult()
        {
            var api = new ControlApiHost();
            Assert.AreEqual("", api.GetVersion());
            Assert.AreEqual("", api.Discover());

            api.OnGetVersion += args => args.Result = "1.2";
            api.OnDiscover += args => args.Result = "[\"tuner\"]";
            Assert.AreEqual("1.2", api.GetVersion());
            Assert.AreEqual("[\"tuner\"]", api.Discover());
        }

        [Test]
        public void PlayHandsOnTheUrls()
        {
            var api = new ControlApiHost();
            string[] received = null;
            api.OnPlay += args => received = args.Urls;
            var urls = new[] { "http://a/1.ts", "http://a/2.ts" };
            api.Play(urls);
            CollectionAssert.AreEqual(urls, received);
        }

        [Test]
        public void ToggleMenuAndExitCommandsRaiseTheirEvents()
        {
            var api = new ControlApiHost();
            var raised = new List<string>();
            api.OnTogglePause += () => raised.Add("pause");
            api.OnToggleFullscreen += () => raised.Add("fullscreen");
            api.OnToggleZoom += () => raised.Add("zoom");
            api.OnShowApplicationMenu += () => raised.Add("menu");
            api.OnExit += () => raised.Add("exit");

            api.TogglePause();
            api.ToggleFullscreen();
            api.ToggleZoom();
            api.ShowApplicationMenu();
            api.Exit();
            CollectionAssert.AreEqual(new[] { "pause", "fullscreen", "zoom", "menu", "exit" }, raised);
        }

        [Test]
        public void PositionBacklightAndVolumeReachTheRightHandler()
        {
            var api = new ControlApiHost();
            var raised = new List<string>();
            api.OnSetPositionAsync += args => raised.Add("set position " + args.Value);
            api.OnAdjustPositionAsync += args => raised.Add("adjust position " + args.Value);
            api.OnGetPositionAsync += () => raised.Add("get position");
            api.OnSetBacklightAsync += args => raised.Add("set backlight " + args.Value);
            api.OnAdjustBacklightAsync += args => raised.Add("adjust backlight " + args.Value);
            api.OnGetBacklightAsync += () => raised.Add("get backlight");
            api.OnSetVolumeAsync += args => raised.Add("set volume " + args.Value);
            api.OnAdjustVolumeAsync += args => raised.Add("adjust volume " + args.Value);
            api.OnGetVolumeAsync += () => raised.Add("get volume");

            api.SetPositionAsync(90);
            api.AdjustPositionAsync(-10);
            api.GetPositionAsync();
            api.SetBacklightAsync(0.5);
            api.AdjustBacklightAsync(-0.25);
            api.GetBacklightAsync();
            api.SetVolumeAsync(0.75);
            api.AdjustVolumeAsync(0.125);
            api.GetVolumeAsync();
            api.RegisterPositionAsync("pos");
            api.RegisterBacklightAsync("light");
            api.RegisterVolumeAsync("vol");

            CollectionAssert.AreEqual(new[] {
                "set position 90", "adjust position -10", "get position",
                "set backlight 0.5", "adjust backlight -0.25", "get backlight",
                "set volume 0.75", "adjust volume 0.125", "get volume" }, raised);
            Assert.AreEqual(new[] { "pos", "light", "vol" }, new[] { api.PositionEventName, api.BacklightEventName, api.VolumeEventName });
        }
    }
}
