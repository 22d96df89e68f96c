/*
 * Stand-in for the Windows Runtime's window, input and XAML types that the game names, built
 * over Windows Forms: CoreWindow raises the key, focus, size and pointer events of a form and
 * reports its client size; SwapChainPanel is a control whose independent input source hands its
 * pointer events to the thread that processes them; Application.Exit closes the open windows.
 * Only the members that the game calls are here.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Input;

namespace Windows.UI.Core
{
    public enum CoreWindowActivationState { CodeActivated, Deactivated }
    public enum CoreProcessEventsOption { ProcessUntilQuit }

    [Flags]
    public enum CoreInputDeviceTypes { Touch = 1, Pen = 2, Mouse = 4 }

    public sealed class KeyEventArgs
    {
        public VirtualKey VirtualKey { get; internal set; }
    }

    public sealed class WindowActivatedEventArgs
    {
        public CoreWindowActivationState WindowActivationState { get; internal set; }
    }

    public sealed class WindowSizeChangedEventArgs
    {
        public Size Size { get; internal set; }
    }

    public sealed class PointerEventArgs
    {
        public PointerPoint CurrentPoint { get; internal set; }

        internal static PointerEventArgs From(MouseEventArgs e)
        {
            return new PointerEventArgs { CurrentPoint = new PointerPoint { Position = new Point { X = e.X, Y = e.Y } } };
        }
    }

    public sealed class CoreWindow
    {
        readonly Control control;

        public event TypedEventHandler<CoreWindow, KeyEventArgs> KeyDown, KeyUp;
        public event TypedEventHandler<CoreWindow, WindowActivatedEventArgs> Activated;
        public event TypedEventHandler<CoreWindow, WindowSizeChangedEventArgs> SizeChanged;
        public event TypedEventHandler<CoreWindow, PointerEventArgs> PointerPressed, PointerMoved, PointerReleased, PointerExited;

        /// <summary>
        /// Listens to the form; key preview lets it see keys whichever control has the focus.
        /// </summary>
        public CoreWindow(Form form)
        {
            control = form;
            form.KeyPreview = true;
            form.KeyDown += (s, e) => KeyDown?.Invoke(this, new KeyEventArgs { VirtualKey = (VirtualKey)e.KeyCode });
            form.KeyUp += (s, e) => KeyUp?.Invoke(this, new KeyEventArgs { VirtualKey = (VirtualKey)e.KeyCode });
            form.Activated += (s, e) => Activated?.Invoke(this, new WindowActivatedEventArgs { WindowActivationState = CoreWindowActivationState.CodeActivated });
            form.Deactivate += (s, e) => Activated?.Invoke(this, new WindowActivatedEventArgs { WindowActivationState = CoreWindowActivationState.Deactivated });
            form.ClientSizeChanged += (s, e) => SizeChanged?.Invoke(this, new WindowSizeChangedEventArgs { Size = new Size(form.ClientSize.Width, form.ClientSize.Height) });
            form.MouseDown += (s, e) => PointerPressed?.Invoke(this, PointerEventArgs.From(e));
            form.MouseMove += (s, e) => PointerMoved?.Invoke(this, PointerEventArgs.From(e));
            form.MouseUp += (s, e) => PointerReleased?.Invoke(this, PointerEventArgs.From(e));
            form.MouseLeave += (s, e) => PointerExited?.Invoke(this, null);
        }

        public Rect Bounds
        {
            get { return new Rect { Width = control.ClientSize.Width, Height = control.ClientSize.Height }; }
        }
    }

    /// <summary>
    /// Pointer events of a control, queued where they happen and raised on the thread that runs
    /// Dispatcher.ProcessEvents.
    /// </summary>
    public sealed class CoreIndependentInputSource
    {
        public event TypedEventHandler<object, PointerEventArgs> PointerPressed, PointerMoved, PointerReleased, PointerExited;
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();

        internal CoreIndependentInputSource(Control control)
        {
            control.MouseDown += (s, e) => Dispatcher.Post(() => PointerPressed?.Invoke(this, PointerEventArgs.From(e)));
            control.MouseMove += (s, e) => Dispatcher.Post(() => PointerMoved?.Invoke(this, PointerEventArgs.From(e)));
            control.MouseUp += (s, e) => Dispatcher.Post(() => PointerReleased?.Invoke(this, PointerEventArgs.From(e)));
            control.MouseLeave += (s, e) => Dispatcher.Post(() => PointerExited?.Invoke(this, null));
        }
    }

    public sealed class CoreDispatcher
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal void Post(Action action)
        {
            if (!queue.IsAddingCompleted)
                queue.Add(action);
        }

        /// <summary>
        /// Runs queued events on the calling thread until StopProcessEvents.
        /// </summary>
        public void ProcessEvents(CoreProcessEventsOption options)
        {
            foreach (var action in queue.GetConsumingEnumerable())
                action();
        }

        public void StopProcessEvents()
        {
            queue.CompleteAdding();
        }
    }
}

namespace Windows.UI.Input
{
    public sealed class PointerPoint
    {
        public Point Position { get; internal set; }
    }
}

namespace Windows.UI.Xaml
{
    public sealed class Application
    {
        public static Application Current { get; } = new Application();

        /// <summary>
        /// Asks every open window to close once the current message is handled.
        /// </summary>
        public void Exit()
        {
            foreach (var form in global::System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                form.BeginInvoke(new Action(form.Close));
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    using Windows.UI.Core;

    public enum Orientation { Landscape, Portrait }

    /// <summary>
    /// The control that the program shows the game's frames on.
    /// </summary>
    public class SwapChainPanel : Control
    {
        public SwapChainPanel()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, false);
        }

        public CoreIndependentInputSource CreateCoreIndependentInputSource(CoreInputDeviceTypes types)
        {
            return new CoreIndependentInputSource(this);
        }
    }
}
