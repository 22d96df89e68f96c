/*
 * Runs one game session: LoadContent creates shared brushes, fonts, textures, input managers and
 * sound effects, then either restores a stored level or opens the menu level at index -1. Update
 * caps the time step, samples input, fades or restarts menu music, and moves between the menu,
 * levels 0 to 9, game over and the final scene. Draw renders the level, then a score, level and
 * lives bar and a pause overlay. The field levelindex tracks what is on screen. The properties
 * levelIndex, Score, Score_C and Daves read and write app local settings so progress outlives the
 * process. SaveGame and LoadGame copy between those settings and Level's static Score, Score_C and
 * Daves.
 */
using DirectXRuntimeComponent;
using Game;
using Game.Input;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Windows.Foundation.Metadata;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace DangerousDaveLib
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    internal sealed class GameSession : IGame
    {
        private const int numberOfLevels = 10;
        /// <summary>
        /// Level currently on screen: -1 is the menu level and 0 to 9 are playable. It stays -2
        /// only until LoadContent loads a level.
        /// </summary>
        private int levelindex = -2;

        private Level level = null;
        private bool pause = false;
        /// <summary>
        /// Target of the translucent pause overlay, sized to cover the whole 800 by 450 drawing
        /// area with a few pixels to spare.
        /// </summary>
        private Rectangle overlayDest;                

        /// <summary>
        /// Static so Level, Item and other classes can draw with the same brushes without creating
        /// their own.
        /// </summary>
        internal static SolidColorBrush WhiteBrush;        
        internal static SolidColorBrush BlackBrush;
        internal static SolidColorBrush ChromeBrush;

        private AudioDevice audioDevice;
        /// <summary>
        /// Every start of the program follows a process that has ended, so LoadContent takes up a
        /// stored playable level again.
        /// </summary>
        private bool IsResumed = true;

        internal static Orientation Orientation;

        /// <summary>
        /// Stored level index kept in local settings, -2 when nothing is stored; it differs from
        /// the field levelindex and outlives the process.
        /// </summary>
        private int levelIndex
        {
            get { return GetValueOrDefault("levelIndex", -2); }
            set { AddOrUpdateValue("levelIndex", value); }
        }
        private int Score
        {
            get { return GetValueOrDefault("Score", 0); }
            set { AddOrUpdateValue("Score", value); }
        }
        private int Score_C
        {
            get { return GetValueOrDefault("Score_C", 0); }
            set { AddOrUpdateValue("Score_C", value); }
        }
        /// <summary>
        /// Stored lives count; defaults to 3 for a player with no saved progress.
        /// </summary>
        private int Daves
        {
            get { return GetValueOrDefault("Daves", 3); }
            set { AddOrUpdateValue("Daves", value); }            
        }

        internal static Direct2DDevice Device;
        private SwapChainPanel CorePanel;
        private CoreWindow CoreWindow;
        internal static KeyboardManager KeyManager;
        /// <summary>
        /// Refreshed at the start of every Update, so any reader during that frame sees the same
        /// input snapshot.
        /// </summary>
        internal static KeyboardState KeyState;
        internal static IList<PointerSample> PointerState;
        private PointerManager PointerManager;
        public double Width { get; set; }
        public double Height { get; set; }

        public GameSession([In] Direct2DDevice DirectDevice, [In] SwapChainPanel Panel, [In] CoreWindow Window)
        {
            Device = DirectDevice;
            Width = 800;
            Height = 450;
            CorePanel = Panel;
            CoreWindow = Window;
        }

        /// <summary>
        /// Enter clears pause, which dismisses the "Level N" overlay that LoadNextLevel raises.
        /// </summary>
        void KeyManager_KeyPressed(object sender, KeyEventArgs e)
        {
            if (e.VirtualKey == VirtualKey.Enter)
            {
                pause = false;
            }
        }

        /// <summary>
        /// Accumulates time since the player died, so the respawn or game over waits more than one
        /// second.
        /// </summary>
        TimeSpan elapsed = new TimeSpan();
        public void LoadContent()
        {
            WhiteBrush = Device.Target.CreateBrush(1, 1, 1, 1);
            BlackBrush = Device.Target.CreateBrush(1, 0, 0, 0);
            ChromeBrush = Device.Target.CreateBrush(1, 0.3f, 0.3f, 0.3f);

            // Font1 draws the 14-point status bar and prompts; Font2 draws the 32-point level
            // title on the pause overlay.
            Level.Font1 = Device.WriteFactory.CreateTextFormat("Pericles", 14, FontWeight.Normal, FontStretch.Normal, FontStyle.Normal);
            Level.Font2 = Device.WriteFactory.CreateTextFormat("Pericles", 32, FontWeight.Normal, FontStretch.Normal, FontStyle.Normal);

            // Paths are built from the installed package folder, so the content must ship inside
            // the app package.
            string str = Windows.ApplicationModel.Package.Current.InstalledLocation.Path + "\\DangerousDaveLib\\Content\\Texture";
            Textures.Sprites = Device.Target.Create2DTexture(str + "\\Sprites.png");
            Textures.Tiles = Device.Target.Create2DTexture(str + "\\Tiles.png");
            Textures.Tree = Device.Target.Create2DTexture(str + "\\Tree.png");

            KeyManager = new KeyboardManager(CoreWindow);
            KeyManager.KeyPressed += KeyManager_KeyPressed;           

            PointerManager = new PointerManager(this, CoreWindow, CorePanel); 

            audioDevice = new AudioDevice();
            audioDevice.Initialize();

            string sound = "DangerousDaveLib\\Content\\Sounds\\";
            Sounds.BurnedSound = audioDevice.CreateSoundEffect(sound + "Burned.wma");
            Sounds.GemCollectedSound = audioDevice.CreateSoundEffect(sound + "GemCollected.wma");
            Sounds.GunCollectedSound = audioDevice.CreateSoundEffect(sound + "GunCollected.wma");
            Sounds.jumpSound = audioDevice.CreateSoundEffect(sound + "PlayerJump.wma");
            Sounds.killedSound = audioDevice.CreateSoundEffect(sound + "PlayerKilled.wma");
            Sounds.ShotSound = audioDevice.CreateSoundEffect(sound + "GunShot.wma");
            Sounds.MenuSound = audioDevice.CreateSoundEffect(sound + "Menu.wma");

            overlayDest = new Rectangle(-5, -5, 805, 455);

            GC.Collect();

            Sounds.MenuSound.Play();

            // Continues a stored game only when resuming with a saved playable index; the stored
            // score and lives are copied into Level by LoadGame(false).
            if ((IsResumed && levelIndex >= 0) && level == null)
            {
                level = new Level(levelIndex);
                levelindex = levelIndex;
                LoadGame(false);
            }

            // With nothing restored, the menu level at index -1 in its default scene 1 is shown.
            if (level == null)
                LoadLevel(-1);
        } 

        public void UnloadContent()
        {
            // Every exception during teardown is swallowed, so a failure part way leaves the
            // remaining resources undisposed.
            try
            {
                WhiteBrush.Dispose();
                BlackBrush.Dispose();
                ChromeBrush.Dispose();
                Level.Font1.Dispose();
                Level.Font2.Dispose();

                Textures.Sprites.Dispose();
                Textures.Tiles.Dispose();
                Textures.Tree.Dispose();

                KeyManager.KeyPressed -= KeyManager_KeyPressed;

                KeyManager.Dispose();
                PointerManager.Dispose();

                audioDevice.Dispose();

                Sounds.BurnedSound.Close();
                Sounds.GemCollectedSound.Close();
                Sounds.GunCollectedSound.Close();
                Sounds.jumpSound.Close();
                Sounds.killedSound.Close();
                Sounds.ShotSound.Close();
                Sounds.MenuSound.Close();

            }
            catch { }
        }

        private void LoadGame(bool NewGame)
        {            
            // A new game resets both the live Level values and the stored settings to score 0 and
            // 3 lives. Otherwise the live values are reloaded from settings.
            if (NewGame)
            {
                levelIndex = -1;
                Level.Score = 0;
                Level.Score_C = 0;
                Level.Daves = 3;

                Score = 0;
                Score_C = 0;
                Daves = 3;
            }
            else
            {
                Level.Score = Score;
                Level.Score_C = Score_C;
                Level.Daves = Daves;
            }            
        }

        public void Update(double ElapsedSeconds)
        {
            // Caps the step at 0.05 s; a 0.2 s stall advances the level only 0.05 s, which keeps
            // movement and collisions from jumping.
            if (ElapsedSeconds > 0.05)
                ElapsedSeconds = 0.05;

            KeyState = KeyManager.GetState();
            PointerState = PointerManager.GetState();            

            TimeSpan elapsedTime = TimeSpan.FromSeconds(ElapsedSeconds);

            // While a level is played, the menu music fades by 0.03 per frame. From volume 1 it
            // reaches zero after about 34 frames, then stops and is reset to 1 so its next play
            // starts at full volume.
            if (levelindex >= 0)
            {
                if (Sounds.MenuSound.State == MediaState.Playing)
                {
                    Sounds.MenuSound.Volume -= 0.03f;
                    if (Sounds.MenuSound.Volume <= 0)
                    {
                        Sounds.MenuSound.Stop();
                        Sounds.MenuSound.Volume = 1;
                    }
                }
            }
            else if (Sounds.MenuSound.State == MediaState.Stopped)
            {
                Sounds.MenuSound.Play();
            }

            // When resume is flagged, the level set aside in Data replaces the current one, and
            // the flag is cleared so this happens once.
            if (Data.resume)
            {
                Data.resume = false;                
                if (Data.level != null)
                {
                    levelindex = Data.level.levelIndex;
                    level.Dispose();
                    level = Data.level;
                    Data.level = null;
                }
            }

            if (!pause && levelindex >= 0)
            {
                if (!level.Player.IsAlive) //DANGERSOUS DAVE DIES
                {
                    // Only time that passes while the player is dead counts, and the timer resets
                    // after each one-second wait.
                    elapsed += elapsedTime;
                    if (elapsed.TotalSeconds > 1)
                    {
                        elapsed = new TimeSpan();
                        // A lives count from 0 to 3 starts a new life. Any other value, such as -1
                        // after the last life, opens menu scene 4, the game over scene.
                        if (Level.Daves >= 0 && Level.Daves <= 3)
                            level.StartNewLife();
                        else
                            LoadLevel(-1, 4); //GAME OVER
                    }
                }
                else if (level.ReachedExit) //Dave reached exit level
                {
                    // Progress is stored before the next level loads. After the tenth level (index
                    // 9) the menu opens in scene 5 instead.
                    SaveGame();
                    if (levelindex < 9)
                        LoadNextLevel();
                    else
                        LoadLevel(-1, 5);
                }
            }

            // On the menu level, ReachedExit is the signal that a new game should start.
            if (levelindex == -1 && level.ReachedExit)
                StartNewGame();
            
            HandleInput();
            // A paused level gets no updates, so it stays frozen behind the overlay until Enter is
            // pressed.
            if (!pause)
                level.Update(elapsedTime);

            // In a level, Escape parks the running level in Data, stores its index and opens menu
            // scene 2. On the menu, it returns scenes 3 and 6 to scene 2.
            if (KeyManager.IsKeyDown(VirtualKey.Escape))
            {
                pause = false;
                if (levelindex >= 0)
                {
                    if (level != null)
                        Data.level = level;
                    levelIndex = levelindex;
                    // Cleared first, so LoadLevel does not dispose the level just parked.
                    level = null;
                    LoadLevel(-1, 2);
                }
                else if (levelindex == -1) 
                {
                    if (level.currentScene == 3 || level.currentScene == 6)
                        level.currentScene = 2;
                }
            }           
        }       

        private void SaveGame()
        {
            // Copies the live score and lives into local settings; LoadGame(false) reads them
            // back.
            Score = Level.Score;
            Score_C = Level.Score_C;
            Daves = Level.Daves;              
        }

        private void StartNewGame()
        {
            // Any level parked by Escape is discarded, so a new game cannot be replaced by the old
            // one.
            if (Data.level != null)
            {
                Data.level.Dispose();
                Data.level = null;
            }

            LoadGame(true);
            LoadNextLevel();           
        }

        public void Draw(double ElapsedSeconds)
        {
            TimeSpan elapsedTime = TimeSpan.FromSeconds(ElapsedSeconds);
            // The level is drawn first, so the status bar and overlay appear on top of it.
            level.Draw(elapsedTime);

            if (levelindex >= 0 && level != null)
            {
                Level.Font1.SetTextAlignment(TextAlignment.Leading);
                // "0000" pads to four digits, so 150 shows as "Score: 0150"; larger scores show
                // all their digits.
                Level.Font1.Draw(string.Format("Score: {0:0000}", Level.Score), new Vector2(15, 3), WhiteBrush);
                Level.Font1.Draw(string.Format("Level: {0:00}", levelindex + 1), new Vector2(250, 3), WhiteBrush);
                // Lives outside 0 to 3, such as -1 at game over, are shown as 00.
                Level.Font1.Draw(string.Format("Daves: {0:00}", Level.Daves >= 0 && Level.Daves <= 3 ? Level.Daves : 0), new Vector2(450, 3), WhiteBrush);

                if (pause)
                {
                    // Opacity is restored after the fill so later drawing with BlackBrush is
                    // solid.
                    BlackBrush.SetOpacity(0.6f);
                    Device.Target.FillRectangle(overlayDest, BlackBrush);
                    BlackBrush.SetOpacity(1);
                    Level.Font2.SetTextAlignment(TextAlignment.Center);
                    Level.Font2.Draw("Level " + (levelindex + 1), new Rectangle(0, 100, 800, 300), WhiteBrush);
                    Level.Font1.SetTextAlignment(TextAlignment.Center);
                    Level.Font1.Draw("Press Enter to continue!", new Rectangle(0, 350, 800, 100), WhiteBrush);
                }
            }
        }        

        private void HandleInput()
        {            
        }

        private void LoadNextLevel()
        {
            // The index wraps modulo 10: from the menu (-1) it becomes 0, and from 9 it also
            // becomes 0.
            levelindex = ((levelindex + 1) % numberOfLevels);
            if (level != null)
            {
                level.Dispose();
                level = null;
            }
            level = new Level(levelindex);            
            if (levelindex >= 0)
            {
                levelIndex = levelindex;
                // The new level starts paused behind the "Level N" overlay. One 10 ms update runs
                // first because Update skips paused levels.
                pause = true;
                level.Update(TimeSpan.FromMilliseconds(10));
            }
        }

        private void LoadLevel(int levelindex)
        {
            LoadLevel(levelindex, 1);
        }

        /// <summary>
        /// The parameter shadows the field, so this.levelindex is what gets assigned.
        /// </summary>
        private void LoadLevel(int levelindex, int scene)
        {
            this.levelindex = levelindex;
            // Only playable indexes are stored, so opening a menu scene keeps the saved level.
            if (levelindex >= 0)
                levelIndex = levelindex;
            if (level != null)
            {
                level.Dispose();
                level = null;
            }
            level = new Level(levelindex);            
            level.currentScene = scene;
        }

        private void ReloadCurrentLevel()
        {
            --levelindex;
            LoadNextLevel();
        }       

        private void DrawLine(SolidColorBrush Brush, Vector2 point1, Vector2 point2)
        {
            Device.Target.DrawLine(point1, point2, Brush, 1);
        }
        /// <summary>
        /// Returns the stored value cast to T, or defaultValue when the key is absent; stored ints
        /// come back boxed and are unboxed here.
        /// </summary>
        private static T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey(Key))
                return (T)ApplicationData.Current.LocalSettings.Values[Key];
            else
                return defaultValue;
        }
        /// <summary>
        /// Writes the value every time, adding the key when it is absent.
        /// </summary>
        private static bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;
            ApplicationData.Current.LocalSettings.Values[Key] = value;

            return valueChanged;
        }
    }
}
