/// <summary>
/// Shades the banner's stars to the active building's level on each GUI event, and leaves them as
/// they are when no building is active.
/// </summary>
public class ActiveBuildingParentBanner : ActivableBanner
{
    protected override void OnGUI()
    {
        if (Building.activeBuilding)
        {
            Building b = Building.activeBuilding;
            for (int i = 0; i < stars.Count; i++)
            {
                ChangeStarOpacity(stars[i], i, b.level);
            }
        }
    }
}
