/*
 * Stand-in for the DirectX renderer and audio device that the game was written against. It is
 * not the real component: the renderer draws with System.Drawing onto an 800 by 450 back buffer
 * that the program shows in its window, and the audio device plays nothing, keeping only each
 * sound's state and volume. Only the members that the game calls are here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace DirectXRuntimeComponent
{
    public sealed class Vector2
    {
        public float X, Y;

        public Vector2() { }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public Vector2 Clone()
        {
            return new Vector2(X, Y);
        }
    }

    public sealed class Rectangle
    {
        public float X, Y, Width, Height;

        public Rectangle() { }

        public Rectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rectangle(Vector2 position, Vector2 size) : this(position.X, position.Y, size.X, size.Y) { }

        public float Left { get { return X; } }
        public float Right { get { return X + Width; } }
        public float Top { get { return Y; } }
        public float Bottom { get { return Y + Height; } }

        public bool Contains(Vector2 point)
        {
            return point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;
        }

        internal RectangleF ToRectangleF()
        {
            return new RectangleF(X, Y, Width, Height);
        }
    }

    public enum FontWeight { Normal }
    public enum FontStretch { Normal }
    public enum FontStyle { Normal }
    public enum TextAlignment { Leading, Center }

    /// <summary>
    /// Holds the back buffer that the game draws on; the program clears it before each frame and
    /// shows it afterwards.
    /// </summary>
    public sealed class Direct2DDevice
    {
        public RenderTarget Target { get; private set; }
        public WriteFactory WriteFactory { get; private set; }

        public Direct2DDevice(int width, int height)
        {
            Target = new RenderTarget(new Bitmap(width, height));
            WriteFactory = new WriteFactory(Target);
        }
    }

    public sealed class RenderTarget
    {
        internal readonly Bitmap Bitmap;
        internal readonly Graphics Graphics;

        internal RenderTarget(Bitmap bitmap)
        {
            Bitmap = bitmap;
            Graphics = Graphics.FromImage(bitmap);
            Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
        }

        internal void Clear()
        {
            Graphics.Clear(Color.Black);
        }

        public SolidColorBrush CreateBrush(float a, float r, float g, float b)
        {
            return new SolidColorBrush(a, r, g, b);
        }

        /// <summary>
        /// Loads an image file; the game builds its paths with backslashes.
        /// </summary>
        public Texture2D Create2DTexture(string path)
        {
            return new Texture2D(this, new Bitmap(path.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public void FillRectangle(Rectangle rect, SolidColorBrush brush)
        {
            using (var b = brush.ToBrush())
                Graphics.FillRectangle(b, rect.ToRectangleF());
        }

        public void DrawLine(Vector2 point1, Vector2 point2, SolidColorBrush brush, float width)
        {
            using (var pen = new Pen(brush.Color, width))
                Graphics.DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
        }
    }

    public sealed class SolidColorBrush : IDisposable
    {
        internal Color Color;

        internal SolidColorBrush(float a, float r, float g, float b)
        {
            Color = Color.FromArgb((int)(a * 255), (int)(r * 255), (int)(g * 255), (int)(b * 255));
        }

        public void SetOpacity(float opacity)
        {
            Color = Color.FromArgb((int)(opacity * 255), Color);
        }

        internal Brush ToBrush()
        {
            return new SolidBrush(Color);
        }

        public void Dispose() { }
    }

    public sealed class Texture2D : IDisposable
    {
        readonly RenderTarget target;
        readonly Bitmap bitmap;

        internal Texture2D(RenderTarget target, Bitmap bitmap)
        {
            this.target = target;
            this.bitmap = bitmap;
        }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }

        /// <summary>
        /// Draws the source part of the image scaled into the destination.
        /// </summary>
        public void Draw(Rectangle destination, Rectangle source)
        {
            target.Graphics.DrawImage(bitmap, destination.ToRectangleF(), source.ToRectangleF(), GraphicsUnit.Pixel);
        }

        public void Draw(Rectangle destination)
        {
            Draw(destination, new Rectangle(0, 0, Width, Height));
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }
    }

    public sealed class WriteFactory
    {
        readonly RenderTarget target;

        internal WriteFactory(RenderTarget target)
        {
            this.target = target;
        }

        /// <summary>
        /// Sizes are in pixels. A family that is not installed falls back to the default font.
        /// </summary>
        public TextFormat CreateTextFormat(string family, float size, FontWeight weight, FontStretch stretch, FontStyle style)
        {
            return new TextFormat(target, new Font(family, size, GraphicsUnit.Pixel));
        }
    }

    public sealed class TextFormat : IDisposable
    {
        readonly RenderTarget target;
        readonly Font font;
        TextAlignment alignment;

        internal TextFormat(RenderTarget target, Font font)
        {
            this.target = target;
            this.font = font;
        }

        public void SetTextAlignment(TextAlignment alignment)
        {
            this.alignment = alignment;
        }

        /// <summary>
        /// Width and height of the text laid out in lines no wider than maxWidth.
        /// </summary>
        public Vector2 Measure(string text, float maxWidth, float maxHeight)
        {
            SizeF size = target.Graphics.MeasureString(text, font, (int)Math.Max(1, maxWidth));
            return new Vector2(size.Width, size.Height);
        }

        /// <summary>
        /// Draws the text with its top-left corner at the position.
        /// </summary>
        public void Draw(string text, Vector2 position, SolidColorBrush brush)
        {
            using (var b = brush.ToBrush())
                target.Graphics.DrawString(text, font, b, position.X, position.Y);
        }

        /// <summary>
        /// Draws the text inside the box, aligned by the current alignment.
        /// </summary>
        public void Draw(string text, Rectangle box, SolidColorBrush brush)
        {
            using (var b = brush.ToBrush())
            using (var format = new StringFormat { Alignment = alignment == TextAlignment.Center ? StringAlignment.Center : StringAlignment.Near })
                target.Graphics.DrawString(text, font, b, box.ToRectangleF(), format);
        }

        public void Dispose()
        {
            font.Dispose();
        }
    }

    public enum MediaState { Stopped, Playing }

    public interface ISoundEffect
    {
        MediaState State { get; }
        float Volume { get; set; }
        void Play();
        void Stop();
        void Close();
    }

    public sealed class AudioDevice : IDisposable
    {
        public void Initialize() { }

        /// <summary>
        /// The path is relative to the program's folder; the file must exist.
        /// </summary>
        public ISoundEffect CreateSoundEffect(string path)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(file))
                throw new FileNotFoundException("Sound not found", file);
            return new SoundEffect();
        }

        public void Dispose() { }
    }

    sealed class SoundEffect : ISoundEffect
    {
        public MediaState State { get; private set; }
        public float Volume { get; set; } = 1;

        public void Play() { State = MediaState.Playing; }
        public void Stop() { State = MediaState.Stopped; }
        public void Close() { State = MediaState.Stopped; }
    }
}
