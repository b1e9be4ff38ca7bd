// Stand-in for the MS Vehicles Free asset: plain, the types that the game's scripts name (no driving; the game's settings classes hold the wheel and sound classes, whose fields it never reads).
using System;
using UnityEngine;

/// <summary>A vehicle; the game finds it from its enter trigger.</summary>
public class MSVehicleControllerFree : MonoBehaviour
{
}

/// <summary>The vehicle scene controller that the game turns on while the player drives.</summary>
public class MSSceneControllerFree : MonoBehaviour
{
}

[Serializable]
public class WheelClassFree
{
}

[Serializable]
public class StandardSkiddingSoundsClassFree
{
}
