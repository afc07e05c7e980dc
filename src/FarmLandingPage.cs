/// <summary>
/// The farm's landing page, put up by LoadFarmUI from the FarmUI bundle: the farm twin of
/// ZooLandingPage, with the base's audio controller and ready reporting.
/// </summary>
public class FarmLandingPage : LandingPageBase
{
}
