/*
 * Shows its renderer only once the shared mask count reaches value, checking every frame; with
 * value 2 it appears after the second pickup.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MaskRenderController : MonoBehaviour
{
    public int value; // number of masks required to enable this object
    private Renderer objRenderer;

    void Start()
    {
        objRenderer = GetComponent<Renderer>();
    }

    void Update()
    {
        if (maskchanger.number_of_masks >= value)
        {
            objRenderer.enabled = true;
        }
        else
        {
            objRenderer.enabled = false;
        }
    }
}
