using UnityEngine;

/// <summary>
/// One of the six flags of a parking bay; the bay's service counts the flags the car touches.
/// Set the one service that owns the flag.
/// </summary>
public class ParkingCheck : MonoBehaviour
{
    public VehicleFuelFilling FuelFilling;
    public VehicleMaintenance Maintenance;
    public VehicleWashService WashService;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            AddToCount(1);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            AddToCount(-1);
        }
    }

    void AddToCount(int value)
    {
        if (FuelFilling) FuelFilling.count += value;
        if (Maintenance) Maintenance.count += value;
        if (WashService) WashService.count += value;
    }
}
