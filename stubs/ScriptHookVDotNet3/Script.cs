// Stand-in for the game and ScriptHookVDotNet: the base of the mod's scripts. The host (Host)
// creates every Script subclass and raises these events; Wait and Yield run the world on without
// ticking the other scripts.
using System;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event EventHandler Aborted;
        public event KeyEventHandler KeyDown;

        public static void Wait(int ms)
        {
            int frames = System.Math.Max(1, (ms + Host.FrameMs - 1) / Host.FrameMs);
            for (int i = 0; i < frames; i++)
            {
                Host.NextFrame();
            }
        }

        public static void Yield() => Wait(0);

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        internal void RaiseAborted() => Aborted?.Invoke(this, EventArgs.Empty);

        internal void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));
    }
}
