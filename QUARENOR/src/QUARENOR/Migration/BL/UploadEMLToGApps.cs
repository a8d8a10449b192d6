namespace QUARENOR.Migration.BL
{
    /// <summary>
    /// Uploads the EML files of a user and source to Google Apps; the caller of AppsStorageEngine.UploadEML hands it in.
    /// </summary>
    public interface UploadEMLToGApps
    {
        /// <summary>
        /// Returns the number of mails uploaded; UploadEML passes it back unchanged.
        /// </summary>
        int Upload(string p_domain, string p_UserName, string p_Password, string SourceType, string p_userLogID);
    }
}
