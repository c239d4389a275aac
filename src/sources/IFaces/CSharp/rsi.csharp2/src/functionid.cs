namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Id that defines function on interface
    /// </summary>
    public enum FunctionID
    {
        /// <summary>
        /// Later members number up from 0 implicitly; inserting or reordering shifts every
        /// following ID.
        /// </summary>
        RSISERVER__CONNECT = 0,
        RSISERVER__REMOVE_REF,
        RSISERVER_REGISTERCLIENT,
        SESSION__REMOVE_REF,
        SESSION_UNREGISTERCLIENT,
        RSICLIENT__REMOVE_REF,
        RSICLIENT_SETESHREDCONFIGURATION,
    }
}
