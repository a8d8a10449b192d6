namespace LotusToCloud
{
    /// <summary>
    /// Releases the Notes objects the readers are done with. The calls in this namespace come here: only a COM
    /// object is released, as Mono's Marshal.ReleaseComObject throws for any other object (the Notes stand-in's).
    /// </summary>
    static class Marshal
    {
        internal static int ReleaseComObject(object notesObject)
        {
            // A non-COM object returns 0, the same value as a COM object whose last reference was
            // just released, so callers cannot tell the two apart.
            return System.Runtime.InteropServices.Marshal.IsComObject(notesObject) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(notesObject) : 0;
        }
    }
}
