/*
 * Holds one airplane's model, wave indices, plane index and a numeric state. The state setter
 * accepts only values from 0 to 7, and isInGame reports whether the state lies strictly between
 * those ends.
 */
using UnityEngine;

[System.Serializable]
public class AirplaneContainer
{
    public AirplanesManager.AirplaneModel Model;
    AirplanesManager.AirplaneModel model;

    int waveIndex;
    public int WaveIndex
    {
        get { return waveIndex; }
    }

    int airplaneWaveIndex;
    public int AirplaneWaveIndex
    {
        get { return airplaneWaveIndex; }
    }

    int state;
    public int State
    {
        set
        {
            // Out-of-range values only log a warning and keep the previous state. For a new
            // container that previous state is the default 0.
            if (value >= 0 && value <= 7)
            {
                state = value;
            }
            else
            {
                Debug.LogWarning(Model.ToString() + " with plane index: " + PlaneIndex + ". State out of Interval of <0;7>");
            }
        }
        get 
        {
            return state;
        }
    }

    int planeIndex;
    public int PlaneIndex
    {
        get { return planeIndex; }
    }

    /// <summary>
    /// Example: state 0 or 7 gives false, and states 1 to 6 give true.
    /// </summary>
    public bool isInGame => (State == 0 || State == 7) ? false : true;

    public AirplaneContainer(AirplanesManager.AirplaneModel _model, int _waveIndex, int _airplaneWaveIndex, int _planeIndex, int _state)
    {
        this.Model = this.model = _model;
        this.waveIndex = _waveIndex;
        this.airplaneWaveIndex = _airplaneWaveIndex;
        this.State = _state;
        this.planeIndex = _planeIndex;
    }
}
