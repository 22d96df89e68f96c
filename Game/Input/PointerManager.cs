/*
 * Turns mouse, touch and pen events into points in an 800×450 game space and buffers them until
 * the game polls. With a SwapChainPanel, a thread-pool work item creates an independent input
 * source on the panel and runs its event loop there; otherwise the CoreWindow's pointer events are
 * used. Each window size change recomputes a centred, letterboxed content rectangle that every
 * pointer handler uses for mapping. Presses and releases queue in _points, moves keep only the
 * latest hover sample, and GetState drains the queue and appends that sample.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Core;
using System.Runtime.InteropServices;
using Windows.UI.Input;
using DirectXRuntimeComponent;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.System.Threading;

namespace Game.Input
{
    public sealed class PointerManager : IPointerManagerClass, IDisposable
    {
        CoreIndependentInputSource CoreInputSource;
        IAsyncAction InputLoopWorker;
        PointerSample PointerPosition;

        CoreWindow window;
        List<PointerSample> _points;
        /// <summary>
        /// Guards _points, which the input thread fills while the game thread drains it, and the
        /// start of the panel's event loop against Dispose.
        /// </summary>
        readonly object sync = new object();
        /// <summary>
        /// After OnSizeChanged these hold the letterboxed content area: Width and Height are its
        /// size and X and Y its offset inside the window, not the window's own size.
        /// </summary>
        double Width, Height, X, Y;
        IGame game;
        /// <summary>
        /// Set just before the panel's event loop starts, so Dispose calls StopProcessEvents only
        /// if the loop was started.
        /// </summary>
        bool processing = false;

        public PointerManager([In]IGame Game, [In]CoreWindow Window, [In]SwapChainPanel SwapPanel)
        {
            _points = new List<PointerSample>();

            game = Game;
            window = Window;

            if (SwapPanel != null)
            {

                InputLoopWorker = ThreadPool.RunAsync(
                
                (IAsyncAction) =>
                {
                    lock (sync)
                    {
                        // Disposed before this work item ran: no loop is started.
                        if (_points == null) return;
                        CoreInputSource = SwapPanel.CreateCoreIndependentInputSource(CoreInputDeviceTypes.Mouse | CoreInputDeviceTypes.Touch | CoreInputDeviceTypes.Pen);
                        CoreInputSource.PointerPressed += OnPointerPressed;
                        CoreInputSource.PointerMoved += OnPointerMoved;
                        CoreInputSource.PointerReleased += OnPointerReleased;
                        CoreInputSource.PointerExited += OnPointerExited;
                        processing = true;
                    }
                    // Blocks this work item and dispatches pointer events on its thread until
                    // StopProcessEvents is called in Dispose.
                    CoreInputSource.Dispatcher.ProcessEvents(CoreProcessEventsOption.ProcessUntilQuit);
                }
                , WorkItemPriority.High, WorkItemOptions.TimeSliced);
            }
            if (Window != null)
            {
                Width = Window.Bounds.Width;
                Height = Window.Bounds.Height;
                Window.SizeChanged += Window_SizeChanged;

                OnSizeChanged(new Size(Width, Height));
                // Window pointer events serve only as a fallback, so a pointer is not reported
                // from both sources.
                if (SwapPanel == null)
                {
                    Window.PointerPressed += OnPointerPressed;
                    Window.PointerMoved += OnPointerMoved;
                    Window.PointerReleased += OnPointerReleased;
                    Window.PointerExited += OnPointerExited;
                }
            }
        }

        void Window_SizeChanged(CoreWindow sender, WindowSizeChangedEventArgs args)
        {
            OnSizeChanged(args.Size);
        }

        void OnSizeChanged(Size Size)
        {
            Width = Size.Width;
            Height = Size.Height;
            double win = Size.Width / Size.Height;
            double game = this.game.Width / this.game.Height;
            X = 0;
            Y = 0;
            // Example: with a game of 800×450 (ratio 1.778) and a 1600×1200 window (ratio 1.333),
            // the else branch sets Height = 1600 / 1.778 = 900 and Y = (1200 - 900) / 2 = 150,
            // giving bars top and bottom. A wider window narrows Width and centres it with X
            // instead.
            if (win > game)
            {
                Width = Height * game;
                X = (Size.Width - Width) / 2;
            }
            else if (win < game)
            {
                Height = Width / game;
                Y = (Size.Height - Height) / 2;
            }
        }

        private void OnPointerExited(object sender, PointerEventArgs args)
        {
            PointerPosition = null;
        }

        void OnPointerReleased(object sender, PointerEventArgs args)
        {
            // Input is ignored while the content area has zero size, since the mapping divides by
            // it.
            if (Width == 0 || Height == 0) return;
            // Subtract the bar offset, divide by the content size, then scale to the 800×450
            // space. With Y = 150 and Height = 900, a touch at y = 600 maps to (600 - 150) / 900 *
            // 450 = 225; touches on the bars land outside 0 to 450.
            var x = (float)((args.CurrentPoint.Position.X - X) / Width * 800);
            var y = (float)((args.CurrentPoint.Position.Y - Y) / Height * 450);
            lock (sync) _points.Add(new PointerSample() { Point = new Vector2(x, y), State = KeyState.Released });
        }

        void OnPointerMoved(object sender, PointerEventArgs args)
        {
            if (Width == 0 || Height == 0) return;
            var x = (float)((args.CurrentPoint.Position.X - X) / Width * 800);
            var y = (float)((args.CurrentPoint.Position.Y - Y) / Height * 450);
            // Moves overwrite a single sample rather than queueing, so only the latest hover
            // position reaches GetState.
            PointerPosition = new PointerSample() { Point = new Vector2(x, y), State = KeyState.Hover };
        }

        void OnPointerPressed(object sender, PointerEventArgs args)
        {
            if (Width == 0 || Height == 0) return;
            var x = (float)((args.CurrentPoint.Position.X - X) / Width * 800);
            var y = (float)((args.CurrentPoint.Position.Y - Y) / Height * 450);
            lock (sync) _points.Add(new PointerSample() { Point = new Vector2(x, y), State = KeyState.Pressed });
        }

        public IList<PointerSample> GetState()
        {
            // Taking the count first leaves samples added after it in the queue for the next
            // call, because RemoveRange removes only the first cnt items.
            var cnt = _points.Count;
            var samples = new List<PointerSample>();

            lock (sync)
            try
            {
                for (int i = 0; i < cnt; i++)
                {
                    samples.Add(_points[i]);
                }
                if (PointerPosition != null)
                    samples.Add(PointerPosition);
                _points.RemoveRange(0, cnt);
            }
            catch
            {
            }

            return samples;
        }


        public void Dispose()
        {
            lock (sync)
            try
            {
                if (window != null)
                {
                    window.SizeChanged -= Window_SizeChanged;
                    window.PointerPressed -= OnPointerPressed;
                    window.PointerMoved -= OnPointerMoved;
                    window.PointerReleased -= OnPointerReleased;
                    window.PointerExited -= OnPointerExited;
                }

                if (CoreInputSource != null)
                {
                    CoreInputSource.PointerPressed -= OnPointerPressed;
                    CoreInputSource.PointerMoved -= OnPointerMoved;
                    CoreInputSource.PointerReleased -= OnPointerReleased;
                    CoreInputSource.PointerExited -= OnPointerExited;

                    if (processing)
                        CoreInputSource.Dispatcher.StopProcessEvents();
                }
                if (InputLoopWorker != null) InputLoopWorker.Cancel();

                CoreInputSource = null;
                InputLoopWorker = null;

                window = null;
                processing = false;
                _points.Clear();
                _points = null;
            }
            catch { }

        }
    }
}
