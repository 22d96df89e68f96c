/*
 * Runs the game as the program does, without a timer: a form with the drawing panel, the stand-in
 * device, the real GameSession, and frames stepped by hand. Keys reach the game through the form,
 * clicks through the panel, as a user's would.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DangerousDaveLib;
using DirectXRuntimeComponent;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    class KeyForm : Form
    {
        public void Key(Keys key, bool down)
        {
            if (down) OnKeyDown(new System.Windows.Forms.KeyEventArgs(key));
            else OnKeyUp(new System.Windows.Forms.KeyEventArgs(key));
        }
    }

    class ClickPanel : SwapChainPanel
    {
        public void Click(int x, int y)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Press() => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
    }

    sealed class Run : IDisposable
    {
        public readonly KeyForm Form = new KeyForm { ClientSize = new System.Drawing.Size(800, 450) };
        public readonly ClickPanel Panel = new ClickPanel { Dock = DockStyle.Fill };
        public readonly Direct2DDevice Device = new Direct2DDevice(800, 450);
        public readonly GameSession Session;

        /// <summary>Starts the game; unless resuming, with no stored level, as on a first start.</summary>
        public Run(bool resume = false)
        {
            Data.level = null;
            Data.resume = false;
            if (!resume) ApplicationData.Current.LocalSettings.Values["levelIndex"] = -2;
            Form.Controls.Add(Panel);
            Session = new GameSession(Device, Panel, new CoreWindow(Form));
            Session.LoadContent();
            Frames(0.1);
        }

        public Level Level => Field<Level>("level");
        public int Index => Field<int>("levelindex");
        public bool Paused => Field<bool>("pause");
        public Player Player => Level.Player;

        public T Field<T>(string name, object of = null)
        {
            of = of ?? Session;
            return (T)of.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(of);
        }

        public void Frames(double seconds)
        {
            for (double t = 0; t < seconds; t += 0.02)
            {
                Session.Update(0.02);
                Device.Target.Clear();
                Session.Draw(0.02);
            }
        }

        public void Key(Keys key, double hold = 0.06)
        {
            Form.Key(key, true);
            Frames(hold);
            Form.Key(key, false);
            Frames(0.04);
        }

        /// <summary>Clicks the middle of a menu button, whose top-left corner is given.</summary>
        public void Click(int x, int y)
        {
            Panel.Click(x + 80, y + 25);
            Thread.Sleep(150);
            Frames(0.04);
        }

        /// <summary>From the title: Enter, New Game, Enter; the first level then runs.</summary>
        public Run Play()
        {
            Key(Keys.Enter);
            Click(320, 190);
            Key(Keys.Enter);
            return this;
        }

        /// <summary>Stands the player on the floor (row 10) at a map column, in that column's scene.</summary>
        public void Stand(int column)
        {
            int offset = Level.TileOffset;
            Level.currentScene = Math.Max(1, (column - 5) / offset + 1);
            Player.Position = new Vector2((column - (Level.currentScene - 1) * offset) * Tile.Width + Tile.Width / 2, 10 * Tile.Height);
        }

        /// <summary>Takes the cup and steps onto the exit, then dismisses the next level's pause.</summary>
        public void Finish(bool next = true)
        {
            Level.CupCollected = true;
            var exit = Field<Vector2>("exit", Level);
            Stand((int)exit.X);
            Frames(0.04);
            if (next) Key(Keys.Enter);
        }

        public void Dispose()
        {
            Session.UnloadContent();
            Form.Dispose();
        }
    }
}
