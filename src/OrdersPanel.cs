/*
 * Empty component for the orders panel; it has no behaviour.
 */
using UnityEngine;

public class OrdersPanel : MonoBehaviour {
}
