/*
 * Moves one enemy or one enemy shot each frame and draws it. The constructor loads the animations
 * and sizes a bounding box. Update moves the object along a path chosen by its kind, and Draw
 * renders the sprite into that box. Each path is computed from startPosition and a phase value
 * that Update advances by elapsed time, so frame rate does not change speed. While the player
 * lives, an enemy inside the 0–800 horizontal range spawns Bullet-kind Enemy objects aimed at the
 * player and queues them in the level's add list. Dead enemies and shots far off either edge are
 * queued in its remove list.
 */
using System;
using DirectXRuntimeComponent;
using Game;


namespace DangerousDaveLib
{
    class Enemy
    {

        Level level;
        public Level Level
        {
            get { return level; }
        }

        Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        public EnemyKind enemytype;

        /// <summary>
        /// Passed unchanged to every shot this enemy spawns.
        /// </summary>
        string spriteSet;

        /// <summary>
        /// Limits random-chance kinds to one shot until it is cleared. Cloud1, Cloud2, Green and
        /// Skull clear it when their phase wraps at 2π. Spider clears it when its X passes 800.
        /// </summary>
        bool bulletFired;

        AnimationPlayer sprite;
        /// <summary>
        /// Anchor of every path. Enemy paths multiply it by 40, while a shot uses its copy of the
        /// shooter's pixel position unscaled.
        /// </summary>
        public Vector2 startPosition;

        /// <summary>
        /// Per-instance generator used for the random firing chances in FireBullet, seeded from the
        /// level's generator so enemies built in the same clock tick do not share a sequence.
        /// </summary>
        Random random = new Random(Level.random.Next());

        Animation dieAnimation;
        Animation idleAnimation;

        /// <summary>
        /// FireBullet sets this every update to face the player. A shot keeps the value copied from
        /// its shooter and uses it for its travel direction and sprite flip.
        /// </summary>
        public Direction FireDirection = Direction.Left;   

        /// <summary>
        /// Screen-pixel box. Update copies the truncated position into it every frame, and Draw
        /// renders the sprite into it.
        /// </summary>
        public Rectangle BoundingRectangle;
        Rectangle sourceRectangle;  

        /// <summary>
        /// Picks the sprite-sheet strip for each enemy kind. Bullet and any unlisted kind get an
        /// empty rectangle; the Bullet branch of LoadContent does not read this property.
        /// </summary>
        Rectangle SourceRectangle
        {
            get
            {
                if(enemytype == EnemyKind.Spider)
                    sourceRectangle = new Rectangle(1510, 0, 151, 105);

                else if (enemytype == EnemyKind.Sun2)
                    sourceRectangle = new Rectangle(0, 0, 1440, 144);

                else if (enemytype == EnemyKind.Sun)
                    sourceRectangle = new Rectangle(0, 156, 1500, 100);

                else if (enemytype == EnemyKind.Bone)
                    sourceRectangle = new Rectangle(0, 260, 1152, 96);

                 else if (enemytype == EnemyKind.Cloud1)
                   sourceRectangle = new Rectangle(1750, 0, 96, 96);

                else if (enemytype == EnemyKind.Cloud2)
                   sourceRectangle = new Rectangle(0, 356, 1400, 100);

                else if (enemytype == EnemyKind.Green)
                    sourceRectangle = new Rectangle(1555, 150, 96, 96);

                else if (enemytype == EnemyKind.Skull)
                    sourceRectangle = new Rectangle(1935, 0, 63, 96);

                else
                    sourceRectangle = new Rectangle();
               
                return sourceRectangle;
            }
        }

        public bool IsAlive = true;

        /// <summary>
        /// Path phase. It holds radians for the trigonometric kinds, a table index for Sun and
        /// Sun2, and distance travelled in pixels for Bullet.
        /// </summary>
        double phase;

