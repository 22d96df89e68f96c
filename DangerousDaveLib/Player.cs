/*
 * Runs one player character through each Update call: GetInput reads the keyboard, ApplyPhysics
 * moves the player, then Update picks an animation and advances at most one bullet, and Draw
 * renders both. Three movement modes share the position and velocity fields. Jetpack flight needs
 * a jetpack, gas above zero and the J toggle. Ladder climbing needs canClimb and climbing, which
 * HandleCollisions sets. Otherwise the walk, jump and gravity model runs. The input flags movement
 * and isJumping are cleared at the end of Update, so GetInput must run before ApplyPhysics in the
 * same call. HandleCollisions pushes the player's box out of tiles and also ends the bullet when
 * it enters a solid or platform tile.
 */
using System;
using Windows.UI.Core;
using DirectXRuntimeComponent;
using Windows.System;

namespace DangerousDaveLib
{
    class Player
    {
        // Constants for controling horizontal movement
        const float MoveAcceleration = 13000.0f;
        const float MaxMoveSpeed = 1750.0f;
        /// <summary>
        /// Drag is multiplied into horizontal velocity on every physics step, so speed decays
        /// geometrically once input stops. ApplyPhysics shows the resulting top speed.
        /// </summary>
        const float GroundDragFactor = 0.42f;
        const float AirDragFactor = 0.53f;
        // Constants for controlling vertical movement
        const float MaxJumpTime = .45f;
        /// <summary>
        /// Negative because Y grows downward. DoJump scales it by a curve that falls to zero at
        /// MaxJumpTime.
        /// </summary>
        const float JumpLaunchVelocity = -2200.0f;
        /// <summary>
        /// ApplyPhysics halves this, so the effective gain is 1700 per second squared.
        /// </summary>
        const float GravityAcceleration = 3400.0f;
        /// <summary>
        /// Clamps vertical speed to ±250, and ApplyPhysics uses it to clamp horizontal speed as
        /// well.
        /// </summary>
        const float MaxFallSpeed = 250.0f;
        /// <summary>
        /// Exponent of the jump curve in DoJump.
        /// </summary>
        const float JumpControlPower = 0.1f;
        const float MoveStickScale = 1.0f;
        // Animations
        Animation idleAnimation;
        Animation runAnimation;
        Animation jumpAnimation;
        Animation flyingAnimation;
        Animation dieAnimation;
        Animation climbAnimation;
        // Sprite Player
        AnimationPlayer sprite;
        // Player's Move Position
        Vector2 delta;
        // Player Direction
        Direction direction;
        /// <summary>
        /// The single direction of jetpack travel for this step. GetInput resets it to None in
        /// flight mode, so with no key held the player hovers in place.
        /// </summary>
        Direction jetdirection;
        // Level player is in.
        Level level;
        // True if the player is alive.
        bool isAlive;
        /// <summary>
        /// HandleCollisions sets this when a jump presses into the side of a climb tile. It is
        /// cleared on a solid side hit, a vertical resolution, or any passable tile in range.
        /// climbing copies it during each collision pass.
        /// </summary>
        public bool canClimb { get; set; }
        public bool climbing { get; set; }
        /// <summary>
        /// Gates ApplyPhysics in Update. GetInput sets it true on every call, and OnKilled sets it
        /// false.
        /// </summary>
        public bool CanDie;
        #region Properties

        /// Gets the level the player is in.

        public Level Level
        {
            get { return level; }
        }

        /// Gets wether or not the player is alive.

        public bool IsAlive
        {
            get { return isAlive; }
        }
    
        /// Gets or sets the player position.

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        Vector2 position;


        /// Gets or sets the jetpack gas.
        public float Gas
        {
            get { return gas; }
            set { gas = value; }
        }
        float gas;

        /// <summary>
        /// Bottom edge of the box at the end of the previous HandleCollisions. A tile counts as
        /// ground only if this edge was at or above the tile's top.
        /// </summary>
        float previousBottom;

        /// Gets or sets the player velocity.
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        Vector2 velocity;
    
        /// Gets wether or not the player is on ground.
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// The J key event flips this regardless of HasJetpack or Gas. Flight needs all three
        /// conditions.
        /// </summary>
        public bool isJetOn = false;

        bool isOnGround;

        /// Gets whether player is carrying a jetpack.

        public bool HasJetpack
        {
            get { return hasJetpack; }
            set { hasJetpack = value; }
        }

