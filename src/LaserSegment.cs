/*
 * Gives one mesh its own copy of a source material, with both base and emission color set to the
 * given color, and records that color in segmentColor.
 */
using UnityEngine;

public class LaserSegment : MonoBehaviour
{
    public Color segmentColor;

    public void ApplyColor(Color color, Material source)
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

        Material material = new Material(source);

        segmentColor = color;
        material.color = segmentColor;

        material.EnableKeyword("_EMISSION");
        material.SetColor("_EmissionColor", segmentColor);

        meshRenderer.material = material;
    }
}
