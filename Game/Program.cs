/*
 * Starts the game: an 800×450 window with the stand-in drawing panel, the GameSession on it, and
 * a timer that updates and draws the session until the window closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DangerousDaveLib;
using DirectXRuntimeComponent;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace Game
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "The game", ClientSize = new System.Drawing.Size(800, 450) };
            var panel = new SwapChainPanel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            var device = new Direct2DDevice(800, 450);
            var session = new GameSession(device, panel, new CoreWindow(form));

            var clock = Stopwatch.StartNew();
            double last = 0;
            var timer = new Timer { Interval = 15 };
            timer.Tick += (s, e) =>
            {
                double now = clock.Elapsed.TotalSeconds;
                session.Update(now - last);
                device.Target.Clear();
                session.Draw(now - last);
                last = now;
                panel.Invalidate();
            };
            // The back buffer is shown scaled into the largest 800:450 rectangle that fits the
            // panel, centred with black bars, where PointerManager maps the pointer.
            panel.BackColor = System.Drawing.Color.Black;
            panel.Paint += (s, e) =>
            {
                float scale = Math.Min(panel.Width / 800f, panel.Height / 450f);
                e.Graphics.DrawImage(device.Target.Bitmap, (panel.Width - 800 * scale) / 2,
                    (panel.Height - 450 * scale) / 2, 800 * scale, 450 * scale);
            };
            form.Load += (s, e) =>
            {
                session.LoadContent();
                timer.Start();
            };
            form.FormClosed += (s, e) =>
            {
                timer.Stop();
                session.UnloadContent();
            };
            Application.Run(form);
        }
    }
}