        /// Gets the player bounding rectangle position.

        public Rectangle BoundingRectangle
        {
            get
            {
                // localBounds is (0, -20, 40, 40), so the box is 40x40 and ends at Position.Y,
                // which makes Position the bottom center. For example, Position (100, 200) gives a
                // box at X 80, Y 160.
                boundingRectangle.X = (int)(Position.X - 20) + localBounds.X;
                boundingRectangle.Y = (int)(Position.Y - 20) + localBounds.Y;
                return boundingRectangle;
            }
        }
        #endregion

        #region Initialization
        bool hasJetpack;
        /// <summary>
        /// Horizontal input of -1, 0 or 1 from GetInput. It is zeroed at the end of each Update.
        /// </summary>
        float movement;
        bool isJumping;
        bool wasJumping;
        /// <summary>
        /// Seconds elapsed in the current jump. DoJump applies its launch curve only while 0 &lt;
        /// jumpTime &lt;= MaxJumpTime.
        /// </summary>
        float jumpTime;
        Rectangle localBounds;
        Rectangle boundingRectangle;
        public Rectangle BulletBound;
        /// <summary>
        /// Sentinel meaning no bullet is in flight. StopBullet sets BulletPosition back to it, and
        /// a new shot spawns only while BulletPosition equals it.
        /// </summary>
        static readonly Vector2 InvalidPosition = new Vector2(-10.0f, -10.0f);
        Vector2 BulletPosition = InvalidPosition;
        /// <summary>
        /// Player position at the moment of firing. The bullet's X is measured from this point.
        /// </summary>
        Vector2 BulletFirePosition;
        bool BulletFired;


        public Player(Level level, Vector2 position)
        {
            this.level = level;
            // LoadContent must come first because Reset plays idleAnimation, which LoadContent
            // creates.
            LoadContent();
            Reset(position);
            GameSession.KeyManager.KeyPressed += KeyManager_KeyPressed;
        }

        internal void KeyManager_KeyPressed(object sender, KeyEventArgs e)
        {
            // Each press flips flight mode. The toggle is kept even without a jetpack or gas, so
            // flight starts as soon as both are available.
            if (e.VirtualKey == VirtualKey.J)
                isJetOn = !isJetOn;
        }

        /// Loads the player sprite sheet and bounding box
        
        public void LoadContent()
        {
            // Load animated textures.
            direction = Direction.Right;
            // Each Animation takes the sprite sheet, a frame time of 0.1 s, a bool that is false
            // only for the jump animation, and source rectangles. Every two-rectangle
            // animation has its pair 96 pixels apart vertically; the die animation has a single
            // rectangle.
            idleAnimation = new Animation(Textures.Sprites, 0.1f, true, ((new Rectangle(1526,318,96,96))), (new Rectangle(1526, 414, 96, 96)));
            runAnimation = new Animation(Textures.Sprites, 0.1f, true, ((new Rectangle(1754, 114, 288, 96))), (new Rectangle(1754, 210, 288, 96)));
            jumpAnimation = new Animation(Textures.Sprites, 0.1f, false, ((new Rectangle(1622, 318, 96, 96))), (new Rectangle(1622, 414, 96, 96)));
            flyingAnimation = new Animation(Textures.Sprites, 0.1f, true, ((new Rectangle(1430, 318, 96, 96))), (new Rectangle(1430, 414, 96, 96)));
            dieAnimation = new Animation(Textures.Sprites, 0.1f, true, (new Rectangle(0, 456, 638, 40)));
            climbAnimation = new Animation(Textures.Sprites, 0.1f, true, ((new Rectangle(1718, 318, 96, 96))), (new Rectangle(1718, 414, 96, 96)));

            // Calculate bounds within texture size.
            int width = 40;
            int left = (40 - width) / 2;
            int height = 40;
            // top is -20, so the box reaches from 40 above Position.Y down to Position.Y, as
            // BoundingRectangle applies it.
            int top = 20 - height;
            localBounds = new Rectangle(left, top, width, height);
            boundingRectangle = new Rectangle(left, top, width, height);

            int bulletwidth = 16;
            int bulletheight = 5;
            // The bullet hit box is 16x5 and sits at the origin until a shot places it.
            BulletBound = new Rectangle(0, 0, bulletwidth, bulletheight);
        }
        #endregion

        /// Resets player to live state

