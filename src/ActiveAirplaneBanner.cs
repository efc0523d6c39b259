/*
 * Banner for the selected airplane. On each GUI event it copies the call sign, model, passengers,
 * fuel and baggage into its texts and fills the timer images. When no airplane is selected it
 * turns itself off, which stops further updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveAirplaneBanner : ActivableBanner
{
    public Text AirplaneNameText;
    public Text CurrentPassengersText;
    public Text MaxPassengersText;
    public Text CurrentFuelText;
    public Text MaxFuelText;
    public Text CurrentBaggageText;
    public Text MaxBaggageText;

    public Image GreenTimer;
    public Image WhiteTimer;

    protected override void OnGUI()
    {
        Airplane activeAirplane = Airplane.ActiveAirplane;
        if (activeAirplane)
        {
            AirplaneNameText.text = activeAirplane.callSign + " (" + activeAirplane.airplaneModel.ToString() + ")";
            CurrentPassengersText.text = activeAirplane.currentPassengers.ToString();
            CurrentFuelText.text = activeAirplane.currentFuel.ToString();
            MaxFuelText.text = activeAirplane.fuelTank.ToString();
            CurrentBaggageText.text = activeAirplane.currentBaggage.ToString();
            // The baggage maximum is the landing count until isBaggageOut is set, and the takeoff
            // count after that. The passenger maximum below follows the same rule with
            // isPersonsOut.
            if (!activeAirplane.airplaneController.isBaggageOut)
            {
                MaxBaggageText.text = activeAirplane.LandBaggageCount.ToString();
            }
            else
            {
                MaxBaggageText.text = activeAirplane.TakeoffBaggageCount.ToString();
            }
            if (!activeAirplane.airplaneController.isPersonsOut)
            {
                MaxPassengersText.text = activeAirplane.LandPassengersCount.ToString();
            }
            else
            {
                MaxPassengersText.text = activeAirplane.TakeoffPassengersCount.ToString();
            }
            // The green fill is TimerPerc divided by 100 and the white fill is the rest, so
            // together they always cover the whole bar.
            GreenTimer.fillAmount = activeAirplane.TimerPerc / 100;
            WhiteTimer.fillAmount = 1 - (activeAirplane.TimerPerc / 100);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void TargetCameraToggle()
    {
        // Needs a selected airplane to point the camera at.
        ctf.FollowingObject = Airplane.ActiveAirplane.gameObject;
    }
}
