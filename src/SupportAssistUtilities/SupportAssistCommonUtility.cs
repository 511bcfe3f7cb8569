namespace Torritix.Services.SupportAssist.SupportAssistUtilities.Utilities
{
    using System;

    /// <summary>
    /// Helpers about the current user.
    /// </summary>
    public static class SupportAssistCommonUtility
    {
        /// <summary>
        /// Checks whether the current process runs with administrator rights (root off Windows).
        /// </summary>
        /// <returns>True for an administrator.</returns>
        public static bool CheckAdminPrivilegesForCurrentUser()
        {
            return Environment.IsPrivilegedProcess;
        }
    }
}
