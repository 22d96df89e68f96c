/*
 * Static holders shared by the whole game for sprite sheets and sound effects. They are filled in
 * GameSession.LoadContent and released in UnloadContent.
 */
using DirectXRuntimeComponent;


namespace DangerousDaveLib
{
    class Textures
    {
        /// <summary>
        /// Size in pixels of one cell in the sheets; Item multiplies these by column and row.
        /// </summary>
        public static int TextureHeight = 96;
        public static int TextureWidth = 96;

        public static Texture2D Blank; 
        public static Texture2D Tiles;
        public static Texture2D Sprites;
        public static Texture2D Tree;
    }

    class Sounds
    {
        public static ISoundEffect killedSound;
        public static ISoundEffect BurnedSound;
        public static ISoundEffect jumpSound;
        public static ISoundEffect ShotSound;
        public static ISoundEffect GunCollectedSound;
        public static ISoundEffect GemCollectedSound;
        public static ISoundEffect MenuSound;
    }
}
