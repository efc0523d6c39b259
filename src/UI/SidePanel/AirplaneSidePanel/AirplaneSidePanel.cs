/*
 * Drives the airplane side panel from the active airplane on every GUI event. RefreshPanel writes
 * identity fields only when the active airplane changes, then each time sets the main button's
 * label, color and interactivity from the controller's confirm point, and updates timer fill,
 * cargo counts, background and the camera-target icon. MainButtonClick acts on the same confirm
 * point: it toggles the action strip during handling, starts stand selection while waiting for a
 * gate, or confirms the current step. On levels 4, 6 and 9 a scripting flag can block every
 * airplane except one model; the button then reads denied, is disabled and clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {

    public class AirplaneSidePanel : SidePanel {
        [SerializeField]
        private Text _peopleText;
        [SerializeField]
        private Text _baggageText;
        [SerializeField]
        private Text _fuelText;
        [SerializeField]
        private Image _timer;

        [SerializeField]
        private Text _callSign;
        [SerializeField]
        private Image _render;
        [SerializeField]
        private Text _model;
        [SerializeField]
        private Text _aeroline;
        [SerializeField]
        private Text _destination;
        [SerializeField]
        private Image _flag;

        /// <summary>
        /// Background sprites, swapped according to the airplane's isTimeCritical flag.
        /// </summary>
        [SerializeField]
        private Sprite _normalBG;
        [SerializeField]
        private Sprite _warningBG;

        [SerializeField]
        private Button _targetCameraBtn;
        [SerializeField]
        private Image _targetCameraImage;
        /// <summary>
        /// Camera-target icons: orange while the camera follows this airplane, grey while it is in
        /// a hangar, blue otherwise.
        /// </summary>
        [SerializeField]
        private Sprite _orangeTarget;
        [SerializeField]
        private Sprite _greyTarget;
        [SerializeField]
        private Sprite _blueTarget;

        /// <summary>
        /// Airplane whose identity fields were last written; it starts null, so the first refresh
        /// with an active airplane fills them.
        /// </summary>
        private Airplane _lastAirplane;

        /// <summary>
        /// Unity may call OnGUI several times per frame, so the panel is recomputed on each GUI
        /// event.
        /// </summary>
        private void OnGUI() {
            RefreshPanel();
        }

        public void RefreshPanel () {
            // With no active airplane the panel keeps showing whatever it last showed.
            if (Airplane.ActiveAirplane) {
                /*------------------------------------------(if new airplane is Active)------------------------------------------*/
                Airplane targetAirplane = Airplane.ActiveAirplane;
                // Identity fields stay untouched while the same airplane stays active; only a
                // change of active airplane rewrites them.
                if(_lastAirplane != Airplane.ActiveAirplane) {
                    _callSign.text = targetAirplane.callSign;
                    _render.sprite = targetAirplane.render;
                    _model.text = targetAirplane.AirplaneName;
                    _aeroline.text = targetAirplane.Airlines;
                    _destination.text = targetAirplane.Airport;
                    _flag.sprite = targetAirplane.flag;

                    _lastAirplane = targetAirplane;
                }

                /*------------------------------------------(this part of refresh will be called all the time)------------------------------------------*/
                /*Checking action buttons and main button state*/

                // if any action needs to be stopped
                if (GameManager.instance.IsLevel(4) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && targetAirplane.airplaneModel != AirplanesManager.AirplaneModel.Ju52German
                    || GameManager.instance.IsLevel(6) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && targetAirplane.airplaneModel != AirplanesManager.AirplaneModel.B24 
                    || GameManager.instance.IsLevel(9) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && targetAirplane.airplaneModel != AirplanesManager.AirplaneModel.Christmas) {
                    // Reached when the level is 4, 6 or 9, the stopAllAirplaneActions flag read
                    // from ScriptingLevel04 is set, and the airplane is not that level's model.
                    // The early return also skips the timer, counts, background and camera-target
                    // updates, so they stay frozen while the block lasts.
                    _mainButtonText.text = Translator.Instance.GetPhrase("denied");
                    _mainButton.interactable = false;
                    return;

                } else {

                    // Each confirm point gets its own label; steps waiting for the player use an
                    // opaque color, and steps already running use black at alpha 40 of 255.
                    AirplanesManager.AirplaneConfirmPoints acp = Airplane.ActiveAirplane.airplaneController.acp;
                    if (acp == AirplanesManager.AirplaneConfirmPoints.Land) {
                        if (!targetAirplane.airplaneController.confirmPointConfirmed) {
                            _MainButtonChange(Translator.Instance.GetPhrase("land"), new Color32(178, 237, 71, 255));
                            // Landing can be requested only while the runway is free; otherwise
                            // the button stays disabled.
                            if (!AirportManager.instance.isRunwayFree()) {
                                _mainButton.interactable = false;
                            } else {
                                _mainButton.interactable = true;
                            }
                        } else {
                            _MainButtonChange(Translator.Instance.GetPhrase("landing"), new Color32(0, 0, 0, 40));
                            _mainButton.interactable = true;
                        }
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.MoveToHolding) {
                        _MainButtonChange(Translator.Instance.GetPhrase("taxiToApron"), new Color32(0, 0, 0, 40));
                        _mainButton.interactable = true;
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.WaitingForGate) {
                        // Until a stand is chosen the button offers stand choice; after that it
                        // only reports taxiing.
                        if(targetAirplane.IsWaitingForGate()) {
                            _MainButtonChange(Translator.Instance.GetPhrase("chooseStand"), new Color32(178, 237, 71, 255));
                            _mainButton.interactable = true;
                        } else {
                            _MainButtonChange(Translator.Instance.GetPhrase("taxiToStand"), new Color32(0, 0, 0, 40));
                            _mainButton.interactable = true;
                        }
                        
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.Handle) {
                        if (!targetAirplane.airplaneController.isHandlingDone) {
                            // Hangar trip running and not finished: the label follows the phase,
                            // to, in or from the hangar. If none of those three flags is set, no
                            // branch matches and the button keeps its previous label and color.
                            if (targetAirplane.airplaneController.isHangarInProgress 
                                && !Airplane.ActiveAirplane.airplaneController.isHangarDone) {

                                if (targetAirplane.airplaneController.isMovingToHangar) {
                                    _MainButtonChange(Translator.Instance.GetPhrase("taxiToHangar"), new Color32(0, 0, 0, 40));
                                    _mainButton.interactable = true;
                                } else if (targetAirplane.airplaneController.isInHangar) {
                                    _MainButtonChange(Translator.Instance.GetPhrase("inHangar"), new Color32(0, 0, 0, 40));
                                    _mainButton.interactable = true;
                                } else if (targetAirplane.airplaneController.isMovingFromHangar) {
                                    _MainButtonChange(Translator.Instance.GetPhrase("taxiFromHangar"), new Color32(0, 0, 0, 40));
                                    _mainButton.interactable = true;
                                }

                            } else if (!targetAirplane.airplaneController.isHandling) {
                                // Handling not started and handling running share one label and
                                // differ only in color.
                                _MainButtonChange(Translator.Instance.GetPhrase("handling"), new Color32(47, 192, 238, 255));
                                _mainButton.interactable = true;
                            } else {
                                _MainButtonChange(Translator.Instance.GetPhrase("handling"), new Color32(255, 211, 0, 255));
                                _mainButton.interactable = true;
                            }
                        } else {
                            // Handling finished: offers taxi to runway until that step is
                            // confirmed.
                            if (!targetAirplane.airplaneController.confirmPointConfirmed) {
                                _MainButtonChange(Translator.Instance.GetPhrase("taxiToRunway"), new Color32(178, 237, 71, 255));
                                _mainButton.interactable = true;
                            } else {
                                _MainButtonChange(Translator.Instance.GetPhrase("taxiToRunway"), new Color32(0, 0, 0, 40));
                                _mainButton.interactable = true;
                            }
                        }
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.WaitingForTakeOff) {
                        if (!targetAirplane.airplaneController.confirmPointConfirmed) {
                            _MainButtonChange(Translator.Instance.GetPhrase("takeOff"), new Color32(178, 237, 71, 255));
                            // Take-off, like landing, needs a free runway to be enabled.
                            if (!AirportManager.instance.isRunwayFree()) {
                                _mainButton.interactable = false;
                            } else {
                                _mainButton.interactable = true;
                            }
                        } else {
                            _MainButtonChange(Translator.Instance.GetPhrase("takingOff"), new Color32(0, 0, 0, 40));
                            _mainButton.interactable = true;
                        }
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.Occupation) {
                        // Label chosen by level; on any other level the phrase stays empty.
                        // Interactivity is not set here, so it keeps the value from an earlier
                        // refresh.
                        string phrase = string.Empty;
                        if (GameManager.instance.IsLevel(4)) {
                            phrase = Translator.Instance.GetPhrase("occupation");
                        } else if (GameManager.instance.IsLevel(6)) {
                            phrase = Translator.Instance.GetPhrase("liberation");
                        } else if (GameManager.instance.IsLevel(9)) {
                            phrase = Translator.Instance.GetPhrase("christmas");
                        }
                        _MainButtonChange(phrase, new Color32(0, 0, 0, 40));
                    }
                }


                // Check Timer State
                _timer.fillAmount = targetAirplane.CurrentTime / targetAirplane.MaxTimer;


                //Updating Info block (people, baggage, fuel)
                _peopleText.text = targetAirplane.currentPassengers.ToString() + "/" + targetAirplane.CurrentMaxPassengersCount.ToString();
                // Each count is shown as current/maximum; for example 12 of 40 reads "12/40".
                _baggageText.text = targetAirplane.currentBaggage.ToString() + "/" + targetAirplane.CurrentMaxBaggageCount.ToString();
                _fuelText.text = targetAirplane.currentFuel.ToString() + "/" + targetAirplane.fuelTank.ToString();


                //Updating Background
                if (targetAirplane.isTimeCritical && _background.sprite != _warningBG) {
                    _background.sprite = _warningBG;
                } else if (!targetAirplane.isTimeCritical && _background.sprite == _warningBG) {
                    _background.sprite = _normalBG;
                }

                // Updating Camera Target Button
                RefreshTarget();
            }
        }

        /// <summary>
        /// Repeats RefreshPanel's block test, so a click on a blocked airplane does nothing even if
        /// the button was still enabled; otherwise it acts only while the current confirm point is
        /// unconfirmed.
        /// </summary>
        public override void MainButtonClick() {
            // if any action needs to be stopped
            if (GameManager.instance.IsLevel(4) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && Airplane.ActiveAirplane.airplaneModel != AirplanesManager.AirplaneModel.Ju52German
                || GameManager.instance.IsLevel(6) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && Airplane.ActiveAirplane.airplaneModel != AirplanesManager.AirplaneModel.B24
                || GameManager.instance.IsLevel(9) && ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions && Airplane.ActiveAirplane.airplaneModel != AirplanesManager.AirplaneModel.Christmas) {
                // Blocked airplane: disables the button and returns without acting.
                _mainButton.interactable = false;
                return;
            } else {
                AirplanesManager.AirplaneConfirmPoints acp = Airplane.ActiveAirplane.airplaneController.acp;
                // Clicks on a step that is already confirmed do nothing.
                if (!Airplane.ActiveAirplane.airplaneController.confirmPointConfirmed) {
                    if (acp == AirplanesManager.AirplaneConfirmPoints.Handle && !Airplane.ActiveAirplane.airplaneController.isHandlingDone) {
                        // During unfinished handling the main button toggles the action strip
                        // instead of confirming anything.
                        if (_actionStrip.state == sp_actionStrip.toggleState.show) {
                            _actionStrip.Close();
                        } else if(_actionStrip.state == sp_actionStrip.toggleState.hide) {
                            _actionStrip.Open();
                        }

                        // Waiting for Gate
                    } else if (acp == AirplanesManager.AirplaneConfirmPoints.WaitingForGate) {
                        // Highlights free gates and moves the camera for stand choice; once a
                        // stand is chosen, clicks here do nothing.
                        if (Airplane.ActiveAirplane.IsWaitingForGate()) {
                            AirportManager.instance.HighlightFreeGates(true);
                            CameraTargetFollower.instance.FocusOnGateForTaxi();
                        }
                    } else {
                        // Every other confirm point, including Handle after handling is done, is
                        // confirmed on the controller.
                        if (!Airplane.ActiveAirplane.airplaneController.confirmPointConfirmed) {
                            Airplane.ActiveAirplane.airplaneController.ConfirmState();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs an active airplane; the icon is updated right away instead of on the next GUI
        /// event.
        /// </summary>
        public void CameraTarget () {
            CameraTargetFollower.instance.FollowingObject = Airplane.ActiveAirplane.gameObject;
            RefreshTarget();
        }

        /// <summary>
        /// Refreshes just after the show animation starts, so current data is in place while the
        /// panel scales up.
        /// </summary>
        public override void Open() {
            base.Open();
            RefreshPanel();
        }

        /// <summary>
        /// Following beats the hangar state: an airplane followed while in a hangar shows orange
        /// and stays clickable.
        /// </summary>
        void RefreshTarget () {
            if (Airplane.ActiveAirplane) {
                if (CameraTargetFollower.instance.FollowingObject == Airplane.ActiveAirplane.gameObject) {
                    _targetCameraImage.sprite = _orangeTarget;
                    _targetCameraBtn.interactable = true;
                } else if (Airplane.ActiveAirplane.airplaneController.isInHangar) {
                    _targetCameraImage.sprite = _greyTarget;
                    _targetCameraBtn.interactable = false;
                } else {
                    _targetCameraImage.sprite = _blueTarget;
                    _targetCameraBtn.interactable = true;
                }

            }
        }
    }
}
