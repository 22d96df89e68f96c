/*
 * An externally implemented keyboard query with a parameterless constructor that answers per
 * VirtualKey.
 */
using Windows.System;

namespace Game.Input
{
    public sealed class KeyboardState
    {
        public extern KeyboardState();
        public extern bool IsKeyDown(VirtualKey Key);
    }
}
