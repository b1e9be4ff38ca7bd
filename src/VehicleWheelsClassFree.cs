using UnityEngine;

//Class that works as a packet of the vehicle's wheels
[System.Serializable]
public class VehicleWheelsClassFree
{
    //This variable defines the mass of the vehicle's wheels
    [Range(5f, 15000f), Tooltip("In this variable you can define the mass that the wheels will have. The script will leave all wheels with the same mass.")]
    public int wheelMass = 100;
    //Here you have the right front wheel collider
    [Space(10), Tooltip("The front right wheel collider must be associated with this variable")]
    public WheelClassFree rightFrontWheel;
    //Here you have the left front wheel collider
    [Tooltip("The front left wheel collider must be associated with this variable")]
    public WheelClassFree leftFrontWheel;
    //Here you have the right rear wheel collider
    [Tooltip("The rear right wheel collider should be associated with this variable")]
    public WheelClassFree rightRearWheel;
    //Here you have the left rear wheel collider
    [Tooltip("The rear left wheel collider should be associated with this variable")]
    public WheelClassFree leftRearWheel;
}
