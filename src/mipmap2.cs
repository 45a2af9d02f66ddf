/*
 * Sets the mip map bias of each shared material's main texture and _BumpMap texture to mipmap,
 * once at Start.
 */
using UnityEngine;

[System.Serializable]
public class mipmap2 : MonoBehaviour
{
    /// <summary>
    /// Negative values favour sharper, higher-resolution mip levels.
    /// </summary>
    public float mipmap = -0.5f;

    public void Start()
    {
        for (int i = 0; i < GetComponent<Renderer>().sharedMaterials.Length; i++)
        {
            if (GetComponent<Renderer>().sharedMaterials[i].mainTexture != null)
                GetComponent<Renderer>().sharedMaterials[i].mainTexture.mipMapBias = mipmap;
            Texture texture = GetComponent<Renderer>().sharedMaterials[i].GetTexture("_BumpMap");
            if (texture != null)
                texture.mipMapBias = mipmap;
            // Writes the texture just read back to the material, including when it is null.
            GetComponent<Renderer>().sharedMaterials[i].SetTexture("_BumpMap", texture);
        }
    }
}
