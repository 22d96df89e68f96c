/*
 * Rectangle helpers for collision code: a signed overlap depth used to push one box out of
 * another, a strict overlap test, and the bottom-center point.
 */
using System;
using DirectXRuntimeComponent;

namespace DangerousDaveLib
{
    static class RectangleExtensions
    {
        /// <summary>
        /// Calculates the signed depth of intersection between two rectangles.
        /// </summary>
        /// <returns>
        /// The amount of overlap between two intersecting rectangles. These depth values
        /// can be negative depending on which sides the rectangles intersect. This allows
        /// callers to determine the correct direction to push objects in order to resolve
        /// collisions.
        /// If the rectangles are not intersecting, Vector2.Zero is returned.
        /// </returns>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            // Overlap needs the centers to be closer than these sums on both axes. A distance
            // equal to the sum, with edges just touching, counts as no overlap.
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return new Vector2();

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            // For example, A (0,0,40,40) and B (30,10,40,40) have centers -30 apart in X and -10
            // in Y. The depths are -40+30 = -10 and -40+10 = -30, so adding the depth to A moves
            // it left and up out of B.
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }

        public static bool Intersects(this Rectangle r,Rectangle rect)
        {
            // Uses strict comparisons, so boxes that only share an edge, such as X 0..40 and
            // 40..80, do not intersect.
            return rect.X < r.X + r.Width &&  r.X < rect.X + rect.Width && rect.Y < r.Y + r.Height && r.Y < rect.Y + rect.Height;
        }

        
        /// <summary>
        /// Gets the position of the center bottom of the rectangle.
        /// </summary>
        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            // The integer width is divided by 2.0, so an odd width keeps the half pixel: X 80 with
            // width 41 gives 100.5.
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }
    }
}