        /// <summary>
        /// Per-step offsets in tiles for the Sun path, read in pairs as px[i], py[i] with i =
        /// (int)phase. Only px's length bounds i, so py must be at least as long as px.
        /// </summary>
        float[] px =
        {
        0, 0, 0, 0, 0, 0.1F, 0.1F, 0.2F, 0.2F, 0.2F, 0.3F, 0.3F, 0.4F, 0.5F, 0.5F, 0.6F, 0.7F, 0.8F,
        0.9F, 1, 1.1F, 1.2F, 1.3F, 1.4F, 1.5F, 1.6F, 1.7F, 1.8F, 1.9F, 2, 2.1F, 2.2F, 2.3F, 2.4F, 2.5F,
        2.6F, 2.7F, 2.8F, 2.9F, 3, 3.1F, 3.25F, 3.4F, 3.55F, 3.7F, 3.9F, 4.1F, 4.3F, 4.5F, 4.8F, 5F, 5.2F,
        5.35F, 5.50F, 5.65F, 5.8F, 5.9F, 6, 6.1F, 6.2F, 6.3F, 6.4F, 6.5F, 6.55F, 6.6F, 6.65F, 6.7F, 6.75F,
        6.8F, 6.85F, 6.9F, 6.95F, 7.0F, 7.05F, 7.1F, 7.15F, 7.15F, 7.2F, 7.2F, 7.2F, 7.25F, 7.25F, 7.25F,
        7.3F, 7.3F, 7.3F, 7.35F, 7.35F, 7.4F, 7.4F, 7.35F, 7.35F, 7.3F, 7.3F, 7.25F, 7.2F, 7.15F, 7.10F,
        7.05F, 7.0F, 6.95F, 6.9F, 6.8F, 6.7F, 6.6F, 6.5F, 6.4F, 6.3F, 6.2F, 6.1F, 5.9F, 5.7F, 5.5F, 5.3F,
        5.1F, 4.9F, 4.7F, 4.5F, 4.3F, 4.1F, 3.9F, 3.7F, 3.5F, 3.3F, 3.1F, 2.9F, 2.7F, 2.5F, 2.3F, 2.2F, 2.1F,
        2.0F, 1.9F, 1.8F, 1.7F, 1.6F, 1.5F, 1.4F, 1.3F, 1.2F, 1F, 0.9F, 0.8F, 0.7F, 0.6F, 0.5F, 0.4F, 0.3F,
        0.2F, 0.1F, 0F
    };

    float[] py =
        {
        1.0F, 1.2F, 1.3F, 1.4F, 1.5F, 1.6F, 1.7F, 1.8F, 1.9F, 2, 2.1F, 2.2F, 2.3F, 2.4F, 2.5F, 2.6F, 2.7F, 2.8F,
        2.9F, 3, 3.1F, 3.2F, 3.3F, 3.4F, 3.5F, 3.6F, 3.7F, 3.8F, 3.9F, 4.0F, 4.1F, 4.2F, 4.3F, 4.4F, 4.5F, 4.6F,
        4.7F, 4.8F, 4.9F, 4.9F, 5.0F, 5.1F, 5.1F, 5.2F, 5.3F, 5.3F, 5.35F, 5.35F, 5.4F, 5.4F, 5.45F, 5.45F, 5.45F,
        5.5F, 5.5F, 5.5F, 5.5F, 5.5F, 5.5F, 5.5F, 5.5F, 5.45F, 5.45F, 5.45F, 5.45F, 5.45F, 5.4F, 5.4F, 5.4F,
        5.35F, 5.35F,
        5.3F, 5.3F, 5.25F, 5.2F, 5.2F, 5.1F, 5.0F, 4.9F, 4.8F, 4.7F, 4.6F, 4.5F, 4.4F, 4.3F, 4.2F, 4.1F, 4F,
        3.85F, 3.7F, 3.55F, 3.4F, 3.25F, 3.1F, 2.95F, 2.7F, 2.55F, 2.4F, 2.25F, 2.1F, 1.95F, 1.8F, 1.65F, 1.5F,
        1.35F, 1.2F, 1.05F, 0.9F, 0.75F, 0.6F, 0.5F, 0.4F, 0.3F, 0.2F, 0.15F, 0.1F, 0.05F, 0F, -0.05F, -0.1F,
        -0.15F, -0.2F, -0.25F, -0.25F, -0.2F, -0.15F, -0.1F, -0.05F, 0F, 0.1F, 0.15F, 0.2F, 0.25F, 0.3F, 0.35F,
        0.4F,  0.45F,0.5F, 0.55F, 0.6F, 0.65F, 0.7F, 0.75F, 0.8F, 0.85F, 0.85F, 0.9F, 0.9F, 0.95F, 0.95F, 1F
        };

