using System;
using UnityEngine;

/// <summary>
/// What a surface is made of: shots leave the wood decal on "Wood" and the concrete one elsewhere.
/// </summary>
[Serializable]
public class MaterialScript : MonoBehaviour
{
    public string material;
}
