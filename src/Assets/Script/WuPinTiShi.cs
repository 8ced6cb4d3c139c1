/*
 * Shows a highlight copy of a chosen object and fades this object's own material alpha up and down
 * while the copy exists. anxia removes any earlier copies, clones the target at its pose as a
 * child of it, tagged "copyTarget", and gives it and its direct children this object's material.
 * It also strips their MeshColliders. qilai removes the copy and every other object with that tag,
 * which stops the fading in Update.
 */
using UnityEngine;

public class WuPinTiShi : MonoBehaviour
{

    public GameObject target;
    private GameObject copyTarget;
    private float slider_a;
    public float Speed;
    public float size;
    /// <summary>
    /// Starts at the first enum value, add, so alpha falls first unless it is already at or below
    /// 0.1.
    /// </summary>
    private slider_a_state nowstate;
    private MeshRenderer[] allMeshRenders;
    LayerMask ct;
    public enum slider_a_state { add, reduce }

    public void anxia(GameObject obj1)
    {

        // 排除掉又点击了一次
        target = obj1;
        Debug.Log(target);
        if (copyTarget != null)
        {
            // Destroy takes effect at the end of the frame, so the old copy can still be found by
            // the tag search below; destroying it twice is allowed.
            Destroy(copyTarget.gameObject);
        }
        GameObject[] cts = GameObject.FindGameObjectsWithTag("copyTarget");
        // 把这类全部消掉
        for (int i = 0; i < cts.Length; i++)
        {
            Destroy(cts[i]);
        }

        // 克隆一个物体，让这个物体变成透明的材质
        copyTarget = Instantiate(target, target.transform.position, target.transform.rotation);
        copyTarget.tag = "copyTarget";
        // Parenting to the target makes the copy follow the target's later moves.
        copyTarget.transform.parent = target.transform;
        // Every material slot of the copy is set to the one material of this object's renderer.
        Material setMaterial = this.GetComponent<MeshRenderer>().material;
        Material[] tempMaterails = new Material[copyTarget.GetComponent<MeshRenderer>().materials.Length];
        for (int i = 0; i < copyTarget.GetComponent<MeshRenderer>().materials.Length; i++)
        {
            tempMaterails[i] = setMaterial;
        }
        copyTarget.GetComponent<MeshRenderer>().materials = tempMaterails;
        if (copyTarget.GetComponent<MeshCollider>())
        {
            // 可能位置发生了变化，但是这个碰撞盒没变
            Destroy(copyTarget.GetComponent<MeshCollider>());
        }
        // Iterating a Transform visits direct children only, so deeper descendants keep their
        // colliders and materials.
        foreach (Transform child in copyTarget.transform)
        {

            if (child.GetComponent<MeshCollider>())
            {
                Destroy(child.GetComponent<MeshCollider>());
            }
            if (child.GetComponent<MeshRenderer>() != null)
            {
                Material[] tempMaterailsChild = new Material[child.GetComponent<MeshRenderer>().materials.Length];
                for (int i = 0; i < child.GetComponent<MeshRenderer>().materials.Length; i++)
                {
                    tempMaterailsChild[i] = setMaterial;
                }
                child.GetComponent<MeshRenderer>().materials = tempMaterailsChild;
            }
        }
    }
    public void qilai()
    {
        if (copyTarget != null)
        {

            Destroy(copyTarget.gameObject);
        }
        GameObject[] cts = GameObject.FindGameObjectsWithTag("copyTarget");
        // 把这类全部消掉

        for (int i = 0; i < cts.Length; i++)
        {
            Destroy(cts[i]);
        }
    }
    void Update()
    {
        // 如果不为空
        if (copyTarget != null)
        {
            // Alpha bounces between 0.1 and 1.0: at or below 0.1 the reduce state raises it, at or
            // above 1.0 the add state lowers it; with Speed 0.5 and 0.02 s frames it moves 0.01
            // per frame, about 90 frames from end to end.
            slider_a = this.GetComponent<MeshRenderer>().material.color.a;
            if (slider_a <= 0.1f)
            {
                nowstate = slider_a_state.reduce;
            }
            if (slider_a >= 1.0f)
            {
                nowstate = slider_a_state.add;
            }
            if (nowstate == slider_a_state.reduce)
            {
                slider_a += Time.deltaTime * Speed;
            }
            if (nowstate == slider_a_state.add)
            {
                slider_a -= Time.deltaTime * Speed;
            }
            // Color is a struct, so the copy is edited and assigned back to apply the new alpha.
            Color temp = this.GetComponent<MeshRenderer>().material.color;
            temp.a = slider_a;
            this.GetComponent<MeshRenderer>().material.color = temp;
        }




    }
}
