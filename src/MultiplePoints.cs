/*
 * A spot with several midpoints in path order, e.g. an airplane's fuel point: the truck comes in
 * past the first and leaves past the second and third.
 */
using UnityEngine;

public class MultiplePoints : MonoBehaviour
{
    public Transform[] midPoints;
}
