/*
 * Once StartHeavyConsumption is called, drains fuel by 0.5 each second and mirrors it onto the
 * gameplay fuel slider. When the tank is empty it fails the level. The controller is looked up in
 * Awake, so the drain needs Awake to have run first.
 */
using UnityEngine;

public class FuelConsumption : MonoBehaviour
{
    [HideInInspector]
    public GameplayController gpController;

    public float Fuel;
    [HideInInspector]
    public float maxValue = 100f;

    void Awake()
    {
        gpController = FindObjectOfType<GameplayController>();
    }

    public void StartHeavyConsumption()
    {
        InvokeRepeating("Consuming", 0f, 1f);
    }

    void Consuming()
    {
        if (Fuel > 0)
        {
            // Losing 0.5 per second, a tank of 100 lasts about 200 seconds.
            Fuel -= 0.5f;
        }
        else
        {
            Fuel = 0f;
            gpController.LevelFailed();
        }
        gpController.Fuel.value = Fuel;
    }
}
