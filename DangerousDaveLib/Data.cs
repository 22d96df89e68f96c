/*
 * Holds a level parked on Escape and a flag that makes GameSession.Update restore it.
 */
using DirectXRuntimeComponent;
using Windows.Storage;

namespace DangerousDaveLib
{
    class Data
    {
        public static Level level;
        public static bool resume = false; 
    }
}
