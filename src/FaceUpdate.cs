/*
 * Draws one GUI button per clip that cross-fades the Animator to that state at once, and drives
 * layer 1's weight: 1 while the left button is held, then easing toward 0.
 */
using UnityEngine;

public class FaceUpdate : MonoBehaviour
{
    public AnimationClip[] animations;
    Animator anim;
    public float delayWeight;
    float current;
   
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void OnGUI()
    {
        foreach(AnimationClip ac in animations)
        {
            if(GUILayout.Button(ac.name))
            {
                anim.CrossFade(ac.name, 0.0f);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            current = 1;
        }
        else
        {
            // Keeps a fixed share each frame; with delayWeight 0.1 the weight goes 1, 0.9, 0.81,
            // and so on.
            current = Mathf.Lerp(current, 0, delayWeight);
        }
        anim.SetLayerWeight(1, current);
    }
}
