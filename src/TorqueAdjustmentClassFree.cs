/*
 * Holds serializable engine and gearbox settings: inspector values for top speed, torque, gear
 * count and gear spacing, plus hidden per-gear tables. Every per-gear array has 12 entries, the
 * top of the numberOfGears range, so each index stands for one gear.
 */
using System;
using UnityEngine;

[Serializable]
public class TorqueAdjustmentClassFree
{
	[Range(20f, 420f)]
	[Tooltip("This variable sets the maximum speed that the vehicle can achieve. It must be configured on the KMh unit")]
	public int maxVelocityKMh = 250;
	[Range(0.5f, 2000f)]
	[Tooltip("This variable defines the torque that the motor of the vehicle will have.")]
	public float engineTorque = 3f;
	[Range(2f, 12f)]
	[Tooltip("This variable defines the number of gears that the vehicle will have.")]
	public int numberOfGears = 6;
	[Range(0.5f, 2f)]
	[Tooltip("This variable defines the speed range of each gear. The higher the range, the faster the vehicle goes, however, the torque is relatively lower.")]
	public float speedOfGear = 1.5f;
	/// <summary>
	/// The first gear defaults to 1.1 and every other gear to 1.
	/// </summary>
	[Range(0.5f, 2f)]
	[Tooltip("In this variable, you can manually adjust the torque that each gear has. But it is not advisable to change these values.")]
	public float[] manualAdjustmentOfTorques = new float[]
	{
		1.1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1f
	};
	/// <summary>
	/// Each gear curve rises to 1 at that gear's ideal velocity and falls to 0 at its maximum. For
	/// example, the fourth curve goes 0 at 15, 1 at 60 and 0 at 75, matching idealVelocityGears[3]
	/// and maxVelocityGears[3]. The first curve instead starts at 1.5, peaks at 2 at 10 and reaches
	/// 0 at 30.
	/// </summary>
	[HideInInspector]
	public AnimationCurve[] gears = new AnimationCurve[]
	{
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0f, 1.5f),
			new Keyframe(10f, 2f),
			new Keyframe(30f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0f, 0.2f),
			new Keyframe(30f, 1f),
			new Keyframe(45f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0f, 0.2f),
			new Keyframe(45f, 1f),
			new Keyframe(60f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(15f, 0f),
			new Keyframe(60f, 1f),
			new Keyframe(75f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(30f, 0f),
			new Keyframe(75f, 1f),
			new Keyframe(90f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(45f, 0f),
			new Keyframe(90f, 1f),
			new Keyframe(105f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(60f, 0f),
			new Keyframe(105f, 1f),
			new Keyframe(120f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(75f, 0f),
			new Keyframe(120f, 1f),
			new Keyframe(135f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(90f, 0f),
			new Keyframe(135f, 1f),
			new Keyframe(150f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(105f, 0f),
			new Keyframe(150f, 1f),
			new Keyframe(165f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(120f, 0f),
			new Keyframe(165f, 1f),
			new Keyframe(180f, 0f)
		}),
		new AnimationCurve(new Keyframe[]
		{
			new Keyframe(135f, 0f),
			new Keyframe(180f, 1f),
			new Keyframe(195f, 0f)
		})
	};
	/// <summary>
	/// Lower bounds step by 15 from 0, sitting 15 below each ideal value from the second gear on.
	/// From the fourth gear on, the curves begin 45 below.
	/// </summary>
	[HideInInspector]
	public int[] minVelocityGears = new int[]
	{
		0,
		15,
		30,
		45,
		60,
		75,
		90,
		105,
		120,
		135,
		150,
		165
	};
	/// <summary>
	/// Ideal values are 10 for the first gear, then step by 15 from 30. Each maximum is 15 above
	/// its ideal, except the first, which is 30.
	/// </summary>
	[HideInInspector]
	public int[] idealVelocityGears = new int[]
	{
		10,
		30,
		45,
		60,
		75,
		90,
		105,
		120,
		135,
		150,
		165,
		180
	};
	[HideInInspector]
	public int[] maxVelocityGears = new int[]
	{
		30,
		45,
		60,
		75,
		90,
		105,
		120,
		135,
		150,
		165,
		180,
		195
	};
}
