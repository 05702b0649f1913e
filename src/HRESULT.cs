namespace PrinterExtension
{
    /// <summary>
    /// HRESULT defines HRESULT values used in the application.
    /// </summary>
    internal enum HRESULT : int
    {
        /// <summary> Success code </summary>
        S_OK = 0,

        /// <summary> Success code </summary>
        S_FALSE = 1,

        /// <summary> Success code </summary>
        S_PT_NO_CONFLICT = 262145,

        /// <summary> E_INVALIDARG </summary>
        E_INVALIDARG = -2147024809,

        /// <summary> Not enough storage is available to process this command. </summary>
        E_OUTOFMEMORY = -2147024882,

        /// <summary> ERROR_NOT_FOUND </summary>
        ERROR_NOT_FOUND = -2147023728,
    }
}