        public void Reset(Vector2 position)
        {
            // Only position, velocity, isAlive and the idle animation are reset here. The bullet,
            // jetpack, gas, flight toggle and jump state keep their values.
            Position = position.Clone();
            Velocity = new Vector2();
            isAlive = true;
            sprite.PlayAnimation(idleAnimation);
        }

        /// Handles input, performs physics, and animates the player sprite.

        public void Update(TimeSpan elapsedGameTime)
        {
            GetInput(elapsedGameTime);

            // GetInput above sets CanDie true on every call, so in practice this gate depends on
            // IsAlive and ReachedExit.
            if (IsAlive && !this.Level.ReachedExit && CanDie == true)
            {
                ApplyPhysics(elapsedGameTime);
            }

            if (IsAlive && IsOnGround)
            {
                // Run plays when horizontal speed exceeds 0.02. Drag, and the zeroing in
                // ApplyPhysics when a wall stops the move, bring a stopped player below that
                // threshold.
                if (Math.Abs(Velocity.X) - 0.02f > 0)
                {
                    sprite.PlayAnimation(runAnimation);
                }
                else
                {
                    sprite.PlayAnimation(idleAnimation);
                }
            }
            // Checked after the ground case, so the climb animation wins when both apply.
            if (canClimb == true && climbing == true)
            {
                sprite.PlayAnimation(climbAnimation);
            }

            // These flags last for one Update only. GetInput sets them again on the next call only
            // if the keys are still down.
            movement = 0.0f;
            isJumping = false;

            // Facing follows the sign of velocity, so zero velocity keeps the last facing. Jet
            // flight sets direction directly in GetInput.
            if (Velocity.X > 0)
                direction = Direction.Right;
            if (Velocity.X < 0)
                direction = Direction.Left;

            // A bullet spawns only when Space has set BulletFired and none is in flight. Its
            // direction is locked here, so turning afterwards does not steer it.
            if (IsAlive && BulletPosition == InvalidPosition && BulletFired == true)
            {
                Sounds.ShotSound.Play();
                BulletFirePosition = Position.Clone();

                BulletPosition = new Vector2();

                BulletPosition.X = Position.X - BoundingRectangle.Width / 2;
                BulletPosition.Y = Position.Y - BoundingRectangle.Height / 2;

                bulletdirection = direction;
            }

            if (IsAlive && BulletPosition != InvalidPosition && BulletFired)
            {
                // bulletDistance grows at 300 per second from firing; after 0.5 s the bullet is 150
                // from BulletFirePosition.X. Y stays at the spawn height, 20 above Position.Y.
                bulletDistance += (float)(300.0f * elapsedGameTime.TotalSeconds);

                if (bulletdirection == Direction.Left)
                {
                    BulletPosition.X = BulletFirePosition.X - bulletDistance;
                }
                else if (bulletdirection == Direction.Right)
                {
                    BulletPosition.X = BulletFirePosition.X + bulletDistance;
                }

                BulletBound.X = (int)BulletPosition.X;
                BulletBound.Y = (int)BulletPosition.Y;

                // Leaving the horizontal range 0 to 800 ends the shot. Tile hits end it in
                // HandleCollisions.
                if (BulletPosition.X > 800 || BulletPosition.X < 0)
                {
                    StopBullet();
                }
            }
        }
        float bulletDistance;

        /// <summary>
        /// Puts the bullet back on the sentinel, moves its box to (-10, -10), clears BulletFired
        /// and resets the travelled distance, which allows the next shot.
        /// </summary>
        public void StopBullet()
        {
            BulletPosition = InvalidPosition;
            BulletBound.X = (int)BulletPosition.X;
            BulletBound.Y = (int)BulletPosition.Y;
            BulletFired = false;
            bulletDistance = 0;
        }
        
        #region Levels and Movement

        /// Gets player entered input from keyboard state

        float e;

