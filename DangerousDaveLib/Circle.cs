/*
 * Represents a circle and tests it for overlap with an axis-aligned rectangle by comparing the
 * squared distance to the rectangle's nearest point with the squared radius.
 */
using DirectXRuntimeComponent;

namespace DangerousDaveLib
{
    /// <summary>
    /// Defines a circle in 2D space.
    /// </summary>
    internal struct Circle
    {
        /// <summary>
        /// Centre point of the circle.
        /// </summary>
        public Vector2 Center;
        /// <summary>
        /// Radius of the circle.
        /// </summary>
        public float Radius;

        /// <summary>
        /// Constructs a circle.
        /// </summary>
        /// <param name="position">Vector2 position (X, Y)</param>
        /// <param name="radius">float radius</param>
        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }

        /// <summary>
        /// Determines if a circle intersects a rectangle
        /// </summary>
        /// <param name="rectangle">Target rectangle to check intersection</param>
        public bool Intersects(Rectangle rectangle)
        {
            // Find the closest point to the circle within the rectangle
            Vector2 closestPoint = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                                               MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

            // Calculate the distance between the circle's center and this closes point
            Vector2 differenceVector = new Vector2(Center.X - closestPoint.X, Center.Y - closestPoint.Y);

            // This is the squared distance to the closest point, and comparing it with the squared
            // radius gives the same answer as comparing the lengths themselves.
            float squaredDistance = differenceVector.Length() * differenceVector.Length();
            
            // For example, centre (10, 5) and a rectangle spanning X 0 to 4 and Y 0 to 10 give
            // closest point (4, 5) and squared distance 36. That is below 49 for radius 7, so they
            // intersect. A centre inside the rectangle gives 0 and intersects; a distance exactly
            // equal to the radius counts as no overlap.
            if(squaredDistance < (Radius * Radius))
            {
                return true;
            } else
            {
                return false;
            }
        }
    }
}
