/// <summary>
/// The market the app runs for; its names are stored and parsed back.
/// </summary>
public enum MarketLocation
{
    US,
    INTERNATIONAL,
    CN,
    EU
}