        private void GetInput(TimeSpan elapsedGameTime)
        {
            // ApplyPhysics repeats this test after Gas has been reduced here. So on the step where
            // gas runs out, flight input is read but walking physics runs.
            if (HasJetpack == true && Gas>0 && isJetOn)
            {
                jetdirection = Direction.None;
               
                // Gas burns at 40 per second while flying; 100 gas lasts 2.5 s.
                Gas-= ((float)(40*elapsedGameTime.TotalSeconds));

                if (Gas <= 0)
                    sprite.PlayAnimation(jumpAnimation);

                CanDie = true;

                if (GameSession.KeyState != null)
                {
                    // Later checks overwrite earlier ones, so with several keys held the priority
                    // is Down, then Up, then Right, then Left. Up or Down alone leaves the facing
                    // unchanged.
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Left))
                    {
                        direction =jetdirection = Direction.Left;
                    }
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Right))
                    {
                        direction = jetdirection = Direction.Right;
                    }
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Up))
                    {
                        jetdirection = Direction.Top;
                    }
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Down))
                    {
                        jetdirection = Direction.Bottom;
                    }
                    // Firing needs the level's gun flag. BulletFired stays set until StopBullet
                    // clears it.
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Space) && (level.GunCollected == true))
                    {
                        BulletFired = true;
                    }
                }
            }
            else
            {
                if (Math.Abs(movement) < 0.5f)
                    movement = 0f;

                CanDie = true;

                if (GameSession.KeyState != null)
                {
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Left))
                    {
                        movement =-1;
                    } 
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Right))
                    {
                        // Right is read after Left, so holding both keys moves right.
                        movement =1;
                    }
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Up))
                    {
                        // Holding Up requests a jump on every Update, and DoJump latches the
                        // request into jumpStarted.
                        isJumping = true;
                    }
                    if (GameSession.KeyState.IsKeyDown(VirtualKey.Space) && (level.GunCollected == true))
                    {
                        BulletFired = true;
                    }
                }
            }
        }

        /// Updates player physics state

        public void ApplyPhysics(TimeSpan elapsedGameTime)
        {
            if (HasJetpack == true && Gas > 0 && isJetOn)
            {

                // Flight ignores velocity and gravity. Position moves 170 per second along the
                // single jetdirection, about 2.8 per step at 60 updates a second.
                if (jetdirection == Direction.Top)
                {
                    position.Y = position.Y - (float)(170 * elapsedGameTime.TotalSeconds);
                }

                if (jetdirection == Direction.Bottom)
                {
                    position.Y = position.Y + (float)(170 * elapsedGameTime.TotalSeconds);
                }

                if (jetdirection == Direction.Left)
                {
                    position.X = position.X - (float)(170 * elapsedGameTime.TotalSeconds);
                }

                if (jetdirection == Direction.Right)
                {
                    position.X = position.X + (float)(170 * elapsedGameTime.TotalSeconds);
                }
                sprite.PlayAnimation(flyingAnimation);
                HandleCollisions(elapsedGameTime);
                // Cleared after collisions, so flying never counts as standing, even over ground.
                isOnGround = false;
            }
            else
            {
                if (canClimb == true && climbing ==true)
                {
                    // Climbing moves 5 per call, not scaled by elapsed time, and no gravity
                    // applies, so releasing the keys holds the player in place.
                    if(isJumping)
                    position.Y = position.Y - 5;

                    position.X = position.X + movement * 5;

                    HandleCollisions(elapsedGameTime);
                }
                else
                {
                    // At 60 updates a second elapsed is about 0.0167. One step then adds 216.7 ×
                    // movement to horizontal speed and 28.3 to vertical speed, since gravity is
                    // halved, before the ±250 clamp.
                    float elapsed = (float)elapsedGameTime.TotalSeconds;

                    // Clone the current player position so that we can apply time independant physics.
                    Vector2 previousPosition = new Vector2(Position.X, Position.Y);

                    // Update Velocity X by our movement acceleration.
                    velocity.X += movement * MoveAcceleration * elapsed;

                    // Updates Y velocity via Gravity
                    float updatedYVelocity = velocity.Y + (GravityAcceleration * elapsed)*.5f;

                    // Clamp Y velocity to ensure its between -MaxFallSpeed and MaxFallSpeed.
                    velocity.Y = (updatedYVelocity > MaxFallSpeed) ? MaxFallSpeed : (updatedYVelocity < -MaxFallSpeed) ? -MaxFallSpeed : updatedYVelocity;

                    // Jump
                    velocity.Y = DoJump(velocity.Y, elapsedGameTime);

                    // Drag applies after acceleration. On the ground at 60 updates a second with a
                    // key held, speed settles where v = 0.42 × (v + 216.7), which is about 157, or
                    // 2.6 per step.
                    if (IsOnGround == true)
                        velocity.X *= GroundDragFactor;
                    else
                        velocity.X *= AirDragFactor;

                    // Horizontal speed is clamped with MaxFallSpeed, so it stays within ±250.
                    velocity.X = (velocity.X > MaxFallSpeed) ? MaxFallSpeed : (velocity.X < -MaxFallSpeed) ? -MaxFallSpeed : velocity.X;

                    // A tentative move; HandleCollisions then pushes the box back out of any tiles
                    // it entered.
                    Position.X += velocity.X * elapsed;
                    Position.Y += velocity.Y * elapsed;
                    HandleCollisions(elapsedGameTime);

                    // An axis that the collisions fully cancelled loses its velocity, so the
                    // player does not keep pressing into a wall or build up fall speed while
                    // standing.
                    if (Position.X == previousPosition.X)
                        velocity.X = 0;

                    if (Position.Y == previousPosition.Y)
                        velocity.Y = 0;

                    // Compared in whole pixels. With no vertical progress, jumpTime resets and the
                    // next DoJump ends the jump, as when the head hits a ceiling.
                    if ((int)Position.Y == (int)previousPosition.Y)
                        jumpTime = 0;
                }
            }
        }
        bool jumpStarted;
        /// <summary>
        /// Returns the vertical velocity to use: during a timed jump it replaces the gravity value
        /// with a launch curve, otherwise it passes velocityY through. A jump starts only on the
        /// ground with wasJumping false, and it continues while jumpTime &gt; 0.
        /// </summary>
        private float DoJump(float velocityY, TimeSpan elapsedGameTime)
        {
            if (isJumping == true)
                jumpStarted = true;

            if (jumpStarted)
            {
                if (((!wasJumping && IsOnGround)) || jumpTime > 0.0f)
                {
                    if (jumpTime == 0)
                        Sounds.jumpSound.Play();

                    jumpTime += (float)elapsedGameTime.TotalSeconds;
                    sprite.PlayAnimation(jumpAnimation);
                }

                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // At jumpTime 0.0167 the factor is 1 - 0.037^0.1 ≈ 0.28, giving about -618. At
                    // 0.225 it is about 0.067, giving -147, and at 0.45 it reaches 0. Upward speed
                    // therefore falls off steeply right from the start.
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // The latch is dropped past MaxJumpTime, or when no jump could start, such as
                    // in the air with jumpTime 0. Holding Up sets it again, so a held key jumps
                    // again on landing.
                    jumpStarted = false;
                    jumpTime = 0.0f;
                }
            }
            else
            {
                jumpTime = 0.0f;
            }
            // wasJumping mirrors the latch, so the on-ground test cannot restart a jump that is
            // already running.
            wasJumping = jumpStarted;
            return velocityY;
        }

        /// Detects and resolves all collisions between the player and his neighboring tiles. When a collision is detected,
        /// the player is pushed away along one axis to prevent overlapping. Also sets isOnGround depending on whether
        /// or not the player's feet made contact with the ground.

        private void HandleCollisions(TimeSpan elapsedGameTime)
        {
            Rectangle currentBounds = new Rectangle(BoundingRectangle.X,BoundingRectangle.Y,BoundingRectangle.Width,BoundingRectangle.Height);

            // Gives the range of tiles the box covers. X 80 to 120 gives columns 2 to 2, while 85
            // to 125 gives columns 2 to 3. Subtracting 1 after Ceiling keeps an edge lying exactly
            // on a tile boundary out of the next tile.
            int left = (int)Math.Floor(currentBounds.Left / Tile.Width);
            int right = (int)Math.Ceiling(currentBounds.Right / Tile.Width) - 1;
            int top = (int)Math.Floor(currentBounds.Top / Tile.Height);
            int bottom = (int)Math.Ceiling(currentBounds.Bottom / Tile.Height) - 1;

            // The bullet is tested at the tile holding the top-left corner of its box, using
            // integer division by the 40-pixel tile size. Only impassable and platform tiles stop
            // it.
            if (this.Level.GetCollision((int)BulletBound.X / Tile.Width, (int)BulletBound.Y / Tile.Height) == CollisionType.Impassable ||
                this.Level.GetCollision((int)BulletBound.X / Tile.Width, (int)BulletBound.Y / Tile.Height) == CollisionType.Platform)
            {
                StopBullet();
            }
            
            // Cleared before the scan. Only a vertical resolution against a tile the box was above
            // sets it again.
            isOnGround = false;

            for (int y = top; y <= bottom; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    CollisionType collisionType = this.Level.GetCollision(x, y);

                    if (collisionType != CollisionType.Passable)
                    {
                        Rectangle tileBounds = this.Level.GetBounds(x,y);
                        Vector2 depth = currentBounds.GetIntersectionDepth(tileBounds);

                        // Skips contacts where either depth is zero or the overlap vector is 15 or
                        // shorter, so grazing corners and small overlaps do not push the player.
                        if (depth.X != 0 && depth.Y != 0 && depth.Length() > 15)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // If collision type is climb and the absolute depth X is greater than depth Y then a jumping player starts climbing.

                            if (collisionType == CollisionType.Climb && absDepthX > absDepthY)
                            {
                                // A climb tile never pushes the player. With a deeper horizontal
                                // overlap it can start a climb, but only on a jump; otherwise none
                                // of the branches below match it.
                                if (canClimb == false)
                                {
                                    if (isJumping == true)
                                        canClimb = true;
                                }
                            }
                            // Resolve the collision along the shallow axis.
                            else if (absDepthY < absDepthX || collisionType == CollisionType.Platform)
                            {
                                // Resolving a tile vertically ends any climb and clears the jump
                                // timing.
                                if (canClimb == true )
                                {
                                     wasJumping = false;
                                     jumpTime = 0;
                                     canClimb = false;
                                }
                                // If the player is currently above the tile, we are on the ground
                                if (previousBottom <= tileBounds.Top)
                                    isOnGround = true;

                                // Ignore platforms
                                if (collisionType == CollisionType.Impassable || IsOnGround)
                                {
                                    // Pushes along Y by the signed depth. For a platform this
                                    // happens only when standing on it, so the player can pass up
                                    // through a platform from below. currentBounds is refreshed so
                                    // that later tiles in the scan see the corrected box.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                     currentBounds = new Rectangle(BoundingRectangle.X,BoundingRectangle.Y,BoundingRectangle.Width,BoundingRectangle.Height);
                                }
                            }
                            else if (collisionType == CollisionType.Impassable) 
                            {
                                if (canClimb == true)
                                {
                                    wasJumping = false;
                                    jumpTime = 0;
                                    canClimb = false;
                                }
                                // A deeper vertical overlap against a solid tile means a side hit,
                                // which is resolved along X instead.
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                currentBounds = new Rectangle(BoundingRectangle.X, BoundingRectangle.Y, BoundingRectangle.Width, BoundingRectangle.Height);
                            }
                        }
                    }
                    else
                    {
                        // Any passable tile in range during a climb ends it and marks the player
                        // grounded. jumpTime becomes 0.1, so a held Up carries on as if 0.1 s into
                        // a jump, which DoJump turns into about -280.
                        if (canClimb == true)
                        {
                            wasJumping = false;
                            jumpTime = 0.1f;
                            isOnGround = true;
                            canClimb =false;
                        }
                    }
                }
                // Updated after each row of the scan, so it matches canClimb once the scan
                // finishes.
                climbing = canClimb;
            }
            // Stored after all pushes, so the next call's ground test uses where the feet finally
            // ended up.
            previousBottom = currentBounds.Bottom;
        }

        /// called when the player is killed

        public void OnKilled(Enemy killedBy)
        {
            // A null killer plays the burned sound in addition to the killed sound.
            if (killedBy == null)
                Sounds.BurnedSound.Play();
            
            Sounds.killedSound.Play();
            // Clearing CanDie and isAlive stops physics, shooting and the ground animations in
            // Update. The facing returns to right and any bullet in flight is removed.
            CanDie = false;
            isAlive = false;
            direction = Direction.Right;
            StopBullet();
            sprite.PlayAnimation(dieAnimation);
        }

        /// called when the player reaches the level's exit

        public void OnReachedExit()
        {
        }
        

        /// draws the animated player
        
        public void Draw(TimeSpan elapsedGameTime)
        {
            sprite.Draw(elapsedGameTime,BoundingRectangle, direction == Direction.Right);
            if (IsAlive && BulletPosition != InvalidPosition && BulletFired)
            {
                // The bullet image comes from the tile sheet, using source row 211 for left-moving
                // shots and 192 for right-moving ones, and is drawn into the 16x5 BulletBound.
                Textures.Tiles.Draw(BulletBound, (new Rectangle(576, bulletdirection == Direction.Left ? 211 : 192, 57, 19)));
            }
             }
        Direction bulletdirection;
        #endregion
    }
}
