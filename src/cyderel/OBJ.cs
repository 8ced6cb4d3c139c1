/*
 * Loads a Wavefront .obj file at run time into meshes on this GameObject. Build parses positions,
 * texture coordinates, normals and faces into groups and reads the materials from any mtllib file.
 * It then makes one mesh per group that has faces and fits a BoxCollider around them. go_create
 * makes a visible, tagged instance, placed one frame later, and first makes sure a hidden template
 * named after the file exists under ParentObjcopy. go_load makes such a hidden template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 运行时读取Wavefront .obj模型
/// </summary>
public class OBJ : MonoBehaviour
{
    /// <summary>
    /// Path of the .obj file; .mtl and texture paths are resolved relative to the folder of the
    /// file that names them.
    /// </summary>
    public string objPath;
    /// <summary>
    /// When true, each o or g line starts a new group that becomes its own child object; when
    /// false, all faces go into one mesh on this object.
    /// </summary>
    public bool usemultobj;
    /// <summary>
    /// World position applied one frame after go_create builds the model.
    /// </summary>
    public Vector3 tem_position;

    //一个组的面与材质
    private class Group
    {
        public string name;
        public string material;
        /// <summary>
        /// Each entry is one triangle corner: vertex, uv and normal index, 0-based, with -1 where a
        /// part is absent. Every three entries form one triangle.
        /// </summary>
        public List<int[]> faces = new List<int[]>();
    }

    /// <summary>
    /// 生成可见模型、碰撞盒与标记，下一帧移到tem_position后回调；ParentObjcopy下没有该模型的模板时留一个
    /// </summary>
    public void go_create(Action done)
    {
        // A missing file logs an error and returns, so no tags are added and done is never called.
        if (!Build())
            return;
        Transform copies = GameObject.Find("ParentObjcopy").transform;
        // FindChild checks only direct children by name, so the template is built only the first
        // time a given file name appears under ParentObjcopy.
        if (copies.FindChild(Path.GetFileName(objPath)) == null)
        {
            OBJ template = new GameObject(Path.GetFileName(objPath)).AddComponent<OBJ>();
            template.transform.SetParent(copies);
            template.objPath = objPath;
            template.go_load(null);
        }
        // Each instance gets a new random uuid, so two placements of the same file stay distinct.
        StartScript.insert_value(gameObject, "model", Path.GetFileName(objPath));
        StartScript.insert_value(gameObject, "uuid", Guid.NewGuid().ToString());
        StartScript.insert_value(gameObject, "needsave", "true");
        StartScript.insert_value(gameObject, "synchro", "false");
        StartCoroutine(Place(done));
    }

    /// <summary>
    /// 生成隐藏的模板（渲染与碰撞关闭）后回调
    /// </summary>
    public void go_load(Action<GameObject> done)
    {
        if (!Build())
            return;
        // The template's renderers and colliders, including those of its children, are disabled
        // but not removed.
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.enabled = false;
        foreach (Collider c in GetComponentsInChildren<Collider>())
            c.enabled = false;
        // The counter is decremented only after a successful build; a missing file returns before
        // this line.
        xml_to_scene.download_list_count--;
        if (done != null)
            done(gameObject);
    }

    private IEnumerator Place(Action done)
    {
        // Until this frame ends, the instance stays at the position it was built at; done runs
        // right after the move.
        yield return null;
        transform.position = tem_position;
        if (done != null)
            done();
    }

    private bool Build()
    {
        if (!File.Exists(objPath))
        {
            Debug.LogError("OBJ: file not found " + objPath);
            return false;
        }
        List<Vector3> v = new List<Vector3>();
        List<Vector2> vt = new List<Vector2>();
        List<Vector3> vn = new List<Vector3>();
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        List<Group> groups = new List<Group>();
        // Faces that come before any o or g line go to this first group, named after the
        // GameObject. It is skipped later if it gets no faces.
        Group current = new Group { name = gameObject.name };
        groups.Add(current);
        string material = null;

        foreach (string raw in File.ReadAllLines(objPath))
        {
            string line = raw.Trim();
            // Blank lines and # comments are skipped; trimming also tolerates indented lines and
            // trailing spaces.
            if (line.Length == 0 || line[0] == '#')
                continue;
            // Runs of spaces or tabs separate words, so p[0] is the keyword. Keywords not handled
            // below, such as s or l, are ignored.
            string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "v":
                    // x is negated to mirror the file's right-handed coordinates into Unity's
                    // left-handed ones, so "v 1 2 3" becomes (-1, 2, 3).
                    v.Add(new Vector3(-F(p[1]), F(p[2]), F(p[3])));
                    break;
                case "vt":
                    // A vt line with only u gets v = 0, and a third w value is ignored.
                    vt.Add(new Vector2(F(p[1]), p.Length > 2 ? F(p[2]) : 0));
                    break;
                case "vn":
                    // Normals are mirrored the same way as positions, so lighting matches the
                    // flipped mesh.
                    vn.Add(new Vector3(-F(p[1]), F(p[2]), F(p[3])));
                    break;
                case "f":
                    {
                        int[][] corners = new int[p.Length - 1][];
                        for (int i = 1; i < p.Length; i++)
                        {
                            // Handles the corner forms v, v/vt, v//vn and v/vt/vn; an empty or
                            // missing part becomes -1.
                            string[] idx = p[i].Split('/');
                            corners[i - 1] = new[]
                            {
                                Index(idx[0], v.Count),
                                idx.Length > 1 && idx[1].Length > 0 ? Index(idx[1], vt.Count) : -1,
                                idx.Length > 2 && idx[2].Length > 0 ? Index(idx[2], vn.Count) : -1
                            };
                        }
                        //多边形以扇形拆分，x取反后倒转绕序
                        for (int i = 1; i + 1 < corners.Length; i++)
                        {
                            // A quad with corners c0 c1 c2 c3 gives the triangles (c0, c2, c1) and
                            // (c0, c3, c2); a face with fewer than three corners adds nothing.
                            current.faces.Add(corners[0]);
                            current.faces.Add(corners[i + 1]);
                            current.faces.Add(corners[i]);
                        }
                    }
                    break;
                case "o":
                case "g":
                    // Without usemultobj, o and g lines are ignored and every face stays in one
                    // group.
                    if (usemultobj)
                    {
                        // The new group inherits the last usemtl seen, so a material named before
                        // the group line still applies to it.
                        current = new Group { name = p.Length > 1 ? line.Substring(1).Trim() : gameObject.name, material = material };
                        groups.Add(current);
                    }
                    break;
                case "usemtl":
                    // Substring(6) drops only the keyword, so a material name may contain spaces.
                    material = line.Substring(6).Trim();
                    // Without usemultobj, the single mesh keeps the first usemtl it sees. With
                    // usemultobj, a later usemtl inside the same group replaces the earlier one.
                    if (current.material == null || usemultobj)
                        current.material = material;
                    break;
                case "mtllib":
                    // Material names are looked up only after every line is parsed, so an mtllib
                    // line may come after the usemtl lines that use it.
                    ReadMtl(Path.Combine(Path.GetDirectoryName(objPath), line.Substring(6).Trim()), materials);
                    break;
            }
        }

        Bounds bounds = new Bounds();
        bool hasBounds = false;
        foreach (Group g in groups)
        {
            // A group without faces makes no object, mesh or renderer.
            if (g.faces.Count == 0)
                continue;
            GameObject owner = gameObject;
            if (usemultobj)
            {
                // Passing false to SetParent keeps the child at local zero with identity rotation
                // and scale. Each group's mesh bounds therefore share this object's local space,
                // which the box below depends on.
                owner = new GameObject(g.name);
                owner.layer = gameObject.layer;
                owner.transform.SetParent(transform, false);
            }
            Mesh mesh = MakeMesh(g, v, vt, vn);
            owner.AddComponent<MeshFilter>().sharedMesh = mesh;
            Material mat;
            // A group with no material name, or a name that no mtl file defines, gets a new plain
            // Standard material.
            if (g.material == null || !materials.TryGetValue(g.material, out mat))
                mat = new Material(Shader.Find("Standard"));
            owner.AddComponent<MeshRenderer>().sharedMaterial = mat;
            if (hasBounds)
                bounds.Encapsulate(mesh.bounds);
            else
                bounds = mesh.bounds;
            hasBounds = true;
        }

        // An existing BoxCollider is reused. If no group had faces, the box is zero-sized at the
        // origin.
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
            box = gameObject.AddComponent<BoxCollider>();
        box.center = bounds.center;
        box.size = bounds.size;
        return true;
    }

    private Mesh MakeMesh(Group g, List<Vector3> v, List<Vector2> vt, List<Vector3> vn)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();
        List<int> triangles = new List<int>();
        // Corners with the same v/vt/vn triple share one output vertex. For example, two triangles
        // that share an edge with identical indices use 4 vertices instead of 6.
        Dictionary<string, int> seen = new Dictionary<string, int>();
        // If any corner lacks a normal, all normals from the file are dropped and Unity computes
        // them from the triangles.
        bool hasNormals = true;
        foreach (int[] c in g.faces)
        {
            string key = c[0] + "/" + c[1] + "/" + c[2];
            int index;
            if (!seen.TryGetValue(key, out index))
            {
                index = vertices.Count;
                seen[key] = index;
                vertices.Add(v[c[0]]);
                uv.Add(c[1] >= 0 ? vt[c[1]] : Vector2.zero);
                normals.Add(c[2] >= 0 ? vn[c[2]] : Vector3.zero);
                if (c[2] < 0)
                    hasNormals = false;
            }
            triangles.Add(index);
        }
        Mesh mesh = new Mesh();
        // 16-bit indices reach only 65535 vertices, so larger meshes switch to 32-bit indices.
        // This must happen before the triangles are assigned.
        if (vertices.Count > 65535)
            mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        if (hasNormals)
            mesh.normals = normals.ToArray();
        else
            mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    private void ReadMtl(string path, Dictionary<string, Material> materials)
    {
        if (!File.Exists(path))
            return;
        // Lines before the first newmtl are ignored while mat is still null; a repeated newmtl
        // name replaces the earlier material.
        Material mat = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length < 2)
                continue;
            if (p[0] == "newmtl")
            {
                mat = new Material(Shader.Find("Standard"));
                mat.name = line.Substring(6).Trim();
                materials[mat.name] = mat;
            }
            else if (mat != null && p[0] == "Kd" && p.Length > 3)
            {
                // Kd sets the diffuse colour as the material's main colour, with channels from 0
                // to 1 and alpha 1.
                mat.color = new Color(F(p[1]), F(p[2]), F(p[3]));
            }
            else if (mat != null && p[0] == "map_Kd")
            {
                // The texture path is relative to the .mtl folder, and Substring(6) keeps spaces
                // in the file name. If the file is missing, the material keeps only its colour.
                string file = Path.Combine(Path.GetDirectoryName(path), line.Substring(6).Trim());
                if (File.Exists(file))
                {
                    // LoadImage replaces the placeholder 2x2 size with the image's real size.
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = Path.GetFileNameWithoutExtension(file);
                    mat.mainTexture = tex;
                }
            }
        }
    }

    private static float F(string s)
    {
        // Invariant culture parses "1.5" the same way under locales that use a decimal comma.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    //从1开始的索引，负数为倒数
    private static int Index(string s, int count)
    {
        int i = int.Parse(s, CultureInfo.InvariantCulture);
        // For example, with 8 vertices read so far, "3" gives 2 and "-1" gives 7.
        return i < 0 ? count + i : i - 1;
    }
}
