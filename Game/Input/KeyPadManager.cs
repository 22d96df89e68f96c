/*
 * Declares a key-state enum and an externally implemented manager that is built on a CoreWindow,
 * answers per VirtualKey, and offers Close.
 */
using Windows.System;
using Windows.UI.Core;

namespace Game.Input
{
    enum KeyState
    {
        None,
        Pressed,
        Released,
        Hover
    }

    public sealed class KeyPadManager
    {
        public extern KeyPadManager(CoreWindow Window);
        public extern void Close();
        public extern bool IsKeyDown(VirtualKey Key);
    }
}
