// define interface name
struct Defines
{
    /// <summary>
    /// Being const, this value is compiled into callers; rebuild them after changing it.
    /// </summary>
    public const string ModuleName = "RSI";
}
