/*
 * An externally implemented pointer manager bound at construction to a game, a CoreWindow and a
 * SwapChainPanel, with Close.
 */
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace Game.Input
{
    public sealed class PointerManager
    {
        public extern PointerManager(IGame Game, CoreWindow Window, SwapChainPanel SwapPanel);

        public extern void Close();
    }
}
