/*
 * Tracks which keys are held in a CoreWindow by adding a key on key-down and removing it on
 * key-up. KeyPressed or KeyReleased is raised only when the held set actually changes, so repeated
 * key-downs for a key already held fire nothing. When the window is deactivated the set is emptied
 * without raising releases. GetState hands out a KeyboardState snapshot that later key events do
 * not alter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Core;
using Windows.Foundation;
using System.Runtime.InteropServices;
using Windows.System;

namespace Game.Input
{
    public sealed class KeyboardManager : IKeyPadManagerClass, IDisposable
    {
        CoreWindow window;
        List<VirtualKey> downkeys;
        public event EventHandler<KeyEventArgs> KeyPressed, KeyReleased;

        public KeyboardManager([In]CoreWindow Window)
        {
            downkeys = new List<VirtualKey>();
            window = Window;
            if (window != null)
            {
                try
                {
                    window.KeyDown += window_KeyDown;
                    window.KeyUp += window_KeyUp;
                    window.Activated += window_Activated;
                }
                catch
                {

                }
            }
        }

        void window_Activated(CoreWindow sender, WindowActivatedEventArgs args)
        {
            if (args.WindowActivationState == CoreWindowActivationState.Deactivated)
            {
                // Keys released while the window is inactive would otherwise stay in the set; no
                // KeyReleased is raised for the keys dropped here.
                downkeys.Clear();
            }
        }

        public KeyboardState GetState()
        {
            KeyboardState state = new KeyboardState();
            // ToList copies the list, so the snapshot stays fixed while downkeys keeps changing.
            state.downkeys = downkeys.ToList();
            return state;
        }

        public bool IsKeyDown(VirtualKey Key)
        {
            return downkeys.Contains(Key);
        }

        void window_KeyUp(CoreWindow sender, KeyEventArgs args)
        {
            // A key not in the set, such as one cleared on deactivation, raises no release.
            if (downkeys.Contains(args.VirtualKey))
            {
                downkeys.Remove(args.VirtualKey);
                if (KeyReleased != null)
                {
                    KeyReleased(this, args);
                }
            }
        }

        void window_KeyDown(CoreWindow sender, KeyEventArgs args)
        {
            if (!downkeys.Contains(args.VirtualKey))
            {
                downkeys.Add(args.VirtualKey);
                if (KeyPressed != null)
                {
                    KeyPressed(this, args);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                downkeys.Clear();
                window.KeyDown -= window_KeyDown;
                window.KeyUp -= window_KeyUp;
                window.Activated -= window_Activated;
                window = null;
                downkeys = null;
            }
            catch { }
        }
    }
}
