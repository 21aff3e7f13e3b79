/*
 * Sets the shared material texture to point filtering, affecting every renderer using it.
 */
using UnityEngine;

public class PixelateFont : MonoBehaviour
{
    private void Awake()
    {

        Pixelate();
    }

    public void Pixelate()
    {
        GetComponent<MeshRenderer>().sharedMaterial.mainTexture.filterMode = FilterMode.Point;
    }
}
