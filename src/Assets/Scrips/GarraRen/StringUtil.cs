namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// 加工字符串，返回string避免空指针
    /// </summary> 
    public static class StringUtil
    {
        /// <summary>
        /// 返回string避免空指针
        /// </summary>
        /// <param name="stringIn"></param>
        /// <returns></returns>
        public static string ToText(this string stringIn)
        {
            // Null becomes an empty string.
            return stringIn ?? string.Empty;
        }

        /// <summary>
        /// 返回string避免空指针
        /// </summary>
        /// <param name="intIn"></param>
        /// <returns></returns>
        public static string ToText(this int? intIn)
        {
            // A value gives its decimal text, e.g. 5 becomes "5"; null gives an empty string.
            if (intIn != null)
                return intIn.ToString();
            return string.Empty;
        }
    }
}
