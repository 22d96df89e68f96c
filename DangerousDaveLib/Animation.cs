/*
 * Describes one animation strip inside a texture: the source rectangle that holds the frames, an
 * optional second rectangle with the horizontally flipped frames, how long each frame shows, and
 * whether it loops. Frame size and frame count are derived from the source rectangle according to
 * the animation type. A Square strip has frames as wide as the strip is tall, and its count is how
 * many of those fit across the width. A Rectangular strip takes its count from the constructor and
 * divides the width by it. AnimationPlayer reads these values on every draw to advance and cut
 * frames.
 */
using DirectXRuntimeComponent;

namespace DangerousDaveLib
{
    /// <summary>
    /// Represents an animated texture or spritesheet.
    /// </summary>
    internal class Animation
    {
        /// <summary>
        /// All frames in the animation arranged horizontally.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// Duration of time to show each frame.
        /// </summary>
        private float frameTime;

        /// <summary>
        /// When the end of the animation is reached, should it
        /// continue playing from the beginning?
        /// </summary>
        private bool isLooping;

        /// <summary>
        /// Number of rectangles in the animation sheet.
        /// </summary>
        private int frameCount;

        /// <summary>
        /// Type of animation frame pack.
        /// 0 = Square, empty spaces exist to the right of the texture used as padding
        /// 1 = Rectangular, no empty space.
        /// </summary>
        private AnimationType animationType;

        /// <summary>
        /// Gets the texture.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// Gets the frame time.
        /// </summary>
        public float FrameTime
        {
            get { return frameTime; }
        }

        /// <summary>
        /// Gets a value indicating whether this animation is looping.
        /// </summary>
        public bool IsLooping
        {
            get { return isLooping; }
        }

        /// <summary>
        /// Accessor to return number of rectangles in animation
        /// </summary>
        public int FrameCount
        {
            get
            {
                // For Square strips, integer division drops any leftover width, so a 100 by 32
                // strip holds 3 frames and its last 4 pixels act as padding.
                if (animationType == AnimationType.Square)
                {
                    return (int)SourceRectangle.Width / this.FrameWidth;
                }
                else
                {
                    // The stored count is set only by the Rectangular constructors.
                    return this.frameCount;
                }
            }
        }

        /// <summary>
        /// Accessor to read the animation type
        /// </summary>
        public AnimationType AnimationType
        {
            get { return this.animationType; }
        }

        /// <summary>
        /// Gets the width of a frame in the animation.
        /// </summary>
        public int FrameWidth
        {
            get
            {
                if (animationType == AnimationType.Square)
                {
                    // Square frames are as wide as the strip is tall.
                    return (int)SourceRectangle.Height;
                }
                else
                {
                    // A 120 by 40 Rectangular strip with 4 frames gives 30-pixel frames. A
                    // frameCount of zero makes this integer division throw DivideByZeroException.
                    return (int)SourceRectangle.Width / FrameCount;
                }
            }
        }

        /// <summary>
        /// Gets the height of a frame in the animation.
        /// </summary>
        public int FrameHeight
        {
            // Every frame uses the full height of the source rectangle, whatever the type.
            get { return (int)SourceRectangle.Height; }
        }

        /// <summary>
        /// Source bounds of the animation
        /// </summary>
        private Rectangle sourceRectangle;

        /// <summary>
        /// Accessor for source bounds of the animation
        /// </summary>
        public Rectangle SourceRectangle
        {
            get { return sourceRectangle; }
        }

        /// <summary>
        /// Source when the frame is flipped horizontal
        /// </summary>
        private Rectangle sourceRectangleFlipH;

        /// <summary>
        /// Accessor for flip horizontal frame
        /// </summary>
        public Rectangle SourceRectangleFlipH
        {
            get {
                // When the field is null, the unflipped strip is returned, so a flipped draw shows
                // the normal frames.
                if (sourceRectangleFlipH != null)
                {
                    return sourceRectangleFlipH;
                } else
                {
                    return sourceRectangle;
                }
            }
        }

        /// <summary>
        /// Constructor for one image
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            animationType = AnimationType.Square;
            // Uses the whole texture as the strip; since the type is Square, a 128 by 32 texture
            // yields four 32-pixel frames.
            sourceRectangle = new Rectangle(0, 0, texture.Width, texture.Height);
        }

        /// <summary>
        /// Constructor for square spritesheet
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, Rectangle SourceRectangle)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            // A null source rectangle falls back to the whole texture.
            sourceRectangle = (SourceRectangle != null) ? SourceRectangle : new Rectangle(0f, 0f, texture.Width, texture.Height);
            animationType = AnimationType.Square;
        }

        /// <summary>
        /// Constructor for square spritesheet with FlipH
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, Rectangle SourceRectangle, Rectangle SourceRectangleFlipH)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            sourceRectangle = (SourceRectangle != null) ? SourceRectangle : new Rectangle(0f, 0f, texture.Width, texture.Height);
            // A null flipped rectangle leaves the field unchanged, so SourceRectangleFlipH falls
            // back to the unflipped strip.
            sourceRectangleFlipH = (SourceRectangleFlipH != null) ? SourceRectangleFlipH : this.sourceRectangleFlipH;
            animationType = AnimationType.Square;
        }

        /// <summary>
        /// Constructor for rectagular spritesheet with FlipH
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, Rectangle SourceRectangle, Rectangle SourceRectangleFlipH, int frameCount)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            sourceRectangle = (SourceRectangle != null) ? SourceRectangle : new Rectangle(0f, 0f, texture.Width, texture.Height);
            sourceRectangleFlipH = (SourceRectangleFlipH != null) ? SourceRectangleFlipH : this.sourceRectangleFlipH;
            // The Rectangular type makes FrameWidth divide the strip width by frameCount instead
            // of using the strip height.
            animationType = AnimationType.Rectangular;
            this.frameCount = frameCount;
        }

        /// <summary>
        /// Constructor for rectangular spritesheet
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, Rectangle SourceRectangle, int frameCount)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            sourceRectangle = (SourceRectangle != null) ? SourceRectangle : new Rectangle(0f, 0f, texture.Width, texture.Height);
            animationType = AnimationType.Rectangular;
            // Must be non-zero, because FrameWidth divides by it.
            this.frameCount = frameCount;
        }
    }
}
