/*
 * Component holding the list of state entries that is assigned to an airplane's states.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateList : MonoBehaviour
{
    public List<StatesData.StateWrapper> States;
}
