/*
 * A UI card for one Airplane. It shows the call sign, the reward, a timer fill and an icon for the
 * airplane's current step, and it switches between grey, blue and red backgrounds. RefreshCard
 * runs in Start and on every OnGUI call. It reads the airplane's controller flags to choose the
 * sprite, the icon color and whether the overlay shows, then moves the card into or out of the
 * warning state by time criticality. ActivateCard toggles Airplane.ActiveAirplane, gated by two
 * static flags that all cards share. The airplane field must be assigned in code before Start
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using System;

namespace UI.Cards
{
    public class AirplaneCard : Card
    {
        [NonSerialized]
        public Airplane airplane;
        AirplanesManager.AirplaneState airplaneState;

        [SerializeField]
        Text _callSign;
        [SerializeField]
        Text _state;
        [SerializeField]
        Image _icon;
        [SerializeField]
        Image _iconProgress;
        [SerializeField]
        Image _timer;
        [SerializeField]
        Image _overlay;

        /// <summary>
        /// One sprite per step the icon can show; the _h_ sprites mark the handling sub-steps at
        /// the gate.
        /// </summary>
        [SerializeField]
        Sprite _landing;
        [SerializeField]
        Sprite _taxi;
        [SerializeField]
        Sprite _takeoff;
        [SerializeField]
        Sprite _hangar;
        [SerializeField]
        Sprite _gate;
        [SerializeField]
        Sprite _h_baggage_in;
        [SerializeField]
        Sprite _h_baggage_out;
        [SerializeField]
        Sprite _h_persons_out;
        [SerializeField]
        Sprite _h_Persons_in;
        [SerializeField]
        Sprite _h_fuel;

        /// <summary>
        /// Only one of these three backgrounds is meant to be visible; switch them through
        /// activeBackground.
        /// </summary>
        [SerializeField]
        Image _blueBackground;
        [SerializeField]
        Image _redBackground;
        [SerializeField]
        Image _greyBackground;

        Image _activeBackground;
        Image activeBackground
        {
            get { return _activeBackground; }
            // Hides the previous background's GameObject and shows the new one; a null on either
            // side is skipped.
            set
            {
                if (_activeBackground)
                    _activeBackground.gameObject.SetActive(false);

                _activeBackground = value;
                if (_activeBackground)
                    _activeBackground.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Static, so they apply to every card at once: the first gates making an airplane active,
        /// the second gates clearing it.
        /// </summary>
        [NonSerialized]
        public static bool canActivateCards = true;
        [NonSerialized]
        public static bool canDeactivateCard = true;
        public enum state { normal, active, warning }

        /// <summary>
        /// Cards begin grey, the normal look.
        /// </summary>
        protected void Awake()
        {
            activeBackground = _greyBackground;
        }

        void Start()
        {
            // The call sign is written once; later refreshes only touch the reward, icon, overlay
            // and background.
            _callSign.text = airplane.callSign;
            RefreshCard();
        }

        /// <summary>
        /// OnGUI can run more than once per frame while the component is enabled, so the card
        /// follows the airplane without an Update method.
        /// </summary>
        void OnGUI()
        {
            RefreshCard();
        }

        /// <summary>
        /// On an active airplane's card, ActiveAirplane is cleared only if deactivatble and
        /// canDeactivateCard are both true. On an inactive one, ActiveAirplane is set only if
        /// canActivateCards is true. Otherwise nothing changes.
        /// </summary>
        public void ActivateCard(bool deactivatble = true)
        {
            if (airplane.isActive)
            {
                if (deactivatble && canDeactivateCard)
                    Airplane.ActiveAirplane = null;
            }
            else
            {
                if (canActivateCards)
                {
                    Airplane.ActiveAirplane = airplane;
                }
            }
        }

        public void ChangeCardStateTo(state newState)
        {
            // normal sets sizeDelta.y to 60 with the grey background, active sets it to 65 with
            // blue, and warning sets it to 60 with red. A normal request for a time-critical
            // airplane is redirected to warning, so a red card is never greyed while its timer is
            // critical.
            switch (newState)
            {
                case state.normal:
                    if (airplane.isTimeCritical)
                    {
                        ChangeCardStateTo(state.warning);
                        return;
                    }
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, 60);
                    activeBackground = _greyBackground;
                    break;
                case state.active:
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, 65);
                    activeBackground = _blueBackground;
                    break;
                case state.warning:
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, 60);
                    activeBackground = _redBackground;
                    break;
            }
            row.hlg.transform.GetChild(row.hlg.transform.childCount - 1).SetAsLastSibling();
        }

        public void UpdateTimer()
        {
            // The fill is CurrentTime divided by MaxTimer; Image clamps fillAmount to the range 0
            // to 1.
            _timer.fillAmount = airplane.CurrentTime / airplane.MaxTimer;
        }

        /// <summary>
        /// Reward text first, then an icon chosen by the controller's confirm point, then the
        /// background state. Branches that match no case leave the icon as it was.
        /// </summary>
        public void RefreshCard()
        {
            // Reward is shown as a dollar amount, for example 150 becomes "$150".
            _state.text = "$" + airplane.Reward.ToString();

            AirplanesManager.AirplaneConfirmPoints acp = airplane.airplaneController.acp;
            if (acp == AirplanesManager.AirplaneConfirmPoints.Land)
            {
                // At Land the sprite is fixed. Until confirmPointConfirmed is set, the overlay
                // shows and the icon is black; after that there is no overlay and the icon is
                // white. WaitingForTakeOff below follows the same rule.
                if (!airplane.airplaneController.confirmPointConfirmed)
                {
                    _overlay.gameObject.SetActive(true);
                    _icon.sprite = _landing;
                    _icon.color = Color.black;
                }
                else
                {
                    _overlay.gameObject.SetActive(false);
                    _icon.sprite = _landing;
                    _icon.color = Color.white;
                }
            }
            else if (acp == AirplanesManager.AirplaneConfirmPoints.MoveToHolding)
            {
                _overlay.gameObject.SetActive(false);
                _icon.sprite = _taxi;
                _icon.color = Color.white;
            }
            else if (acp == AirplanesManager.AirplaneConfirmPoints.WaitingForGate)
            {
                // The gate sprite with overlay shows while the airplane reports it is waiting for
                // a gate; otherwise it shows taxi.
                if (airplane.IsWaitingForGate())
                {
                    _overlay.gameObject.SetActive(true);
                    _icon.sprite = _gate;
                    _icon.color = Color.black;
                }
                else
                {
                    _overlay.gameObject.SetActive(false);
                    _icon.sprite = _taxi;
                    _icon.color = Color.white;
                }
            }
            else if (acp == AirplanesManager.AirplaneConfirmPoints.Handle)
            {
                // Checks go in priority order: a hangar trip in progress, then the handling
                // sub-steps, then the level 6 Spitfire case, then the gate wait. Once
                // isHandlingDone is set, the taxi sprite is used.
                if (!airplane.airplaneController.isHandlingDone)
                {
                    // During a hangar trip the icon follows the leg: taxi when moving there or
                    // back, hangar while inside. If none of the three flags is set, the icon is
                    // unchanged.
                    if (airplane.airplaneController.isHangarInProgress && !airplane.airplaneController.isHangarDone)
                    {
                        if (airplane.airplaneController.isMovingToHangar)
                        {
                            _icon.sprite = _taxi;
                            _overlay.gameObject.SetActive(false);
                            _icon.color = Color.white;
                        }
                        else if (airplane.airplaneController.isInHangar)
                        {
                            _icon.sprite = _hangar;
                            _overlay.gameObject.SetActive(false);
                            _icon.color = Color.white;
                        }
                        else if (airplane.airplaneController.isMovingFromHangar)
                        {
                            _icon.sprite = _taxi;
                            _overlay.gameObject.SetActive(false);
                            _icon.color = Color.white;
                        }
                    }
                    else if (!airplane.airplaneController.isHangarDone)
                    {
                        if (airplane.airplaneController.isHandling)
                        {
                            // The first sub-step that has started but not finished wins, in this
                            // order: persons in, persons out, baggage in, baggage out, fuel.
                            if (airplane.airplaneController.isPersonsInInProgress && !airplane.airplaneController.isPersonsIn)
                            {
                                _icon.sprite = _h_Persons_in;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                            else if (airplane.airplaneController.isPersonsOutInProgress && !airplane.airplaneController.isPersonsOut)
                            {
                                _icon.sprite = _h_persons_out;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                            else if (airplane.airplaneController.isBaggageInInProgress && !airplane.airplaneController.isBaggageIn)
                            {
                                _icon.sprite = _h_baggage_in;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                            else if (airplane.airplaneController.isBaggageOutInProgress && !airplane.airplaneController.isBaggageOut)
                            {
                                _icon.sprite = _h_baggage_out;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                            else if (airplane.airplaneController.isFueledUpInProgress && !airplane.airplaneController.isFueledUp)
                            {
                                _icon.sprite = _h_fuel;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                        }
                        else if (GameManager.instance.IsLevel(6) && airplane.airplaneModel == AirplanesManager.AirplaneModel.Spitfire)
                        {
                            // On level 6 a Spitfire not yet handling shows persons out with
                            // overlay until isPersonsOut is set, then the gate sprite without
                            // overlay.
                            if (!airplane.airplaneController.isPersonsOut)
                            {
                                _icon.sprite = _h_persons_out;
                                _overlay.gameObject.SetActive(true);
                                _icon.color = Color.black;
                            }
                            else
                            {
                                _icon.sprite = _gate;
                                _overlay.gameObject.SetActive(false);
                                _icon.color = Color.white;
                            }
                        }
                        else
                        {
                            // Any other airplane at Handle that is neither handling nor in a
                            // hangar trip shows the gate sprite, darkened with overlay.
                            _icon.sprite = _gate;
                            _overlay.gameObject.SetActive(true);
                            _icon.color = Color.black;
                        }
                    }
                    else
                    {
                        // Reached when the hangar trip is done but handling is not.
                        _icon.sprite = _taxi;
                        _overlay.gameObject.SetActive(false);
                        _icon.color = Color.white;
                    }
                }
                else
                {
                    _icon.sprite = _taxi;
                    // Handling is done here, so only the airplane's own state matters: overlay and
                    // a black icon while it is still Handle, white without overlay once it has
                    // moved on.
                    if (airplane.airplaneController.isHandlingDone && airplane.AirplaneState == AirplanesManager.AirplaneState.Handle)
                    {
                        _overlay.gameObject.SetActive(true);
                        _icon.color = Color.black;
                    }
                    else
                    {
                        _overlay.gameObject.SetActive(false);
                        _icon.color = Color.white;
                    }
                }
            }
            else if (acp == AirplanesManager.AirplaneConfirmPoints.WaitingForTakeOff)
            {
                if (!airplane.airplaneController.confirmPointConfirmed)
                {
                    _overlay.gameObject.SetActive(true);
                    _icon.sprite = _takeoff;
                    _icon.color = Color.black;
                }
                else
                {
                    _overlay.gameObject.SetActive(false);
                    _icon.sprite = _takeoff;
                    _icon.color = Color.white;
                }
            }

            // A time-critical airplane turns the card red unless the card is already red or blue,
            // so an active blue card stays blue. When the airplane stops being time-critical, a
            // red card goes back to normal.
            if (airplane.isTimeCritical && activeBackground != _redBackground && activeBackground != _blueBackground)
            {
                ChangeCardStateTo(state.warning);
            }
            else if (!airplane.isTimeCritical && activeBackground == _redBackground && activeBackground != _blueBackground)
            {
                ChangeCardStateTo(state.normal);
            }
        }
    }
}