        /// <summary>
        /// Same scheme for Sun2. Only px2's length bounds the index, so py2 must be at least as
        /// long as px2.
        /// </summary>
        float[] px2 =
        {
        0, 0, 0, 0, 0, 0, 0, 0, 0.05F, 0.05F, 0.05F, 0.1F, 0.1F, 0.15F, 0.15F, 0.2F, 0.2F, 0.3F, 0.3F, 0.4F, 0.4F, 0.5F, 0.5F,
        0.6F, 0.7F, 0.8F, 0.9F, 0.9F,
        1, 1.1F, 1.2F, 1.3F, 1.4F, 1.5F, 1.6F, 1.7F, 1.8F, 1.9F, 2F, 2.1F, 2.2F, 2.3F, 2.4F, 2.5F,
        2.6F, 2.7F, 2.8F, 2.9F, 3, 3.1F, 3.2F, 3.3F, 3.4F, 3.5F, 3.6F, 3.7F, 3.7F, 3.8F, 3.8F, 3.8F, 3.8F,
        3.85F, 3.85F, 3.9F, 3.9F, 3.9F, 3.9F,
        3.9F, 3.9F, 3.9F, 3.9F, 3.85F, 3.85F, 3.8F, 3.8F, 3.8F, 3.8F, 3.8F, 3.75F,
        3.7F, 3.7F, 3.7F, 3.7F, 3.7F, 3.75F, 3.8F, 3.8F, 3.8F, 3.8F, 3.8F, 3.85F, 3.9F, 3.9F, 3.9F, 3.9F, 3.9F,
        3.8F, 3.8F, 3.7F,
        3.6F, 3.55F, 3.5F, 3.45F, 3.4F, 3.35F, 3.3F, 3.25F, 3.2F, 3.15F, 3.1F, 3.05F, 3F, 3.05F, 3.1F, 2.95F, 2.9F, 2.85F,
        2.8F, 2.75F,
        2.7F, 2.65F, 2.6F, 2.5F, 2.4F, 2.3F, 2.2F, 2.1F, 2F, 1.9F, 1.8F, 1.7F, 1.6F,
        1.5F, 1.4F, 1.3F, 1.2F, 1.1F, 1F, 0.9F, 0.8F, 0.7F, 0.6F, 0.5F, 0.4F, 0.3F, 0.2F, 0.1F, 0.5F
        };

        float[] py2 =
        {
        1.2F, 1.3F, 1.4F, 1.5F, 1.6F, 1.7F,
        1.8F, 1.9F, 2F, 2.1F, 2.2F, 2.3F, 2.4F, 2.5F, 2.6F, 2.7F, 2.8F, 2.9F, 3F, 3.1F, 3.2F, 3.3F, 3.4F, 3.5F,
        3.6F, 3.7F, 3.8F, 3.9F, 4F, 4.1F, 4.2F, 4.2F, 4.3F, 4.4F, 4.5F, 4.5F, 4.6F, 4.7F, 4.7F, 4.75F, 4.8F, 4.8F,
        4.8F, 4.85F, 4.85F, 4.9F, 4.9F, 4.9F, 4.9F, 4.85F, 4.8F, 4.8F, 4.7F, 4.6F, 4.5F, 4.4F, 4.3F, 4.2F, 4.1F,
        4F, 3.9F, 3.8F, 3.7F, 3.6F, 3.5F, 3.4F, 3.3F, 3.2F, 3.1F, 3F, 2.9F, 2.8F, 2.7F, 2.6F, 2.5F, 2.4F, 2.3F,
        2.2F, 2.1F, 2F, 1.9F, 1.8F, 1.7F, 1.6F, 1.5F, 1.4F, 1.3F, 1.2F, 1.1F, 1F, 0.9F, 0.8F, 0.7F, 0.6F, 0.5F,
        0.4F, 0.3F, 0.2F, 0.15F, 0.1F, 0.05F, 0F, 0F, 0F, 0F, 0F, 0F, 0F, 0F, 0F, 0.05F, 0.05F, 0.1F, 0.1F, 0.15F,
        0.15F, 0.15F, 0.2F, 0.25F, 0.3F, 0.35F, 0.4F, 0.5F, 0.5F, 0.6F, 0.7F, 0.75F, 0.75F, 0.8F, 0.8F, 0.75F,
        0.75F, 0.7F, 0.6F, 0.6F, 0.55F, 0.5F, 0.5F, 0.55F, 0.55F, 0.6F, 0.6F, 0.65F, 0.7F, 0.8F, 0.9F, 1F, 1.1F
        };

