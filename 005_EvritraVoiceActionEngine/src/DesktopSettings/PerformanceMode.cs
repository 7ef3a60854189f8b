namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    /// <summary>
    /// The power modes a user can ask for, from most saving to fastest; setting profiles store
    /// them as numbers.
    /// </summary>
    public enum PerformanceMode
    {
        BatterySaver,
        BetterBattery,
        BetterPerformance,
        BestPerformance,
    }
}
