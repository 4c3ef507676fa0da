/*
 * Clamps value into min..max: below min gives min, above max gives max.
 */
namespace ZALVALIX
{
    public static class Float
    {
        public static float clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
