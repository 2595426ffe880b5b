// Stand-in for GTA IV's .NET ScriptHook: the base class of every script the hook loads.
// The hook (here: the example or a test) raises Tick, KeyDown and KeyUp through DoTick, DoKeyDown and DoKeyUp.
using System;
using System.Windows.Forms;

namespace GTA
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(Keys key) { Key = key; }

        public Keys Key { get; }
    }

    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public int Interval { get; set; }

        public Player Player => Game.Player;

        // The stand-in has no game time to wait for.
        public void Wait(int ms) { }

        public void DoTick() => Tick?.Invoke(this, EventArgs.Empty);

        public void DoKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));

        public void DoKeyUp(Keys key) => KeyUp?.Invoke(this, new KeyEventArgs(key));
    }
}
