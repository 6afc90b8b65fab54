/*
 * Scrolls the overlay material's texture diagonally, moving x down and y up by Speed per second,
 * starting from StartingOffset each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundOverlayOffset : MonoBehaviour
{
    public Vector2 StartingOffset = Vector2.zero;
    public float Speed;
    public Material OverlayMaterial;

    private void OnEnable()
    {
        OverlayMaterial.mainTextureOffset = StartingOffset;
    }

    void Update()
    {
        OverlayMaterial.mainTextureOffset = new Vector2(OverlayMaterial.mainTextureOffset.x - Time.deltaTime * Speed,
               OverlayMaterial.mainTextureOffset.y + Time.deltaTime * Speed);
    }
}
