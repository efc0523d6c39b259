/// <summary>
/// A vehicle banner that uses its parent's star shading and adds nothing.
/// </summary>
public class ActiveStairsVehicleBanner : ActiveVehicleParentBanner
{
}