        /// <summary>
        /// Scene a shot was fired in. The shot's X moves 800 pixels left for each scene the level
        /// has advanced since then.
        /// </summary>
        public int startscene = 1;
        /// <summary>
        /// Enemy paths shift X left by one scene width for each scene past the first.
        /// </summary>
        public int currentscene = 1;

        /// <summary>
        /// Time since death. Once it exceeds one second, Update queues the enemy for removal.
        /// </summary>
        TimeSpan elapsed = new TimeSpan();

        /// <summary>
        /// Flipped each time the Sun2 table wraps, so that Sun2 alternates between two sets of
        /// firing steps.
        /// </summary>
        bool even = true;

        public Enemy(Level level, Vector2 startPosition, string spriteSet, EnemyKind enemytype)
        {
            this.level = level;
            this.startPosition = startPosition;
            // Built as a separate Vector2, so moving the enemy leaves startPosition, which every
            // path is computed from, unchanged.
            this.position = new Vector2(startPosition.X, startPosition.Y);
            this.enemytype = enemytype;
            this.spriteSet = spriteSet;

            LoadContent(spriteSet);
        }
      
        /// <summary>
        /// Clearing IsAlive stops all movement and firing in Update, and starts the one-second
        /// countdown to removal. The death animation keeps playing because Update returns before it
        /// would restore the idle animation.
        /// </summary>
        public void OnEnemyKilled(TimeSpan elapsedGameTime)
        {
            IsAlive = false;
            sprite.PlayAnimation(dieAnimation);
            Sounds.BurnedSound.Play();
        }

        /// <summary>
        /// Sets up the shared death strip and then the idle animation for the kind. The bounding
        /// box gets the frame size shrunk: by 2.4 for enemies and by 3.4 for shots.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            
            dieAnimation = new Animation(Textures.Sprites, 0.10f, true, new Rectangle(0, 456, 638, 40)
                );

            if (enemytype == EnemyKind.Spider || enemytype == EnemyKind.Skull || enemytype == EnemyKind.Green  )
            {
                // A random starting phase of 0–5 desynchronises enemies of the same kind placed in
                // one level.
                phase = random.Next(6);

                idleAnimation = new Animation(Textures.Sprites, 0.10f, true,
                    SourceRectangle, 1);

                int width = this.idleAnimation.FrameWidth;
                int left = (int)Position.X;
                int height = this.idleAnimation.FrameHeight;
                int top = (int)Position.Y;

                // Example: a frame 96 pixels high gives a box (int)(96 / 2.4) = 40 pixels high.
                BoundingRectangle = new Rectangle(left, top, (int)(width / 2.4), (int)(height / 2.4));
            }

            if (enemytype == EnemyKind.Bone || enemytype == EnemyKind.Sun || enemytype == EnemyKind.Sun2 || enemytype == EnemyKind.Cloud1 || enemytype == EnemyKind.Cloud2)
            {
                phase = random.Next(6);

                idleAnimation = new Animation(Textures.Sprites, 0.08f, true,
                    SourceRectangle);

                int width = this.idleAnimation.FrameWidth;
                int left = (int)Position.X;
                int height = this.idleAnimation.FrameHeight;
                int top = (int)Position.Y;

                BoundingRectangle = new Rectangle(left, top, (int)(width / 2.4), (int)(height / 2.4));
            }

