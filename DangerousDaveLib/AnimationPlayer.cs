/*
 * Advances and draws sprite-sheet animation frames for one sprite. PlayAnimation sets the
 * Animation to show, and resets the frame and the clock only when that Animation changes. Each
 * Draw overload adds the elapsed time and steps the frame index once for every whole FrameTime
 * that has passed, either looping or holding on the last frame. It then cuts that frame's source
 * rectangle out of the Animation's texture. Because this is a struct, the frame and time state
 * belong to the copy being called, so it must be kept in a field or variable that is updated in
 * place.
 */
using System;
using DirectXRuntimeComponent;

namespace DangerousDaveLib
{
    /// <summary>
    /// Controls playback of an Animation.
    /// </summary>
    struct AnimationPlayer
    {
        /// <summary>
        /// Gets the animation which is currently playing.
        /// </summary>
        public Animation Animation
        {
            get { return animation; }
        }
        

        /// <summary>
        /// Gets the index of the current frame in the animation.
        /// </summary>
        public int FrameIndex
        {
            get { return frameIndex; }
        }

        /// <summary>
        /// Gets the bottom center point of a frame.
        /// </summary>
        public Vector2 Origin
        {
            get
            {
                // Gives the bottom centre of one frame in frame-local pixels, so a 32 by 48 frame
                // yields (16, 48).
                return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight);
            }
        }


        /// <summary>
        /// Current animation being played.
        /// </summary>
        private Animation animation;

        /// <summary>
        /// Current frame being played.
        /// </summary>
        private int frameIndex;

        /// <summary>
        /// Current animation time.
        /// </summary>
        private float time;

        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        /// <param name="animation">Sprite sheet, or image if square</param>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.frameIndex = 0;
            // The equality test above compares references, so a separate Animation instance with
            // identical settings still restarts playback.
            this.animation = animation;
            // Resetting the clock makes the first frame show for a full FrameTime, even if time
            // was left over from the previous animation.
            this.time = 0.0f;
        }

        /// <summary>
        /// Draw the current frame at the supplied co-ordinates including time since last draw cycle.
        /// This method has overloads for supplying co-ordinates, rectangles and
        /// a horizontally flipped source rectangle for changing facing.
        /// </summary>
        /// <param name="elapsedGameTime">Time since last frame.</param>
        /// <param name="position">Drawing co-ordinates</param>
        public void Draw(TimeSpan elapsedGameTime, Vector2 position)
        {
            // A default AnimationPlayer has no animation, so Draw must follow at least one
            // PlayAnimation call.
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process passing time.
            time += (float)elapsedGameTime.TotalSeconds;
            // Each pass uses up one FrameTime, so a long gap between frames skips several of them:
            // with FrameTime 0.1 and 0.25 s accumulated, two steps run and 0.05 s carries over.
            // The test is strict, so exactly one FrameTime does not advance the frame yet.
            // FrameTime must be positive for this loop to finish.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    // With 4 frames, index 3 wraps back to 0.
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // A non-looping animation stops on its last frame (index 3 of 4) and stays
                    // there until a different animation is played.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Frames sit side by side, starting at the strip's X offset: frame 2 of 32-pixel
            // frames in a strip starting at X 64 is cut from X 128.
            var sourceRectangle = new Rectangle(
                FrameIndex * Animation.FrameWidth + Animation.SourceRectangle.X,
                Animation.SourceRectangle.Y,
                Animation.FrameWidth,
                Animation.FrameHeight);

            // The frame is drawn at its own size with position as its top-left corner, so no
            // scaling happens.
            var destinationRectangle = new Rectangle(
                position.X,
                position.Y,
                Animation.FrameWidth,
                Animation.FrameHeight);

            Animation.Texture.Draw(destinationRectangle, sourceRectangle);
        }

        /// <summary>
        /// Uses the same timing as the overload above, but stretches the frame into the given
        /// destination rectangle.
        /// </summary>
        public void Draw(TimeSpan elapsedGameTime, Rectangle rectangle)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process passing time.
            time += (float)elapsedGameTime.TotalSeconds;
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            var sourceRectangle = new Rectangle(
                FrameIndex * Animation.FrameWidth + Animation.SourceRectangle.X,
                Animation.SourceRectangle.Y,
                Animation.FrameWidth,
                Animation.FrameHeight);

            Animation.Texture.Draw(rectangle, sourceRectangle);
        }

        /// <summary>
        /// Works like the rectangle overload, except that when FlipH is set the strip is read from
        /// SourceRectangleFlipH. The frame index still steps rightwards from that strip's X.
        /// </summary>
        public void Draw(TimeSpan elapsedGameTime, Rectangle rectangle, bool FlipH)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process passing time.
            time += (float)elapsedGameTime.TotalSeconds;
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            var sourceRectangle = new Rectangle(
                FrameIndex * Animation.FrameWidth + (FlipH ? Animation.SourceRectangleFlipH.X : Animation.SourceRectangle.X),
                FlipH ? Animation.SourceRectangleFlipH.Y : Animation.SourceRectangle.Y,
                Animation.FrameWidth,
                Animation.FrameHeight);

            Animation.Texture.Draw(rectangle, sourceRectangle);
        }
    }
}
