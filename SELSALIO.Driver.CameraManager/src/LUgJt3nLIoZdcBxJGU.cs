namespace lKHCpspx5c2gMxonRZ
{
    // The code's own strings are hidden behind this table; they are not restored in this build,
    // so every entry is empty.
    internal class LUgJt3nLIoZdcBxJGU
    {
        internal static string eXeQ6Xrbl(int index) => string.Empty;
    }
}
