/*
 * An empty MonoBehaviour that adds no behaviour of its own.
 */
using UI.Modals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PlaneCardContainer : MonoBehaviour
{
}
