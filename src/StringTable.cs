namespace Bootstrap
{
    /// <summary>
    /// The table behind the program's hidden strings is not part of this source: each entry reads
    /// as a placeholder that names its id, such as "[1163]", which is also legal in a file name.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "[" + id + "]";
        }
    }
}
