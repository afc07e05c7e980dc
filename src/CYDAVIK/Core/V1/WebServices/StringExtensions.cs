namespace CYDAVIK.Core.V1.WebServices
{
    public static class StringExtensions
    {
        /// <summary>
        /// The whole number the text holds, or 0.
        /// </summary>
        public static int ToInt(this string value)
        {
            int result;
            int.TryParse(value, out result);
            return result;
        }
    }
}
