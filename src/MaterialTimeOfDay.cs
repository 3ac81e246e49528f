/*
 * Sets the same _TintColor value on every material in materialList, to recolour the materials for
 * the time of day.
 */
using UnityEngine;

[System.Serializable]
public class MaterialTimeOfDay : MonoBehaviour
{
    Renderer _renderer;

    Material[] materialList;

    // update all materials with same _tintColor
    public void ApplyTimeOfDayToMaterials(Color newColor)
    {
        for (var i = 0; i < materialList.Length; ++i)
        {
            materialList[i].SetColor("_TintColor", newColor);
        }
    }
}
