/// <summary>
/// A building banner that uses its parent's star shading and adds nothing.
/// </summary>
public class ActiveHangarBuildingBanner : ActiveBuildingParentBanner
{

}
