/*
 * Defines the tile kinds and the per-cell Tile, which stores a collision type and draws itself. A
 * Tile picks its sprite-sheet cell from its texture at construction, with a random starting frame.
 * Update then steps animated tiles every 0.1 s and shifts the tile's pixel X for the current scene
 * before Draw renders it. Position is in tile units and BoundingRectangle in pixels, at 40 per
 * tile.
 */
using DirectXRuntimeComponent;
using System;

namespace DangerousDaveLib
{
    /// <summary>
    /// Tree and None get no sourceRectangle in LoadContents; Tree draws from its own texture
    /// instead.
    /// </summary>
    enum TileTexture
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

    // Controls the collision detection and response behavior of a tile.
    enum CollisionType
    {
        /// <summary>
        /// Player collisions skip Passable tiles, push out of Impassable ones on either axis, treat
        /// Platform as solid only from above, and use Climb only to start climbing.
        /// </summary>
        Passable = 0,
        Impassable = 1,
        Platform = 2,
        Climb = 3
    }

    /// <summary>
    /// Random keeps the start frame chosen at load, Animated cycles the frames in order, and
    /// RandomAnimated picks a new random frame every step.
    /// </summary>
    enum FrameMode
    {
        Random = 0,
        Animated = 1,
        RandomAnimated = 2
    }

    // Stores information about the world.
    class Tile
    {
        public static readonly Vector2 Size = new Vector2(40, 40);
        public const int Width = 40;
        public const int Height = 40;
        public TileTexture texture;
        public CollisionType Collision;
        public FrameMode frameMode;
        Level level;
        /// <summary>
        /// Number of frames in the sheet row, starting at column offsetX; frame N is drawn from
        /// column offsetX + N.
        /// </summary>
        int FrameCount;
        int CurrentFrame;
        int offsetX;
        int offsetY;
        /// <summary>
        /// Seconds accumulated toward the next 0.1 s frame step.
        /// </summary>
        float time;

        public Rectangle sourceRectangle;

        #region Properties
        /// <summary>
        /// Gets the level of which this Tile belongs in.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }
        
        public Vector2 Position
        {
            get{ return position; }
        }
        Vector2 position;
       
        Rectangle _boundingRectangle;
        public Rectangle BoundingRectangle
        {
            get { return _boundingRectangle; }
        }
        #endregion

        #region Constructors
        public Tile(Level level,TileTexture texture, CollisionType collision, Vector2 position)
        {
            this.level = level;
            this.texture = texture;
            Collision = collision;
            this.position = position;

            // Tile (3, 2) gets the pixel box (120, 80, 40, 40). Update later rewrites X for the
            // current scene.
            _boundingRectangle = new Rectangle((int)(Position.X * Width), (int)(Position.Y * Height), Width, Height);
            LoadContents();
        }
        #endregion

        #region Load Content
        // Loads a tile from the texture
        private void LoadContents()
        {
            // Independent ifs each set the sheet row (offsetY), first column (offsetX), frame
            // count and mode for one texture. Water1 and Water2 share the same row and settings.
            if (texture == TileTexture.Rock)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 0;
                FrameCount = 6;
            }

            if (texture == TileTexture.RedWall)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 1;
                FrameCount = 5;
            }

            if (texture == TileTexture.BrownWall)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 2;
                FrameCount = 5;
            }

            if (texture == TileTexture.BlueWall)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 3;
                FrameCount = 5;
            }
            if (texture == TileTexture.Floor)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 4;
                FrameCount = 6;
            }

            if (texture == TileTexture.Ledge)
            {
                frameMode = FrameMode.Random;
                offsetX = 5;
                offsetY = 1;
                FrameCount = 1;
            }
            if (texture == TileTexture.Hole)
            {
                frameMode = FrameMode.Random;
                offsetX = 6;
                offsetY = 1;
                FrameCount = 1;
            }
            if (texture == TileTexture.LedgeV)
            {
                frameMode = FrameMode.Random;
                offsetX = 6;
                offsetY = 4;
                FrameCount = 1;
            }

            if (texture == TileTexture.Grass)
            {
                frameMode = FrameMode.Random;
                offsetX = 0;
                offsetY = 6;
                FrameCount = 2;
            }
            if (texture == TileTexture.Exit)
            {
                frameMode = FrameMode.Random;
                offsetX = 6;
                offsetY = 0;
                FrameCount = 1;
            }
            if (texture == TileTexture.Fire1)
            {
                frameMode = FrameMode.Animated;
                offsetX = 0;
                offsetY = 9;
                FrameCount = 4;
            }
            if (texture == TileTexture.Fire2)
            {
                frameMode = FrameMode.RandomAnimated;
                offsetX = 0;
                offsetY = 7;
                FrameCount = 7;
            }
            if (texture == TileTexture.Water1)
            {
                frameMode = FrameMode.Animated;
                offsetX = 0;
                offsetY = 8;
                FrameCount = 7;
            }
            if (texture == TileTexture.Water2)
            {
                frameMode = FrameMode.Animated;
                offsetX = 0;
                offsetY = 8;
                FrameCount = 7;
            }
            if (texture == TileTexture.Stars)
            {
                frameMode = FrameMode.Animated;
                offsetX = 4;
                offsetY = 9;
                FrameCount = 3;
            }

            if (texture != TileTexture.Tree && texture != TileTexture.None)
            {
                // The starting frame is random even for Random-mode tiles, so walls vary. Ledge,
                // Hole, LedgeV and Exit have a single frame; Ledge, for example, always uses
                // column 5 of row 1.
                CurrentFrame = Level.random.Next(FrameCount);
                sourceRectangle = new Rectangle(((CurrentFrame + offsetX) * Textures.TextureWidth), offsetY * Textures.TextureHeight, Textures.TextureWidth, Textures.TextureHeight);
            }
        }
        #endregion

        #region Update

        public void Update(TimeSpan elapsedGameTime)
        {
            if (frameMode == FrameMode.RandomAnimated)
            {
                time += (float)elapsedGameTime.TotalSeconds;
                // The while loop catches up on long steps: 0.25 s elapsed gives two frame changes
                // and leaves 0.05 s.
                while (time > 0.1f)
                {
                    time -= 0.1f;
                    CurrentFrame = Level.random.Next(FrameCount);
                    sourceRectangle.X = ((CurrentFrame + offsetX) * Textures.TextureWidth);
                }
            }

            if (frameMode == FrameMode.Animated)
            {
                time += (float)elapsedGameTime.TotalSeconds;
                while (time > 0.1f)
                {
                    time -= 0.1f;
                    CurrentFrame++;
                    // Wraps to frame 0 after the last one, so Stars cycles 0, 1, 2, 0.
                    if (CurrentFrame >= FrameCount)
                        CurrentFrame = 0;
                    sourceRectangle.X = ((CurrentFrame + offsetX) * Textures.TextureWidth);
                }
            }

            // Shifts X back by TileOffset columns for each scene after the first. In scene 2 with
            // TileOffset 15, column 25 draws at (25 - 15) × 40 = 400. Y is never changed here.
            _boundingRectangle.X = (int)((position.X - (this.Level.currentScene - 1) * this.Level.TileOffset) * Width);
        }
        #endregion

        #region Draw
        public void Draw(TimeSpan elapsedGameTime)
        {
            // Tree tiles draw the whole Tree texture into their box; every other texture uses its
            // own cell of the tile sheet.
            if (texture == TileTexture.Tree)
            {
                Textures.Tree.Draw(BoundingRectangle);
            }
            else
            {
                Textures.Tiles.Draw(BoundingRectangle, sourceRectangle);
            }
        }
        #endregion
    }
}
