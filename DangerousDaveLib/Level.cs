/*
 * Runs one tile map of the game, or the menu when the level index is -1. The constructor sets how
 * many screen-wide scenes the map has. Init then reads the level text file, and LoadTiles turns
 * each character into a Tile while also recording the player start, exit, enemies, items and
 * deadly tiles. Each frame, Update moves the player, items and enemies, then applies deaths, the
 * exit rule and scene changes; Draw renders tiles, entities, and the status bar or menu screens.
 * The current scene shifts every tile lookup by TileOffset columns, so collisions, the exit and
 * the hazard checks all depend on currentScene.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;
using System.Xml.Linq;
using DirectXRuntimeComponent;

namespace DangerousDaveLib
{
    /// <summary>
    /// Daves, Score and Score_C are static, so they carry over when a new Level is built for the
    /// next map. The tile grid, entity lists and scene number belong to this one map.
    /// </summary>
    class Level : IDisposable
    {
        public static bool Exit = false;

        //total lives
        public static int Daves = 3;

        //current Score
        public static int Score = 0;
        /// <summary>
        /// Points earned since the last extra life. AddScore takes 20000 off it each time it awards
        /// a life, while Score keeps the running total.
        /// </summary>
        public static int Score_C = 0;

        public Player Player
        {
            get
            {
                return player;
            }
        }

        /// <summary>
        /// Number of screen-wide scenes in this map, set by the constructor. It stays 0 for an
        /// index the constructor does not list, and Update only changes scenes when it is above 1.
        /// </summary>
        int scenes;

        public int levelIndex;

        public bool TouchInput;

        /// <summary>
        /// Indexed [column][row], so tiles[x] holds one whole column of Height tiles.
        /// </summary>
        Tile[][] tiles;

        /// <summary>
        /// Shared text formats; Font2 draws the titles and Font1 all smaller text.
        /// </summary>
        public static TextFormat Font1;
        public static TextFormat Font2;
        Button start_button;
        Button options_button;
        Button resume_button;
        Button exit_button;

        /// <summary>
        /// False until the first Draw call, which draws nothing and only sets it, so rendering
        /// starts one frame after the level is built.
        /// </summary>
        bool canDraw = false;

        /// <summary>
        /// On a play level, this is the scene being shown, from 1 to scenes. On the menu level
        /// (index -1) it is the screen instead: 1 title, 2 main menu, 3 controls, 4 game over, 5
        /// congratulation, 6 scores.
        /// </summary>
        public int currentScene = 1;

        /// <summary>
        /// Map columns that each scene advances; scene 3 starts at map column (3 - 1) * 15 = 30.
        /// </summary>
        public int TileOffset = 15;

        // Entities in the level.
        Player player;
        List<Item> items;
        List<Enemy> enemies;
        /// <summary>
        /// Tile coordinates (map columns, not screen columns) of fire, smoke and water tiles.
        /// Update kills the player on a deep enough overlap with any of them.
        /// </summary>
        readonly List<Vector2> Killer;

        /// <summary>
        /// Pending changes to enemies. UpdateEnemies applies them before its loop, because a list
        /// cannot be changed while a foreach is running over it.
        /// </summary>
        public List<Enemy> addenemies = new List<Enemy>();
        public List<Enemy> removeenemies = new List<Enemy>();

        /// <summary>
        /// Pixel position of the player start (the bottom center of the '1' tile), reused by
        /// StartNewLife.
        /// </summary>
        Vector2 start;

        /// <summary>
        /// Exit value used when the map has no 'X' tile.
        /// </summary>
        static readonly Vector2 InvalidPosition = new Vector2(-1, -1);

        /// <summary>
        /// Exit tile in map coordinates; when a file has several 'X' tiles, only the last one read
        /// is kept.
        /// </summary>
        Vector2 exit;

        public bool ReachedExit
        {
            get { return reachedExit; }
        }
        bool reachedExit;

        public bool CupCollected
        {
            get { return cupCollected; }
            // The setter ignores value: any assignment, even of false, sets the flag to true.
            set { cupCollected = true; }
        }
        bool cupCollected;

        public bool GunCollected
        {
            get { return gunCollected; }
            set { gunCollected = value; }
        }
        bool gunCollected;

        /// <summary>
        /// Screen rectangles in the top bar where DrawBar shows the jetpack and gun icons.
        /// </summary>
        Rectangle rect_jet = new Rectangle(680, 2, 35, 35);
        Rectangle rect_gun = new Rectangle(600, 2, 35, 35);

        /// <summary>
        /// Icon cells on the tile sheet: column 5, row 2 for the gun and column 5, row 3 for the
        /// jetpack.
        /// </summary>
        private Rectangle sourceRectangle_Gun = new Rectangle(5 * Textures.TextureWidth, 2 * Textures.TextureHeight, Textures.TextureWidth, Textures.TextureHeight);
        private Rectangle sourceRectangle_Jet = new Rectangle(5 * Textures.TextureWidth, 3 * Textures.TextureHeight, Textures.TextureWidth, Textures.TextureHeight);

        /// <summary>
        /// Loaded lazily by the score screen on its first draw, then kept for later frames.
        /// </summary>
        XDocument scoreDoc;

        /// <summary>
        /// Fixed seed, so the sequence of random values is the same on every run.
        /// </summary>
        public static Random random = new Random(13533);

        /// <summary>
        /// Sets scenes from the level index, then creates the empty entity lists and the default
        /// exit before calling Init, because LoadTiles fills those lists and overwrites exit while
        /// reading the map.
        /// </summary>
        public Level(int levelIndex)
        {
            this.levelIndex = levelIndex;
            currentScene = 1;

            // Index -1 is the menu and 0 is a single-screen map. Indexes above 9 or below -1 match
            // no branch and keep scenes at 0.
            if (levelIndex == -1)
            {
                scenes = 1;
            }

            if (levelIndex == 0)
            {
                scenes = 1;
            }

            if (levelIndex == 1)
            {
                scenes = 3;
            }

            if (levelIndex == 2)
            {
                scenes = 5;
            }

            if (levelIndex == 3)
            {
                scenes = 7;
            }

            if (levelIndex == 4)
            {
                scenes = 7;
            }

            if (levelIndex == 5)
            {
                scenes = 4;
            }

            if (levelIndex == 6)
            {
                scenes = 5;
            }

            if (levelIndex == 7)
            {
                scenes = 7;
            }

            if (levelIndex == 8)
            { 
                scenes = 6;
            }

            if (levelIndex == 9)
            { 
                 scenes = 7;
            }

            items = new List<Item>();
            enemies = new List<Enemy>();
            Killer = new List<Vector2>();
            exit = InvalidPosition;

            Init();
        }

        /// <summary>
        /// Loads the map file named after the level index, for example Levels\3.txt, or
        /// Levels\-1.txt for the menu. After the tiles are built, it creates the menu buttons, but
        /// only for index -1.
        /// </summary>
        public void Init()
        {
            var levelPath = Windows.ApplicationModel.Package.Current.InstalledLocation.Path +  "\\DangerousDaveLib\\Content\\Levels" + string.Format("\\{0}.txt", levelIndex);
            // The Windows Runtime operations are awaited by spinning until they leave the Started
            // state (or, for the stream task, until it completes, faults or is cancelled). This
            // keeps Init synchronous but holds the calling thread while the file opens.
            var op = StorageFile.GetFileFromPathAsync(levelPath);
            while (op.Status == Windows.Foundation.AsyncStatus.Started) ;
            var file = op.GetResults();
            var op2 = file.OpenStreamForReadAsync();
            while (!op2.IsCanceled && !op2.IsCompleted && !op2.IsFaulted) ;
            var stream = op2.Result;
            LoadTiles(stream);
            stream.Dispose();

            if (levelIndex == -1)
            {

                // With a Continue button there are four buttons, 48 px apart from y = 164. Without
                // it there are three, 50 px apart from y = 190. All are 160 px wide and centered
                // on x = 400.
                if (Data.level != null)
                {
                    resume_button = new Button("Continue", 320, 164, 160, 50);
                    start_button = new Button("New Game", 320, 212, 160, 50);
                    options_button = new Button("Controls", 320, 260, 160, 50);
                    exit_button = new Button("Exit", 320, 308, 160, 50);
                }
                else
                {
                    start_button = new Button("New Game", 320, 190, 160, 50);
                    options_button = new Button("Controls", 320, 240, 160, 50);
                    exit_button = new Button("Exit", 320, 290, 160, 50);
                }
            }

        }

        /// <summary>
        /// Reads every line first to learn the map size, then builds the column-major grid and
        /// calls LoadTile once per character, in row order. Every line must be as long as the
        /// first, and the file needs at least one line.
        /// </summary>
        void LoadTiles(Stream fileStream)
        {
            int lineLength = 0;
            List<string> lines = new List<string>();

            using (StreamReader reader = new StreamReader(fileStream))
            {
                string line = reader.ReadLine();

                lineLength = line.Length;

                while (line != null)
                {
                    lines.Add(line);

                    if (line.Length != lineLength)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));

                    line = reader.ReadLine();
                }
            }

            Width = lineLength;
            Height = lines.Count;

            // One array per column: a file of 60-character lines with 12 lines gives 60 arrays of
            // 12 tiles each.
            tiles = new Tile[lineLength][];

            for (int i = 0; i < lineLength; i++)
            {
                tiles[i] = new Tile[lines.Count];
            }

            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    char tileType = lines[y][x];

                    tiles[x][y] = LoadTile(tileType, x, y);
                }
            }
        }

        /// <summary>
        /// Maps one map character to a Tile at tile coordinates (x, y). Characters for the start,
        /// exit, items and enemies also record that object in the level and return an empty
        /// passable tile. Fire, smoke and water record a deadly position and keep their texture.
        /// Any unlisted character throws NotSupportedException naming the character and its
        /// position.
        /// </summary>
        Tile LoadTile(char tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case '.':
                    return new Tile(this, TileTexture.None, CollisionType.Passable, new Vector2(x, y));

                //grass-floor
                case '`':
                    return new Tile(this, TileTexture.Grass, CollisionType.Passable, new Vector2(x, y));

                // Rock
                case 'R':
                    return new Tile(this, TileTexture.Rock, CollisionType.Impassable, new Vector2(x, y));

                // Ledge
                case 'P':
                    return new Tile(this, TileTexture.Ledge, CollisionType.Impassable, new Vector2(x, y));

                // Ledge
                case 'V':
                    return new Tile(this, TileTexture.LedgeV, CollisionType.Impassable, new Vector2(x, y));

                // Hole
                case 'H':
                    return new Tile(this, TileTexture.Hole, CollisionType.Passable, new Vector2(x, y));

                // Floor
                case 'S':
                    return new Tile(this, TileTexture.Floor, CollisionType.Impassable, new Vector2(x, y));

                // Brick
                case 'U':
                    return new Tile(this, TileTexture.BrownWall, CollisionType.Impassable, new Vector2(x, y));

                // Fire
                case 'F':
                    return LoadFireTile(x, y);

                //Smoke
                case '$':
                    return LoadSmokeTile(x, y);

                case 'E':
                case 'W':
                    return LoadWaterTile(x, y, tileType);

                // Exit
                case 'X':
                    return LoadExitTile(x, y);

                // Cup
                case 'T':
                    return LoadItemTile(x, y, PickupKind.Trophy);

                case 'J':
                    return LoadItemTile(x, y, PickupKind.JetPack);

                case '^':
                    return LoadItemTile(x, y, PickupKind.Gun);

                // Invisible wall: no texture, but it blocks movement.
                case 'i':
                    return new Tile(this, TileTexture.None, CollisionType.Impassable, new Vector2(x,y));

                //jewel
                case 'G':
                    return LoadItemTile(x,y,PickupKind.BlueDiamond);

                case 'L':
                    return LoadItemTile(x, y, PickupKind.Emerald);

                case 'K':
                    return LoadItemTile(x, y, PickupKind.crown);

                case 'M':
                    return LoadItemTile(x, y, PickupKind.Pearl);

                case 'N':
                    return LoadItemTile(x, y, PickupKind.RedDiamond);

                case 'O':
                    return LoadItemTile(x, y, PickupKind.Ring);

                //platfrom
                case '-':
                    // Platform collision with no texture drawn.
                    return new Tile(this, TileTexture.None, CollisionType.Platform, new Vector2(x, y));

                // Monster A
                case 'A':
                    return LoadEnemyTile(x, y, "MonsterA");

                // Monster B
                case 'B':
                    return LoadEnemyTile(x, y, "MonsterB");

                // Monster C
                case 'C':
                    return LoadEnemyTile(x, y, "MonsterC");

                // Monster D
                case 'D':
                    return LoadEnemyTile(x, y, "MonsterD");

                // Monster E
                case 'Q':
                    return LoadEnemyTile(x, y, "MonsterE");

                // Monster F
                case 'Y':
                    return LoadEnemyTile(x, y, "MonsterF");

                // Monster G
                case 'Z':
                    return LoadEnemyTile(x, y, "MonsterG");

                // Monster H
                case '(':
                    return LoadEnemyTile(x, y, "MonsterH");

                // Tree
                case '@':
                    return LoadTreeTile(x, y);

                //climb
                case '%':
                    // Climbable space with no texture; '*' below is climbable too but draws stars.
                    return new Tile(this, TileTexture.None, CollisionType.Climb, new Vector2(x, y));

                //star
                case '*':
                    return new Tile(this, TileTexture.Stars, CollisionType.Climb, new Vector2(x, y));

                // Behaves like '.': no texture and passable.
                case ':':
                    return new Tile(this, TileTexture.None, CollisionType.Passable, new Vector2(x, y));

                // Player 1 start point
                case '1':
                    return LoadStartTile(x, y);

                case '#':
                    return new Tile(this, TileTexture.RedWall, CollisionType.Impassable, new Vector2(x, y));

                case '&':
                    return new Tile(this, TileTexture.BlueWall, CollisionType.Impassable, new Vector2(x, y));

                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        /// <summary>
        /// Moves the tree half a tile left and gives it a 249 by 360 bounding rectangle instead of
        /// a single tile's bounds. It stays passable.
        /// </summary>
        Tile LoadTreeTile(int x, int y)
        {
            Tile tile = new Tile(this, TileTexture.Tree, CollisionType.Passable, new Vector2(x - 0.5f, y));
            tile.BoundingRectangle.Width = 249;
            tile.BoundingRectangle.Height = 360;
            return tile;
        }

        /// <summary>
        /// Stores the bottom center of the tile's pixel bounds as start and creates the player
        /// there. For tile (3, 5) the bounds are (120, 200, 40, 40), giving (140, 240). A second
        /// '1' replaces the player; a map with none leaves player null, which the null checks in
        /// Update and Draw allow.
        /// </summary>
        Tile LoadStartTile(int x, int y)
        {
            start = RectangleExtensions.GetBottomCenter(GetBounds(x, y));
            player = new Player(this, start);

            return new Tile(this, TileTexture.None, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// Creates a exit in the level for the given coordinate.
        /// </summary>
        Tile LoadExitTile(int x, int y)
        {
            exit = new Vector2(x, y);

            return new Tile(this, TileTexture.Exit, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// Fire, smoke and water all add their tile to Killer but stay passable, so the player
        /// walks into them and dies from the overlap test in Update.
        /// </summary>
        Tile LoadFireTile(int x, int y)
        {
            Killer.Add(new Vector2(x, y));
            return new Tile(this, TileTexture.Fire1, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// 'W' selects the Water2 texture and 'E' selects Water1; both are deadly.
        /// </summary>
        Tile LoadWaterTile(int x, int y, char Type)
        {
            Killer.Add(new Vector2(x, y));
            return new Tile(this, Type == 'W' ? TileTexture.Water2 : TileTexture.Water1, CollisionType.Passable, new Vector2(x, y));
        }

        Tile LoadSmokeTile(int x, int y)
        {
            Killer.Add(new Vector2(x, y));
            return new Tile(this, TileTexture.Fire2, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// Enemies receive their position in tile units, unlike items, which are converted to
        /// pixels. The sprite set name picks the EnemyKind, and a name matching no branch adds no
        /// enemy. The tile left behind is empty passable space.
        /// </summary>
        Tile LoadEnemyTile(int x, int y, string spriteSet)
        {
            Vector2 position = new Vector2(x, y);

            Enemy enemy = null;
            if (spriteSet == "MonsterA")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Spider);

            if (spriteSet == "MonsterB")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Sun);

            if (spriteSet == "MonsterC")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Sun2);

            if (spriteSet == "MonsterD")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Bone);

            if (spriteSet == "MonsterE")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Cloud1);

            // Monster F
            if (spriteSet == "MonsterF")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Skull);

            if (spriteSet == "MonsterG")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Green);

            if (spriteSet == "MonsterH")
                enemy = new Enemy(this, position, spriteSet, EnemyKind.Cloud2);


            if (enemy != null)
                enemies.Add(enemy);

            return new Tile(this, TileTexture.None, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// Converts the position to pixels with Tile.Size before creating the item, so column 4
        /// becomes X = 4 * Tile.Size.X.
        /// </summary>
        Tile LoadItemTile(int x, int y, PickupKind itemtype)
        {
            Vector2 position = new Vector2(x, y);
            position.X *= Tile.Size.X;
            position.Y *= Tile.Size.Y;
            items.Add(new Item(this, position, itemtype));

            return new Tile(this, TileTexture.None, CollisionType.Passable, new Vector2(x, y));
        }

        /// <summary>
        /// Unhooks the player from the shared key manager, so a level left behind no longer reacts
        /// to keys.
        /// </summary>
        public void Dispose()
        {
            if (player != null)
                GameSession.KeyManager.KeyPressed -= player.KeyManager_KeyPressed;
        }

        /// <summary>
        /// Takes a column relative to the current scene and adds the scene's offset to reach the
        /// map column: in scene 2, x = 3 reads map column 18. Columns beyond the map's ends count
        /// as walls, so the player cannot leave the map sideways. Rows above or below the map are
        /// passable, so the player can jump above the top edge and fall through the bottom.
        /// </summary>
        public CollisionType GetCollision(int x, int y)
        {

            x += (currentScene - 1) * TileOffset;

            if (x < 0 || x >= Width)
                return CollisionType.Impassable;
            if (y < 0 || y >= Height)
                return CollisionType.Passable;

            return tiles[x][y].Collision;
        }

        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            // Tiles are fixed 40-pixel squares, so (3, 5) gives (120, 200, 40, 40). The
            // coordinates are used as given, with no scene offset, so callers subtract the offset
            // themselves.
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Order per frame: menu input, player, tiles, items, enemies, then the exit, hazard and
        /// scene-change checks, which use the positions just updated. Buttons are read only on the
        /// menu level, and the player and enemies update only on play levels.
        /// </summary>
        public void Update(TimeSpan elapsedGameTime)
        {
            if (levelIndex == -1)
            {
                UpdateInput();
            }

            if(player != null && levelIndex >=0)
            {
                // A player whose top edge falls three rows below the map is moved to 40 px above
                // the screen, so a fall wraps to the top. For an 11-row map the threshold is (11 +
                // 3) * 40 = 560.
                if (player.BoundingRectangle.Top >= (Height + 3) * Tile.Height)
                {
                    player.Position = new Vector2(player.Position.X, -40);
                }

                player.Update(elapsedGameTime);
            }

            UpdateTiles(elapsedGameTime);
            UpdateItems(elapsedGameTime);

            if (levelIndex >= 0)
            {
                UpdateEnemies(elapsedGameTime);
            }

            if (player != null && levelIndex >= 0)
            {
                if (player.IsAlive)
                {
                    // Subtracts the scene offset to turn the exit's map column into a screen
                    // column before testing. Touching the exit does nothing until the cup has been
                    // collected.
                    if ((player.BoundingRectangle.Intersects(GetBounds((int)exit.X - (currentScene - 1) * TileOffset, (int)exit.Y))) && cupCollected)
                    {
                        OnExitReached();
                    }

                    foreach (Vector2 item in Killer)
                    {
                        Vector2 depth = player.BoundingRectangle.GetIntersectionDepth(GetBounds((int)item.X - (currentScene - 1) * TileOffset, (int)item.Y));
                        // Death needs an overlap whose depth vector is longer than 40. A depth of
                        // (30, 30), about 42.4 long, kills; (40, 0) does not. The break allows
                        // only one death per frame when several hazards overlap.
                        if (depth.Length() > 40)
                        {
                            OnPlayerKilled(null);
                            break;
                        }
                    }

                    // Passing x > 720 moves to the next scene and places the player at x = 120.
                    // Passing x < 80 moves back and places the player at x = 680. Both landing
                    // spots lie inside the 80 to 720 band, so the player does not switch straight
                    // back on the next frame. Scene 1 has no left exit and the last scene has no
                    // right exit.
                    if (scenes > 1)
                    {
                        if (currentScene == 1)
                        {
                            if (player.Position.X > 720)
                            {
                                currentScene += 1;
                                player.StopBullet();
                                // Running UpdateEnemies again at once gives every enemy the new
                                // currentScene and applies pending enemy changes in the same frame
                                // as the scene change.
                                UpdateEnemies(elapsedGameTime);
                                player.Position = new Vector2(120, player.Position.Y);
                            }
                        }
                        else if (currentScene == scenes)
                        {
                            if (player.Position.X < 80)
                            {
                                currentScene -= 1;
                                player.StopBullet();
                                UpdateEnemies(elapsedGameTime);
                                player.Position = new Vector2(680, player.Position.Y);
                            }
                        }
                        else
                        {
                            if (player.Position.X > 720)
                            {
                                currentScene += 1;
                                player.StopBullet();
                                UpdateEnemies(elapsedGameTime);
                                player.Position = new Vector2(120, player.Position.Y);
                            }
                            else if (player.Position.X < 80)
                            {
                                currentScene -= 1;
                                player.StopBullet();
                                UpdateEnemies(elapsedGameTime);
                                player.Position = new Vector2(680, player.Position.Y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the menu screens. On the main menu, only the first tapped button is acted on, in
        /// the order New Game, Controls, Exit, Continue. New Game sets reachedExit, which the
        /// caller reads through ReachedExit. Continue sets Data.resume.
        /// </summary>
        void UpdateInput()
        {
            if (currentScene == 2)
            {
                start_button.Update();
                options_button.Update();
                if (resume_button != null)
                {
                    resume_button.Update();
                }
                exit_button.Update();


                if (start_button.Tapped)
                {
                    reachedExit = true;
                }
                else if (options_button.Tapped)
                {
                    currentScene = 3;
                }
                else if (exit_button.Tapped)
                {
                    Windows.UI.Xaml.Application.Current.Exit();
                }
                else if (resume_button != null)
                {
                    if (resume_button.Tapped)
                    {
                        Data.resume = true;
                    }
                }
            }

            // Enter is tested as held down rather than as a new press, so it takes effect on any
            // frame while the key is down. It returns to the main menu from the title, game-over
            // and congratulation screens.
            if (currentScene == 1 || currentScene == 4 || currentScene == 5) 
            {
                if (GameSession.KeyState.IsKeyDown(Windows.System.VirtualKey.Enter))
                {
                    currentScene = 2;
                }
            }
        }

        /// <summary>
        /// A touched item is removed before OnItemCollected adds its points. The i-- keeps the loop
        /// from skipping the item that shifts into the freed slot.
        /// </summary>
        void UpdateItems(TimeSpan elapsedGameTime)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];

                item.Update(elapsedGameTime);

                if (player != null && item.BoundingRectangle.Intersects(player.BoundingRectangle))
                {
                    items.RemoveAt(i--);
                    OnItemCollected(item, player);
                }
            }
        }

        /// <summary>
        /// Applies queued removals, then queued additions, then updates each enemy and passes it
        /// the current scene. At most one hit is resolved per frame, because the loop breaks after
        /// the first enemy that touches the player or is hit by the player's bullet. Touching an
        /// enemy kills both the player and the enemy and scores 100. Shooting an enemy scores 100 *
        /// (levelIndex + 1), for example 300 on level 2. Enemies of kind Bullet give no points
        /// either way.
        /// </summary>
        void UpdateEnemies(TimeSpan elapsedGameTime)
        {
            if (removeenemies.Count > 0)
            {
                foreach (var item in removeenemies)
                {
                    enemies.Remove(item);
                }
                removeenemies.Clear();
            }

            if (addenemies.Count > 0)
            {
                foreach (var item in addenemies)
                {
                    enemies.Add(item);
                }
                addenemies.Clear();
            }

            foreach (Enemy item in enemies)
            {
                item.Update(elapsedGameTime);
                item.currentscene = currentScene;
                // The player dies only when CanDie allows it and both are alive; otherwise the
                // bullet test below is tried.
                if (item.BoundingRectangle.Intersects(player.BoundingRectangle) &&
                    player.IsAlive && player.CanDie && item.IsAlive)
                {
                    OnPlayerKilled(item);
                    item.OnEnemyKilled(elapsedGameTime);
                    if (item.enemytype == EnemyKind.Bullet)
                    {
                        break;
                    }
                    AddScore(100);
                    break;
                }
                else if (item.BoundingRectangle.Intersects(player.BulletBound) && item.IsAlive)
                {
                    player.StopBullet();
                    item.OnEnemyKilled(elapsedGameTime);
                    if (item.enemytype == EnemyKind.Bullet)
                    {
                        break;
                    }
                    AddScore(100 * (levelIndex + 1));
                    break;
                }

                // A Bullet enemy is queued for removal once its top-left corner lies in a wall or
                // platform tile. X / 40 gives a screen column, which GetCollision shifts by the
                // scene offset; the removal takes effect on the next call.
                if (item.enemytype == EnemyKind.Bullet)
                {
                    if (GetCollision((int)item.BoundingRectangle.X / Tile.Width, (int)item.BoundingRectangle.Y / Tile.Height) == CollisionType.Impassable
                        || GetCollision((int)item.BoundingRectangle.X / Tile.Width, (int)item.BoundingRectangle.Y / Tile.Height) == CollisionType.Platform)
                    {
                         removeenemies.Add(item);
                    }
                }
            }
        }

        void OnItemCollected(Item item, Player collectedBy)
        {
            // Points come from the item's own PointValue before the item reacts to being
            // collected.
            AddScore(item.PointValue());
            item.OnCollected(collectedBy);
        }

        /// <summary>
        /// Takes one life from the shared Daves count and queues every Bullet enemy for removal on
        /// the next UpdateEnemies. killedBy is null when a hazard tile caused the death.
        /// </summary>
        void OnPlayerKilled(Enemy killedBy)
        {
            Daves--;

            foreach (Enemy item in enemies)
            {
                if (item.enemytype == EnemyKind.Bullet)
                    removeenemies.Add(item);
            }
            player.OnKilled(killedBy);
        }

        /// <summary>
        /// Adds a 2000-point bonus and sets reachedExit, which the caller reads through
        /// ReachedExit.
        /// </summary>
        void OnExitReached()
        {
            AddScore(2000);
            player.OnReachedExit();
            reachedExit = true;
        }

        /// <summary>
        /// Returns to scene 1 as well as the start position, because start was computed with no
        /// scene offset.
        /// </summary>
        public void StartNewLife()
        {
            currentScene = 1;
            player.Reset(start);
        }

        /// <summary>
        /// The first call only sets canDraw. Later calls draw tiles and items; then the player and
        /// enemies on play levels or on the controls screen; and finally the status bar on play
        /// levels or the menu screens on index -1.
        /// </summary>
        public void Draw(TimeSpan elapsedGameTime)
        {
            if (canDraw)
            {
                DrawTiles(elapsedGameTime);

                foreach (Item item in items)
                    item.Draw(elapsedGameTime);

                if (player != null)
                {
                    if (levelIndex != -1 || currentScene == 3)
                    {
                        player.Draw(elapsedGameTime);

                        foreach (Enemy item in enemies)
                            item.Draw(elapsedGameTime);
                    }
                }

                if(levelIndex >=0)
                    DrawBar();

                if (levelIndex == -1)
                    DrawMenu();
            }

            if (!canDraw)
            {
                canDraw = true;
            }
        }

        void DrawBar()
        {
            if (player.HasJetpack && player.Gas > 0)
            {
                // Fuel shows as Gas divided by four, so a Gas of 400 reads 100 %. The jetpack icon
                // and text appear only while the jetpack is held and has fuel.
                Font1.Draw(string.Format("{0:0} %", player.Gas / 4), new Vector2(725, 4), GameSession.WhiteBrush);
                Textures.Tiles.Draw(rect_jet, sourceRectangle_Jet);
            }

            if (GunCollected)
            {
                Textures.Tiles.Draw(rect_gun, sourceRectangle_Gun);
            }

   
        }

        /// <summary>
        /// Text is centered on an 800-pixel-wide screen at x = (800 - width) / 2, so a 300-px title
        /// starts at x = 250.
        /// </summary>
        void DrawMenu()
        {
            //press enter
            if (currentScene == 1)
            {
                Vector2 size1 = Font1.Measure("Press Enter to continue!", 800, 1f);
                Font1.Draw("Press Enter to continue!", new Vector2((800 - size1.X) / 2, 420), GameSession.WhiteBrush);
                Vector2 size = Font2.Measure("Dangerous Dave", 800, 1f);
                Font2.Draw("Dangerous Dave", new Vector2((800 - size.X) / 2, 20), GameSession.WhiteBrush);
            }

            if (currentScene == 2)
            {
                Vector2 size = Font2.Measure("Dangerous Dave", 800, 1f);
                Font2.Draw("Dangerous Dave", new Vector2((800 - size.X) / 2, 20), GameSession.WhiteBrush);
                start_button.Draw();
                options_button.Draw();
                if (resume_button != null)
                    resume_button.Draw();
                exit_button.Draw();
            }

            // Controls
            if (currentScene == 3)
            {
                Vector2 size = Font2.Measure("Controls", 800, 1f);
                Font2.Draw("Controls", new Vector2((800 - size.X) / 2, 20), GameSession.WhiteBrush);

                // Each row draws its action left-aligned and its key centered in the same
                // 400-px-wide box starting at x = 200. The box moves down 40 px per row, below the
                // title.
                Rectangle Pos = new Rectangle(200, 20 + size.Y + 50, 400, 350);
                Font1.SetTextAlignment(TextAlignment.Leading);
                Font1.Draw("Move Left", Pos, GameSession.WhiteBrush);
                Font1.SetTextAlignment(TextAlignment.Center);
                Font1.Draw("Left", Pos, GameSession.WhiteBrush);

                Pos.Y += 40;
                Font1.SetTextAlignment(TextAlignment.Leading);
                Font1.Draw("Move Right", Pos, GameSession.WhiteBrush);
                Font1.SetTextAlignment(TextAlignment.Center);
                Font1.Draw("Right", Pos, GameSession.WhiteBrush);

                Pos.Y += 40;
                Font1.SetTextAlignment(TextAlignment.Leading);
                Font1.Draw("Jump", Pos, GameSession.WhiteBrush);
                Font1.SetTextAlignment(TextAlignment.Center);
                Font1.Draw("Up", Pos, GameSession.WhiteBrush);

                Pos.Y += 40;
                Font1.SetTextAlignment(TextAlignment.Leading);
                Font1.Draw("Toggle Jetpack", Pos, GameSession.WhiteBrush);
                Font1.SetTextAlignment(TextAlignment.Center);
                Font1.Draw("J", Pos, GameSession.WhiteBrush);

                Pos.Y += 40;
                Font1.SetTextAlignment(TextAlignment.Leading);
                Font1.Draw("Fire", Pos, GameSession.WhiteBrush);
                Font1.SetTextAlignment(TextAlignment.Center);
                Font1.Draw("Space", Pos, GameSession.WhiteBrush);
            }

            // Game Over
            if (currentScene == 4)
            {
                Vector2 size = Font2.Measure("Game Over", 800, 1f);
                // Also centered vertically on a 450-pixel-high screen at y = (450 - height) / 2.
                Font2.Draw("Game Over", new Vector2((800 - size.X) / 2, (450 - size.Y) / 2), GameSession.WhiteBrush);
                Vector2 size1 = Font1.Measure("Press Enter to continue!", 800, 1f);
                Font1.Draw("Press Enter to continue!", new Vector2((800 - size1.X) / 2, 420), GameSession.WhiteBrush);
            }

            // Congratulation
            if (currentScene == 5)
            {
                Vector2 size = Font2.Measure("Congratulation!", 800, 1f);
                Font2.Draw("Congratulation!", new Vector2((800 - size.X) / 2, (450 - size.Y) / 2), GameSession.WhiteBrush);
                Vector2 size1 = Font1.Measure("Press Enter to continue!", 800, 1f);
                Font1.Draw("Press Enter to continue!", new Vector2((800 - size1.X) / 2, 420), GameSession.WhiteBrush);
            }

            // Draw Score
            if (currentScene == 6)
            {
                Vector2 size = Font2.Measure("Score", 800, 1f);
                Font2.Draw("Score", new Vector2((800 - size.X) / 2, 20), GameSession.WhiteBrush);

                // The first draw of this screen only loads Score.xml from the local app data
                // folder, blocking on the tasks; a missing file faults the lookup and gives an
                // empty list. Entries are drawn from the next frame on: one row per child of the
                // root, at most six, 40 px apart from y = 140, with the name left-aligned and the
                // score centered.
                if (scoreDoc == null)
                {
                    var op = ApplicationData.Current.LocalFolder.GetFileAsync("Score.xml").AsTask();
                    try { op.Wait(); }
                    catch (AggregateException e) when (e.InnerException is FileNotFoundException) { }
                    if (!op.IsFaulted && op.Result != null)
                    {
                        var op2 = op.Result.OpenStreamForReadAsync();
                        op2.Wait();
                        using (var stream = op2.Result)
                            scoreDoc = XDocument.Load(stream);
                    }
                    else
                        scoreDoc = NewXML();
                }
                else
                {

                    int i = 0;
                    foreach (XElement item in scoreDoc.Root.Elements())
                    {
                        Font1.SetTextAlignment(TextAlignment.Leading);
                        Font1.Draw(item.Attribute("Name").Value, new Rectangle(182, 140 + i * 40, 460, 30), GameSession.WhiteBrush);
                        Font1.SetTextAlignment(TextAlignment.Center);
                        Font1.Draw(item.Attribute("Score").Value, new Rectangle(182, 140 + i * 40, 460, 30), GameSession.WhiteBrush);
                        Font1.SetTextAlignment(TextAlignment.Leading);
                        i++;
                        if (i == 6)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Skips tiles with no texture and tiles whose bounding rectangle has a left edge outside 0
        /// to 800, the screen width used in the menu code.
        /// </summary>
        void DrawTiles(TimeSpan elapsedGameTime)
        {
            // For each tile position
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    // If there is a visible tile in that position
                    if (tiles[x][y].texture != TileTexture.None &&
                        tiles[x][y].BoundingRectangle.X >= 0 &&
                        tiles[x][y].BoundingRectangle.X <= 800)
                    {
                        // Draw it in screen space.
                        tiles[x][y].Draw(elapsedGameTime);
                    }
                }
            }
        }

        /// <summary>
        /// Every tile in the map is updated each frame, including those outside the current scene.
        /// </summary>
        void UpdateTiles(TimeSpan elapsedGameTime)
        {
            // For each tile position
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    tiles[x][y].Update(elapsedGameTime);
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel-wide line directly on the device's render target.
        /// </summary>
        void DrawLine(SolidColorBrush brush, Vector2 point1, Vector2 point2)
        {
            GameSession.Device.Target.DrawLine(point1, point2, brush, 1);
        }

        /// <summary>
        /// Adds to the total and to the extra-life counter. Each time the counter reaches 20000 it
        /// drops by 20000, and a life is given only while fewer than 3 remain. For example, a
        /// counter of 19900 plus 300 gives 20200, leaving 200 and adding one life. A single
        /// addition of 40000 or more still awards just one life.
        /// </summary>
        void AddScore(int score)
        {
            Score += score;
            Score_C += score;

            if (Score_C >= 20000)
            {
                Score_C -= 20000;
                if (Daves < 3)
                    Daves++;
            }
        }

        void SaveScore(string Name, int Score)
        {
            if (Name == null || Name.Length == 0)
            {
                return;
            }
        }

        /// <summary>
        /// Returns a document whose root element holds no scores.
        /// </summary>
        XDocument NewXML()
        {
            return new XDocument(new XElement("Scores"));
        }
    }
}
