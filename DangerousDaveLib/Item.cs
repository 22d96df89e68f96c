/*
 * Represents one pickup in a level. Its kind picks a 96 by 96 cell of the Tiles sheet and a point
 * value. Its 40 by 40 screen box is shifted left by the level's scene and TileOffset each Update.
 * When collected, it flags the cup or gun on the level, or gives the player a jetpack, and plays a
 * sound.
 */
using DirectXRuntimeComponent;
using System;

namespace DangerousDaveLib
{
    class Item
    {
        private Vector2 origin;

        private PickupKind _itemType;
        public PickupKind itemType { get { return _itemType; } }

        private Vector2 basePosition;
        private float bounce;

        private Level level;
        public Level Level { get { return level; } }

        public Rectangle BoundingRectangle;
        private Rectangle sourceRectangle;

        public Item(Level level, Vector2 position, PickupKind itemtype)
        {
            this.level = level;
            basePosition = position;
            _itemType = itemtype;

            // Places the box with the same offset as Update, so it is positioned before the first
            // Update. Example: scene 2 with TileOffset 15 shifts X left by 600 pixels.
            BoundingRectangle = new Rectangle((int)basePosition.X - (this.Level.currentScene - 1) * this.Level.TileOffset * Tile.Width, (int)basePosition.Y, Tile.Width, Tile.Height);
            LoadContent();
        }

        /// <summary>
        /// Gun and JetPack, like any kind not listed, are worth 0 points.
        /// </summary>
        public int PointValue()
        {
            int returnValue = 0;
            if (itemType == PickupKind.RedDiamond)
                returnValue = 150;
            if (itemType == PickupKind.BlueDiamond)
                returnValue = 100;
            if (itemType == PickupKind.crown)
                returnValue = 300;
            if (itemType == PickupKind.Emerald)
                returnValue = 500;
            if (itemType == PickupKind.Pearl)
                returnValue = 50;
            if (itemType == PickupKind.Ring)
                returnValue = 200;
            if (itemType == PickupKind.Trophy)
                returnValue = 1000;            
            return returnValue;
        }

        public void LoadContent()
        {
            int variants = 0;
            int srX = 0;
            int srY = 0;

            if (itemType == PickupKind.BlueDiamond)
            {
                srX = 1; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.crown)
            {
                srX = 6; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.Pearl)
            {
                srX = 3; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.Ring)
            {
                srX = 5; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.Emerald)
            {
                srX = 4; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.RedDiamond)
            {
                srX = 2; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.Trophy)
            {
                srX = 0; srY = 5; variants = 1;
            }
            if (itemType == PickupKind.Gun)
            {
                srX = 5; srY = 2; variants = 1;
            }
            if (itemType == PickupKind.JetPack)
            {
                srX = 5; srY = 3; variants = 1;
            }

            // Column times TextureWidth and row times TextureHeight locate the cell. For example,
            // the crown at column 6, row 5 reads from (576, 480) at 96 by 96 and is scaled into
            // the 40 by 40 box.
            sourceRectangle = new Rectangle((Level.random.Next(variants) + srX) * Textures.TextureWidth, srY * Textures.TextureHeight, Textures.TextureWidth, Textures.TextureHeight);
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            // Recomputed every frame because the level's scene and TileOffset can change while the
            // item stays at its base position.
            BoundingRectangle.X = (int)basePosition.X - (this.Level.currentScene - 1) * this.Level.TileOffset * Tile.Width;
        }

        public void OnCollected(Player collectedBy)
        {
            if (itemType == PickupKind.Trophy)
                level.CupCollected = true;
            if (itemType == PickupKind.Gun)
            {
                Sounds.GunCollectedSound.Play();
                level.GunCollected = true;
            }
            if (itemType == PickupKind.JetPack)
            {
                // Picking up a jetpack sets Gas to 400 each time, rather than adding to what is
                // left.
                Level.Player.HasJetpack = true;
                Level.Player.Gas = 400;
            }           
            // Every kind except the gun, including the trophy and the jetpack, plays the gem
            // sound; the gun plays only its own.
            if (itemType != PickupKind.Gun)
                Sounds.GemCollectedSound.Play();
        }

        public void Draw(TimeSpan elapsedGameTime)
        {            
            Textures.Tiles.Draw(BoundingRectangle, sourceRectangle);
        }
    }
}
