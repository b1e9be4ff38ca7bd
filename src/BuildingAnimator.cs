using UnityEngine;

/// <summary>
/// On a built piece: it grows from nothing to its own scale over Duration seconds.
/// </summary>
public class BuildingAnimator : MonoBehaviour
{
    [SerializeField] private float Duration = 0.5f;
    private Vector3 endScale;
    private float time;

    void Start()
    {
        endScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localScale = endScale * Mathf.Clamp01(time / Duration);
        if (time >= Duration)
        {
            enabled = false;
        }
    }
}
