/*
 * Select swaps every material of this object's Renderer to rimShader and saves the old shaders,
 * and DisSelect or destruction puts them back by index.
 */
using UnityEngine;

/// <summary>
/// 选中时把材质换成边缘光着色器，取消或移除时还原
/// </summary>
public class ChangeShader : MonoBehaviour
{
    public Shader rimShader;
    private Material[] selectedMaterials;
    private Shader[] oldShaders;

    public void Select()
    {
        Renderer render = GetComponent<Renderer>();
        // A second Select before DisSelect returns early, so the saved shaders are never
        // overwritten with rimShader.
        if (render == null || oldShaders != null)
            return;
        // Reading materials gives this renderer its own instances, so objects sharing a material
        // keep their shader.
        selectedMaterials = render.materials;
        oldShaders = new Shader[selectedMaterials.Length];
        for (int i = 0; i < selectedMaterials.Length; i++)
        {
            oldShaders[i] = selectedMaterials[i].shader;
            selectedMaterials[i].shader = rimShader;
        }
    }

    public void DisSelect()
    {
        if (oldShaders == null)
            return;
        for (int i = 0; i < selectedMaterials.Length; i++)
        {
            selectedMaterials[i].shader = oldShaders[i];
        }
        oldShaders = null;
        selectedMaterials = null;
    }

    void OnDestroy()
    {
        DisSelect();
    }
}
