namespace DV.Utils
{
    public static class NumberUtil
    {
        /// <summary>
        /// True when value lies between min and max, both ends included.
        /// </summary>
        public static bool IsInRange(float value, float min, float max)
        {
            return value >= min && value <= max;
        }
    }
}
