/*
 * Implements an on-screen text button driven by pointer input. Update runs once per frame and
 * walks every point in GameSession.PointerState. It turns presses and releases inside the bounds
 * into a held flag, a hover flag and a one-frame tap flag. Draw then fills the bounds according to
 * those flags and writes the centred text with Level.Font1. Tapped is cleared at the start of each
 * Update, so callers must read it after Update and before the next call.
 */
using Game.Input;

using DirectXRuntimeComponent;

using Platform = Windows.UI.Input;

namespace DangerousDaveLib
{
    internal class Button
    {
        /// <summary>
        /// X, Y positions, Width and Height of the button mouseOver events
        /// </summary>
        DirectXRuntimeComponent.Rectangle Bounds;
        DirectXRuntimeComponent.Vector2 Size;
        DirectXRuntimeComponent.Vector2 position;
        DirectXRuntimeComponent.Vector2 ContentPosition;
        DirectXRuntimeComponent.Vector2 ContentSize;

        /// <summary>
        /// True only during the Update in which a press that began on the button is released inside
        /// it.
        /// </summary>
        internal bool Tapped;
        bool Pressed;
        bool Pressing
        {
            get
            {
                return (Pressed || Tapped || mouseOver);
            }
        }

        private string Content = "";

        bool mouseOver;
        /// <summary>
        /// Set when a press starts outside the button, so dragging into the button does not
        /// highlight it until a release.
        /// </summary>
        bool unfocused;

        float x, y;

        public DirectXRuntimeComponent.Vector2 Position
        {
            get { return position;  }
            set {
                position = value;
                Bounds.X = (int)value.X;
                Bounds.Y = (int)value.Y;
                // Re-centres the text as the constructor does: by its measured width, so a 200-wide
                // button at X 10 with 80-wide text places the text at X 70, and by the height of
                // one line.
                ContentPosition = new DirectXRuntimeComponent.Vector2(value.X + ((Size.X - ContentSize.X) / 2), value.Y + ((Size.Y - Level.Font1.Measure("1", 1, 1).Y) / 2));
            }
        }
        /// <summary>
        /// Constructor: returns a finished button.
        /// </summary>
        /// <param name="Content">Text to display</param>
        /// <param name="X">Left position</param>
        /// <param name="Y">Top position</param>
        /// <param name="Width">Horizontal size</param>
        /// <param name="Height">Vertical size</param>
        public Button(string Content, int X, int Y, int Width, int Height)
        {
            this.Content = Content;
            this.Bounds = new DirectXRuntimeComponent.Rectangle(X, Y, Width, Height);
            this.position = new DirectXRuntimeComponent.Vector2(X, Y);
            this.Size = new DirectXRuntimeComponent.Vector2(Width, Height);
            // The text is measured once here, so Position can re-centre it horizontally without
            // measuring it again.
            this.ContentSize = Level.Font1.Measure(Content, Width, Height);
            this.ContentPosition = new DirectXRuntimeComponent.Vector2(X + ((Width - ContentSize.X)/2), Y + ((Height - Level.Font1.Measure("1",1,1).Y) / 2)); //Center content - for y position ignored newline and used height of number one character

        }

        public void Update()
        {
            // Hover and tap are recomputed from scratch on each call, while Pressed carries over
            // between calls until a release.
            Tapped = mouseOver = false;
            foreach (PointerSample PointerPoint in GameSession.PointerState)
            {
                if (Bounds.Contains(PointerPoint.Point))
                {
                    if (PointerPoint.State == KeyState.Pressed)
                    {
                        Pressed = true;
                    }
                    else if (PointerPoint.State == KeyState.Released)
                    {
                        if (Pressed) Tapped = true;
                        Pressed = false;
                        unfocused = false;
                    }
                    else if(PointerPoint.State == KeyState.Hover)
                    {
                        if(!unfocused)
                        {
                            mouseOver = true;
                        }
                    }
                    // Keeps the button highlighted while it is held, even if the pointer is only
                    // moving.
                    if(Pressed)
                    {
                        mouseOver = true;
                    }
                } else
                {
                    // A later pointer outside the bounds clears hover set by an earlier one, so
                    // with several pointers the result depends on their order in PointerState.
                    mouseOver = false;
                    if(PointerPoint.State == KeyState.Pressed)
                    {
                        unfocused = true;
                    } else if(PointerPoint.State == KeyState.Released)
                    {
                        unfocused = false;
                        // Releasing outside after pressing inside cancels the press without a tap,
                        // but keeps the hover highlight for this frame.
                        if(Pressed)
                        {
                            Pressed = false;
                            mouseOver = true;
                        }
                    }
                }
            }
        }

        public void Draw()
        {
            // Held and hovered draws a white fill with black text; hover alone draws the chrome
            // fill with white text; otherwise only the white text is drawn.
            if (mouseOver && Pressed)
            {
                GameSession.Device.Target.FillRectangle(new DirectXRuntimeComponent.Rectangle(this.Position, this.Size), GameSession.WhiteBrush);
            }
            else if(mouseOver)
            {
                GameSession.Device.Target.FillRectangle(new DirectXRuntimeComponent.Rectangle(this.Position, this.Size), GameSession.ChromeBrush);
            }
            Level.Font1.SetTextAlignment(TextAlignment.Center);
            Level.Font1.Draw(Content, ContentPosition, (mouseOver && Pressed) ? GameSession.BlackBrush : GameSession.WhiteBrush);
        }
    }
}
