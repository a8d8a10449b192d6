/*
 * Bundles five values handed to the constructor into internal fields, which any code in the
 * assembly can read and overwrite, since none is read-only.
 */
using Microsoft.Win32;

namespace LotusToCloud
{
    internal class AllDocuments
    {
        internal string strDestFolderPath;

        internal string strAttachmentPath;

        internal string currentFoldName;

        internal bool f_bIsFolderCreated;

        /// <summary>
        /// Typed as object, so it can hold any value, and callers must cast it before use.
        /// </summary>
        internal object obj_view;

        /// <summary>
        /// Stops the JIT from inlining this constructor into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal AllDocuments(
            string p_strDestFolderPath,
            string p_strAttchPath,
            string currentFoldName,
            bool p_bIsFolderCreated,
            object p_view)
        {
            this.strDestFolderPath = p_strDestFolderPath;
            this.strAttachmentPath = p_strAttchPath;
            this.currentFoldName = currentFoldName;
            this.f_bIsFolderCreated = p_bIsFolderCreated;
            this.obj_view = p_view;
        }
    }
}
