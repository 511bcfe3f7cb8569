namespace Torritix.Services.SupportAssist.CommonUtilities
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Common helpers of the service.
    /// </summary>
    public static class CommonUtility
    {
        /// <summary>
        /// Tells whether the user has given no input for the idle time.
        /// </summary>
        /// <param name="idleTimeValue">Idle time threshold in seconds.</param>
        /// <returns>True when the time since the last input reaches the threshold; false for an empty or unparsable threshold.</returns>
        public static bool IsSystemIdle(string idleTimeValue)
        {
            if (!int.TryParse(idleTimeValue, out int idleSeconds))
            {
                return false;
            }
            LastInputInfo lastInputInfo = new LastInputInfo { Size = (uint)Marshal.SizeOf<LastInputInfo>() };
            if (!GetLastInputInfo(ref lastInputInfo))
            {
                return false;
            }
            uint idleMilliseconds = unchecked((uint)Environment.TickCount - lastInputInfo.Time);
            return idleMilliseconds >= (long)idleSeconds * 1000;
        }

        /// <summary>
        /// Reads the tick count of the last input event.
        /// </summary>
        /// <param name="lastInputInfo">Receives the tick count.</param>
        /// <returns>Whether the call succeeded.</returns>
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LastInputInfo lastInputInfo);

        /// <summary>
        /// LASTINPUTINFO structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LastInputInfo
        {
            /// <summary>
            /// Size of the structure.
            /// </summary>
            public uint Size;

            /// <summary>
            /// Tick count of the last input event.
            /// </summary>
            public uint Time;
        }
    }
}
