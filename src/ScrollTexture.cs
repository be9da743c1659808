/*
 * Shifts this object's material main texture sideways, with the offset growing by elapsed time
 * times scrollSpeed.
 */
using UnityEngine;

[System.Serializable]
public partial class ScrollTexture : MonoBehaviour
{
    public float scrollSpeed;

    public ScrollTexture() => scrollSpeed = 0.5f;

    public virtual void Update()
    {
        // At the default speed 0.5, four seconds in gives an offset of 2.
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 1f));
    }
}
