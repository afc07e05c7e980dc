/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageWelcomeBackInfo
{
}
