namespace JalvaTia
{
    public static class StringExtention
    {
        /// <summary>
        /// Returns str with every occurrence of each of the given strings taken out.
        /// </summary>
        public static string RemoveString(string str, string[] removes)
        {
            for (int i = 0; i < removes.Length; i++)
            {
                str = str.Replace(removes[i], string.Empty);
            }
            return str;
        }

        /// <summary>
        /// The integer the text holds, or 0 when it holds none.
        /// </summary>
        public static int ToInt(this string str)
        {
            return Common.StringHelper.ConvertToInt(str);
        }
    }
}
