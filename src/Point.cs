/*
 * A spot with the midpoint that paths pass on the way to or from it: an airplane's door, the
 * terminal's arrival, departure and baggage points, vehicle start locations.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
    public Transform midPoint;
}