            if (enemytype == EnemyKind.Bullet)
            {
                idleAnimation = new Animation(Textures.Tiles, 0.10f, false,
                    new Rectangle(576, 192, 57, 19), new Rectangle(576, 211, 57, 19),
                    1);

                int width = this.idleAnimation.FrameWidth;
                // A shot's phase keeps its default of 0, so its flight starts exactly at the
                // shooter's position.
                int x = (int)Position.X;
                int height = this.idleAnimation.FrameHeight;
                int y = (int)Position.Y;

                BoundingRectangle = new Rectangle(x, y, (int)(width / 3.4), (int)(height / 3.4));
            }

           

            // Idle is the starting animation; it is replaced only by OnEnemyKilled.
            sprite.PlayAnimation(idleAnimation);
        }


        /// <summary>
        /// Exactly one kind branch runs per call, and only while the object is alive. The box is
        /// then synced to the new position. Dead objects only count down their removal timer.
        /// </summary>
        public void Update(TimeSpan elapsedGameTime)
        {
            // Cloud2 swings horizontally with amplitude A·40 = 240 pixels around startX·40 + 240,
            // at a fixed height. With startX = 2 in scene 1, X ranges from 80 to 560.
            if (enemytype == EnemyKind.Cloud2 && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase +=  3 * elapsed;

                float A = 6;

                position.X = (currentscene - 1) * (-(level.TileOffset * Tile.Width)) + (startPosition.X * Tile.Width) + A * Tile.Width + (A * Tile.Width) * (float)Math.Sin(phase);
                position.Y = (startPosition.Y-.1F) * Tile.Height;

                // One full swing takes 2π/3 ≈ 2.1 seconds. Resetting the phase re-arms
                // bulletFired, allowing one more random shot per swing.
                if (phase >= 2 * Math.PI)
                {
                    bulletFired = false;

                    phase = 0;
                }

                FireBullet();

            }

            // Green swings 80 pixels either side of startX·40 + 80. It bobs at eight times that
            // rate between startY·40 − 16 and startY·40.
            if (enemytype == EnemyKind.Green && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 3 * elapsed;

                float A = 2;

                position.X = (currentscene - 1) * (-(level.TileOffset * Tile.Width)) + (startPosition.X * Tile.Width) + A * Tile.Width + (A * Tile.Width) * (float)Math.Sin(phase);
                position.Y = (startPosition.Y) * Tile.Height -  8 + 8 * (float)Math.Cos(8 * phase);

                if (phase >= 2 * Math.PI)
                {
                    bulletFired = false;

                    phase = 0;
                }

                FireBullet();
            }

            // Multiplying by sin(2x) pulls Skull back through its centre (startX·40 + 60,
            // startY·40 + 60) twice per cycle. This traces a looped path at most 60 pixels from
            // that centre.
            if (enemytype == EnemyKind.Skull && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 2 * elapsed;

                float A = 1.5F;

                position.X = (currentscene - 1) * (-(level.TileOffset * Tile.Width)) + (startPosition.X * Tile.Width) + A * Tile.Width + (A * Tile.Width) * (float)(Math.Sin(45 * (Math.PI / 180) + phase) * Math.Sin(2 * phase));
                position.Y = (startPosition.Y) * Tile.Height + A * Tile.Height + (A * Tile.Height) * (float)(Math.Cos(45 * (Math.PI / 180) + phase) * Math.Sin(2 * phase));

                if (phase >= 2 * Math.PI)
                {
                    bulletFired = false;

                    phase = 0;
                }

                FireBullet();
            }

            // Cloud1 circles an ellipse 60 pixels wide and 100 pixels tall each side of
            // (startX·40, startY·40 + 100).
            if (enemytype == EnemyKind.Cloud1 && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 3 * elapsed;

                position.X = (currentscene - 1) * (-(level.TileOffset * Tile.Width)) + (startPosition.X * Tile.Width)+ (60) * (float)Math.Sin(phase);
                position.Y = (startPosition.Y * Tile.Height)+100 + (100) * (float)Math.Cos(phase);

                if (phase >= 2 * Math.PI)
                {
                    bulletFired = false;

                    phase = 0;
                }

                FireBullet();
            }

            // Bone sweeps 0–400 pixels right of startX·40 at a fixed height. It does not use
            // bulletFired.
            if (enemytype == EnemyKind.Bone && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;
         
                phase += 2.5 * elapsed;

                position.X = (currentscene - 1) * (-(level.TileOffset * Tile.Width)) + (startPosition.X * Tile.Width) + 200 + (200) * (float)Math.Sin(phase);

                if (phase >= 2 * Math.PI)
                {
                    // Landing exactly on 0 here is what makes Bone fire, once per sweep, in the
                    // FireBullet call below.
                    phase = 0;
                }

                position.Y = (startPosition.Y * Tile.Height);

                FireBullet();

            }

            // Spider's phase never wraps; sine and cosine repeat on their own. It swings 320
            // pixels around startX·40 + 540 and dips by up to 60 pixels five times per swing.
            if (enemytype == EnemyKind.Spider && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 1.5 * elapsed;

                position.X = ((currentscene - 1) * (-800)) + (startPosition.X * Tile.Width) + 540 + (320) * (float)Math.Sin(phase);
                position.Y = (startPosition.Y * Tile.Height) - 0 - 60 * (float)Math.Cos(phase * 5);

                FireBullet();

            }

            // A shot travels 300 pixels per second from 40 pixels right of its spawn point, in
            // FireDirection, at a constant Y.
            if (enemytype == EnemyKind.Bullet && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 300 * elapsed;

                if (FireDirection == Direction.Left)
                    position.X = (level.currentScene - startscene) * (-800) + startPosition.X + 40 - (float)phase;
                else
                    position.X = (level.currentScene - startscene) * (-800) + startPosition.X + 40 + (float)phase;

                // A shot 800 pixels beyond either edge, past its own width on the left, is
                // removed.
                if (Position.X < -BoundingRectangle.Width - 800 || Position.X > 800 + 800)
                    level.removeenemies.Add(this);

            }

            // Sun steps through its tables at 60 entries per second, which is one entry per update
            // at 60 updates per second.
            if (enemytype == EnemyKind.Sun && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 60 * elapsed;

                // Wrapping before indexing keeps (int)phase below px's length.
                if (phase >= px.GetLength(0))
                {
                    phase = 0;
                }


                // Example: phase = 10.7 reads px[10] and py[10], which are scaled by 40 into pixels.
                position.X = ((currentscene - 1) * (-600) + startPosition.X * Tile.Width + px[(int)phase] * Tile.Width);
                position.Y = startPosition.Y * Tile.Height + py[(int)phase] * Tile.Height - 4;

                FireBullet();

            }

            if (enemytype == EnemyKind.Sun2 && IsAlive)
            {
                float elapsed = (float)elapsedGameTime.TotalSeconds;

                phase += 60 * elapsed;

                if (phase >= px2.GetLength(0))
                {
                    phase = 0;
                    // Sun2 uses a 12-pixel extra right shift and a 40-pixel raise relative to Sun.
                    even = !even;
                }

                position.X = ((currentscene - 1) * (-600) + 12 +startPosition.X * Tile.Width + px2[(int)phase] * Tile.Width);
                position.Y = startPosition.Y * Tile.Height + py2[(int)phase] * Tile.Height - 40;
                FireBullet();
            }


            // Truncated to whole pixels, so the box and the drawn sprite land on pixel boundaries.
            BoundingRectangle.X = (int)Position.X;
            BoundingRectangle.Y = (int)Position.Y;


            if (!IsAlive)
            {
                elapsed += elapsedGameTime;

                if (elapsed.TotalSeconds > 1)
                {
                    elapsed = new TimeSpan();
                    // The timer is reset before queueing, so the countdown restarts if Update runs
                    // on this object again.
                    Level.removeenemies.Add(this);
                }

                return;
            }

            else
            {
                sprite.PlayAnimation(idleAnimation);
            }

          


        }

