using UnityEngine;

//Class that works as a packet that store the configuration of the skid marks
[System.Serializable]
public class VehicleSkidMarksClassFree
{
    //This variable sets the defines the width of the vehicle's skid trace
    [Range(0.1f, 6f), Tooltip("This variable defines the width of the vehicle's skid trace.")]
    public float standardBrandWidth = 0.3f;
    //This variable sets the sensitivity of the vehicle to start generating traces of skidding. The more sensitive, the easier to generate the traces
    [Range(1f, 10f), Tooltip("This variable sets the sensitivity of the vehicle to start generating traces of skidding. The more sensitive, the easier to generate the traces.")]
    public float sensibility = 2f;
    //That's variable sets the default color of the skid marks
    [Tooltip("This variable sets the default color of the skid marks.")]
    public Color standardColor = new Color(0.15f, 0.15f, 0.15f, 0);
}
