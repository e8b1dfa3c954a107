/*
 * Cycles a renderer's main texture through a list of frames at a fixed-timestep rate, using that
 * renderer's own material instance; the component removes itself when the list is empty.
 */
using UnityEngine;

public class BGWaterAnimator : MonoBehaviour
{
    public Texture[] AnimationTextures;
    public float Speed = 0.6f;

    private float curentIndex = 0;
    private Material material;
    private int textureNameID;

    void Start()
    {
        if (AnimationTextures.Length <= 0)
        {
            Destroy(this);
            return;
        }
        textureNameID = Shader.PropertyToID("_MainTex");
        Renderer rend  = gameObject.GetComponent<Renderer>();
        material = rend.material;
    }
    
    void FixedUpdate()
    {
        // With Speed 0.6 and 3 frames, the index goes 0.6, 1.2, 1.8, 2.4, which truncate to frames
        // 0, 1, 1, 2; the next value, 3.0, wraps to 0.
        curentIndex += Speed;

        if (curentIndex >= AnimationTextures.Length)
        {
            curentIndex = 0;
        }
        material.SetTexture(textureNameID, AnimationTextures[(int)curentIndex]);
    }
}
