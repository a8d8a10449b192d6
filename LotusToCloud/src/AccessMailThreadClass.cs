namespace LotusToCloud
{
    /// <summary>
    /// One mail document of a folder for NSFReader.accessMailDocument, with the paths it is exported to.
    /// </summary>
    class AccessMailThreadClass
    {
        internal string m_AttachmentPath;
        internal string m_UnmigratedDestPath;
        internal string m_CurrentFoldName;
        internal string m_DestFolderPath;
        internal int m_iIndex;
        internal string m_MailDoc;

        /// <summary>
        /// Copies each argument into the field of the same name. Nothing is checked, so null paths
        /// and any index value are stored as given.
        /// </summary>
        internal AccessMailThreadClass(string p_AttachmentPath, string p_UnmigratedDestPath, string p_CurrentFoldName,
            string p_DestFolderPath, int p_iIndex, string p_MailDoc)
        {
            m_AttachmentPath = p_AttachmentPath;
            m_UnmigratedDestPath = p_UnmigratedDestPath;
            m_CurrentFoldName = p_CurrentFoldName;
            m_DestFolderPath = p_DestFolderPath;
            m_iIndex = p_iIndex;
            m_MailDoc = p_MailDoc;
        }
    }
}