        /// <summary>
        /// Aims every kind at the player by comparing box X positions, then spawns shots by
        /// kind-specific rules. New shots go to the level's add list rather than straight into
        /// play. Each shot takes the firing scene as its startscene.
        /// </summary>
        private void FireBullet()
        {

            if (BoundingRectangle.X < Level.Player.BoundingRectangle.X)
                FireDirection = Direction.Right;
            else
                FireDirection = Direction.Left;

            if (level.Player.IsAlive)
            {
                #region SPIDER
                if (enemytype == EnemyKind.Spider)
                {
                    // Spider fires at most once per visit to X ≤ 800. It needs a 1-in-16 roll and
                    // a Y between 160 and 230.
                    if (position.X <= 800)
                    {
                        if(!bulletFired && random.Next(16) == 8 && (int)position.Y >=160 && (int)position.Y <=230)
                        {
                        bulletFired = true;

                        // The shot gets a clone of the position, so its path is anchored where it
                        // was fired.
                        Enemy fire = new Enemy(Level, position.Clone(), spriteSet, EnemyKind.Bullet);
                        fire.startscene = level.currentScene;
                        fire.FireDirection = FireDirection;
                        Level.addenemies.Add(fire);
                        }
                        
                    }
                    else
                        bulletFired = false;
                }

                #endregion

                #region Sun1
                if (enemytype == EnemyKind.Sun && (position.X > 0 && position.X < 800))
                {
                    // A shot fires on each update whose step index equals a listed value. The
                    // number fired therefore depends on how many updates land on each listed
                    // index.
                    if ((int)phase == 10 || (int)phase == 46 || (int)phase == 90 || (int)phase == 110)
                    {
                        Enemy fire = new Enemy(Level, position.Clone(), spriteSet, EnemyKind.Bullet);
                        fire.startscene = level.currentScene;
                        fire.FireDirection = FireDirection;
                        Level.addenemies.Add(fire);
                    }
                }
                #endregion

                #region Sun2
                if (enemytype == EnemyKind.Sun2 && (position.X > 0 && position.X < 800))
                {
                    // The even flag alternates between steps 60 and 100 and steps 74 and 130 on
                    // successive passes through the Sun2 table.
                    if ((even && ((int)phase==100 || (int)phase==60)) || (!even && ((int)phase==74 || (int)phase==130)))
                    {
                        Enemy fire = new Enemy(Level, position.Clone(), spriteSet, EnemyKind.Bullet);
                        fire.startscene = level.currentScene;
                        fire.FireDirection = FireDirection;
                        Level.addenemies.Add(fire);
                        
                    }
                }
                #endregion

                #region BONE
                // The phase == 0 test matches only right after the phase reset in Update. The shot
                // spawns 20 pixels lower.
                if (enemytype == EnemyKind.Bone && ((position.X > 0) && position.X < 800) && phase == 0)
                {
                    Enemy fire = new Enemy(Level, new Vector2(position.X, position.Y + 20), spriteSet, EnemyKind.Bullet);
                    fire.startscene = level.currentScene;
                    fire.FireDirection = FireDirection;
                    Level.addenemies.Add(fire);
                }

                #endregion

                #region CLOUD1
                if (enemytype == EnemyKind.Cloud1 || enemytype == EnemyKind.Skull || enemytype == EnemyKind.Green || enemytype == EnemyKind.Cloud2)
                {
                    // Each update has a 1-in-40 chance, limited to one shot per path cycle by
                    // bulletFired. The shot spawns 20 pixels below the enemy.
                    if (position.X > 0 && position.X < 800 && random.Next(40) == 20 && !bulletFired)
                    {
                        bulletFired = true;
                        Enemy fire = new Enemy(Level, new Vector2(position.X, position.Y + 20), spriteSet, EnemyKind.Bullet);
                        fire.startscene = level.currentScene;
                        fire.FireDirection = FireDirection;
                        Level.addenemies.Add(fire);
                    }
                }
                #endregion

            }
        }


        public void Draw(TimeSpan elapsedGameTime)
        {
            // Shots are drawn mirrored when heading left. Enemies are always drawn unmirrored,
            // scaled into their shrunken box.
            if (enemytype == EnemyKind.Bullet)
                sprite.Draw(elapsedGameTime, BoundingRectangle, FireDirection == Direction.Left);
            else
                sprite.Draw(elapsedGameTime, BoundingRectangle);
        }


    }
}
