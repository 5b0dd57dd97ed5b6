using UnityEngine;

/// <summary>
/// A switchable part of a model ("part_" + PartID) with the materials it can take.
/// </summary>
public class PickPart : MonoBehaviour
{
    public int PartID;
    public Material[] Optionals = new Material[0];
}
