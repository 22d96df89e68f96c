using DirectXRuntimeComponent;

namespace Game.Input
{
    public sealed partial class PointerSample : IPointerPointClass
    {
        /// <summary>
        /// Where the pointer is, in the 800×450 game space, and whether it was pressed, released
        /// or only hovering.
        /// </summary>
        public Vector2 Point { get; set; }
        internal KeyState State { get; set; }
    }
}
