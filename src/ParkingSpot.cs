using UnityEngine;

/// <summary>
/// The driven vehicle's parking component. The level runner only switches it on and off.
/// </summary>
public class ParkingSpot : MonoBehaviour {
}
