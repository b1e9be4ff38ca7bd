using UnityEngine;

//Class that manage the vehicle's sounds
[System.Serializable]
public class VehicleSoundsClassFree
{
    //In this variable you can define the vehicle's engine sound
    [Tooltip("The audio referring to the sound of the engine must be associated here.")]
    public AudioClip engineSound;
    //In this variable you must define the skidding sound
    [Space(10), Tooltip("The sliding sounds of the vehicle must be set here.")]
    public StandardSkiddingSoundsClassFree skiddingSound;
    //This list of `AudioClip` is related at the vehicle's collision sound
    [Space(10), Tooltip("Collision sounds should be associated with this list.")]
    public AudioClip[] collisionSounds;
    //In this variable you can define the sound of the wheel collider when collided with some surface
    [Space(10), Tooltip("The sound related to a collision in the wheel must be associated with this variable.")]
    public AudioClip wheelImpactSound;
    //This variable defines the speed of the engine sound
    [Range(1.5f, 6f), Tooltip("This variable defines the speed of the engine sound.")]
    public float speedOfEngineSound = 3.5f;
    //This variable defines the vehicle's colision volume of sound
    [Range(0.1f, 1f), Tooltip("In this variable it is possible to set the volume of collision sounds of the vehicle.")]
    public float volumeCollisionSounds = 0.5f;
}
