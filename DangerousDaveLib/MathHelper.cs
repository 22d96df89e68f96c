/*
 * Holds a single float clamp helper.
 */
namespace DangerousDaveLib
{
    /// <summary>
    /// Contains common math operations.
    /// </summary>
    class MathHelper
    {
        //
        // Summary:
        //     Restricts a value to be within a specified range.
        //
        // Parameters:
        //   value:
        //     The value to clamp.
        //
        //   min:
        //     The minimum value. If value is less than min, min will be returned.
        //
        //   max:
        //     The maximum value. If value is greater than max, max will be returned.
        //
        // Returns:
        //     The clamped value.
        public static float Clamp(float Value, float Min, float Max)
        {
            // Max is tested first, so when Min exceeds Max any value above Max returns Max. A NaN
            // value fails both tests and comes back as NaN.
            if (!(Value > Max))
            {
                if (Value < Min)
                    return Min;

                return Value;
            }
            return Max;
        }
    }
}
