namespace LotusToCloud
{
    /// <summary>
    /// The migration option: this program has one, NSF files to Google Apps.
    /// </summary>
    static class OptionUsrControls
    {
        /// <summary>
        /// GetGoogleContacts checks an option value against this exact, case-sensitive text.
        /// </summary>
        internal static string m_strOptionSelected = "NsfToGoogleApps";
    }
}
