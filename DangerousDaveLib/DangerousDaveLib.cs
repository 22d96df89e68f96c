/*
 * Shared enums for animation shapes, pickups, facing, enemies and textures.
 */
namespace DangerousDaveLib
{
    enum AnimationType
    {
        Square,
        Rectangular,
    }

    enum PickupKind
    {
        BlueDiamond = 1,
        Pearl,
        Ring,
        crown,
        Emerald,
        RedDiamond,
        Trophy,
        JetPack,
        Gun,
    }

    enum Direction
    {
        /// <summary>
        /// None is 0, the default value, and is what jetdirection holds when no flight key is
        /// pressed.
        /// </summary>
        None = 0,
        Left,
        Right,
        Top,
        Bottom
    }

    enum EnemyKind
    {
        Spider = 1,
        Bullet,
        Sun,
        Sun2,
        Bone,
        Cloud1,
        Skull,
        Green,
        Cloud2,
    }

    /// <summary>
    /// Public counterpart of TileTexture, with the same names and values from None = -1 to Stars.
    /// </summary>
    public enum Texture
    {
        None = -1,
        Rock,
        RedWall,
        BrownWall,
        BlueWall,
        Floor,
        Ledge,
        LedgeV,
        Hole,
        Grass,
        Exit,
        Tree,
        Water1,
        Water2,
        Fire1,
        Fire2,
        Stars
    }
}
