/// <summary>
/// Shades the stars to the active vehicle's level. A vehicle that has not spawned counts as level
/// 0, so every star is half transparent. Nothing changes when no vehicle is active.
/// </summary>
public class ActiveVehicleParentBanner : ActivableBanner
{
    protected override void OnGUI()
    {
        if (VehicleController.ActiveVehicle)
        {
            VehicleController vc = VehicleController.ActiveVehicle;
            for (int i = 0; i < stars.Count; i++)
            {
                if(vc.spawned == true)
                {
                    ChangeStarOpacity(stars[i], i, vc.level);
                }
                else
                {
                    ChangeStarOpacity(stars[i], i, 0);
                }
            }
        }
    }
}
