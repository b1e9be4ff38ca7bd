using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rocket ride's score: each box the player flies through adds one.
/// </summary>
public class RocketRideScript : MonoBehaviour
{
    static RocketRideScript instance;
    [SerializeField] private Text ScoreText;
    private int score;

    void Awake()
    {
        instance = this;
    }

    public static void AddScore()
    {
        instance.score++;
        instance.ScoreText.text = instance.score.ToString();
    }
}
