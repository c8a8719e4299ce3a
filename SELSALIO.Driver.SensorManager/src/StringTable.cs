namespace SELSALIO.Driver.SensorManager
{
    /// <summary>
    /// The code's own strings are hidden behind this table; they are not restored in this build,
    /// so every entry is empty.
    /// </summary>
    internal static class StringTable
    {
        public static string Get(int index) => string.Empty;
    }
}
