/*
 * Holds a copy of the keys held at snapshot time and reports whether a given key was among them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Core;
using Windows.System;

namespace Game.Input
{
    public sealed class KeyboardState : IKeyboardStateClass
    {
        internal List<VirtualKey> downkeys = new List<VirtualKey>();



        public bool IsKeyDown(VirtualKey Key)
        {
            return downkeys.Contains(Key);
        }
    }
}
