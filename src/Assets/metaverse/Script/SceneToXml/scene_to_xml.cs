/*
 * Writes the hierarchy under the object named ParentObj to an XML file and drives a save dialog's
 * progress slider while doing so. go starts the save_xml coroutine. save_xml first launches show,
 * which resets and opens the dialog and writes side data. It then builds one element per top-level
 * child and recurses through go_loop, which records component attributes and descends into
 * children. Model names found along the way are gathered in model_list and appended as modellist
 * elements before the file is written, and hide then closes the dialog and signals completion.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.IO;

using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class scene_to_xml : MonoBehaviour {
    private int is_progress = 0;
    private float progress = 0f;
    private static Dictionary<string , int> acc;

    /// <summary>
    /// Selects the schema: true writes "noe" elements with "ne" and abbreviated keys, with
    /// component data for Transform, Light and Camera only; false writes "node" elements with
    /// "name" and full keys, with data for more component types.
    /// </summary>
    public bool short_xml = true;
	public List<GameObject> objs = new List<GameObject> ();
    /// <summary>
    /// Distinct model values read from "model:" marker children, in the order the traversal first
    /// meets them; cleared at the start of each save_xml run.
    /// </summary>
    public List<string> model_list = new List<string>();
    public delegate void DoDone(string str);

    /// <summary>
    /// hide reads this to choose between the reflective call and the dones event; go sets it to
    /// false before each save, so saves started through go end with dones.
    /// </summary>
    public static bool is_save = false;
    /// <summary>
    /// 只在预览生成xml的时候
    /// </summary>
    public static event DoDone dones;

	/// <summary>
	/// Looks up classname in the executing assembly and invokes its public method by name with no
	/// target, so the method must be static; if either lookup finds nothing, a null is dereferenced
	/// and the call throws.
	/// </summary>
	public static void _a(String classname , String methed , object[] obj)
	{
		Assembly.GetExecutingAssembly().GetType(classname).GetMethod(methed).Invoke(null , obj);
	}
	
	/// <summary>
	/// Spreads the work over frames so the slider can redraw: 0.5 of the bar goes to the top-level
	/// children, 0.4 to the model list and 0.1 to the final save, which adds up to 1.0 when nothing
	/// is skipped.
	/// </summary>
	IEnumerator save_xml()
	{
        // StartCoroutine runs show immediately up to its first yield, so the slider is reset to 0
        // and the dialog opened before any increment below.
        StartCoroutine(show());
        if (null != NeedJson.Instance)
        {
            NeedJson.Instance.GetJson();
        }
        model_list.Clear();
        is_progress = 1;
        XmlDocument xmlDoc=new XmlDocument();
        XmlDeclaration xmldecl;
        xmldecl = xmlDoc.CreateXmlDeclaration("1.0","utf-8",null);
        xmlDoc.AppendChild(xmldecl);
        // GameObject.Find returns null when no active object has this name, and the member access
        // then throws, so an active ParentObj is a precondition.
        GameObject parent = GameObject.Find("ParentObj").gameObject;
        XmlElement rootXmlElement = xmlDoc.CreateElement("root");
        for(int i = 0 ;i < parent.transform.childCount ; i ++)
        {
            // A DrawLine child is skipped together with its whole subtree and adds nothing to the
            // slider.
            if(parent.transform.GetChild(i).transform.name == "DrawLine")
            {
                continue;
            }
            else
            {
                // The share is divided by childCount including any DrawLine child: with 4
                // children, one of them DrawLine, each of the other 3 adds 0.125, so this phase
                // reaches 0.375 rather than 0.5.
                GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value += 0.5f / parent.transform.childCount;
                yield return 1;
                if (short_xml)
                {
                    XmlElement node_xml = xmlDoc.CreateElement("noe");
                    node_xml.SetAttribute("ne",parent.transform.GetChild(i).gameObject.name);
                    node_xml.SetAttribute("tag",parent.transform.GetChild(i).gameObject.tag);
                    node_xml.SetAttribute("layer",""+parent.transform.GetChild(i).gameObject.layer);
                    node_xml.SetAttribute("enabled",""+parent.transform.GetChild(i).gameObject.activeSelf);

                    // Example: a child object named "model:chair" yields "chair", which becomes
                    // the model attribute and is added to model_list once.
                    string str = get_field_value(parent.transform.GetChild(i).gameObject, "model");
					if(str != string.Empty && null != str)
					{
                        node_xml.SetAttribute("model", str);
                        if (!model_list.Contains(str))
                        {
                            model_list.Add(str);
                        }
                    }

					string name = get_field_value(parent.transform.GetChild(i).gameObject,"name");
					if(name != string.Empty)
					{
						node_xml.SetAttribute("namedes",name);
					}

                    rootXmlElement.AppendChild(node_xml);
                    // Recursion fills this element with component attributes and nested child
                    // elements, depth first, so the XML nesting mirrors the transform hierarchy.
                    go_loop(parent.transform.GetChild(i).gameObject, node_xml, xmlDoc);

                }
                else
                {
                    XmlElement node_xml = xmlDoc.CreateElement("node");
                    node_xml.SetAttribute("name",parent.transform.GetChild(i).gameObject.name);
                    node_xml.SetAttribute("tag",parent.transform.GetChild(i).gameObject.tag);
                    node_xml.SetAttribute("layer",""+parent.transform.GetChild(i).gameObject.layer);
                    node_xml.SetAttribute("enabled",""+parent.transform.GetChild(i).gameObject.activeSelf);
                    string str = get_field_value(parent.transform.GetChild(i).gameObject, "model");
                    if (str != string.Empty && null != str)
                    {
                        node_xml.SetAttribute("model", str);
                        if (!model_list.Contains(str))
                        {
                            model_list.Add(str);
                        }
                     }
					string name = get_field_value(parent.transform.GetChild(i).gameObject,"name");
					if(name != string.Empty)
					{
						node_xml.SetAttribute("namedes",name);
					}
                    rootXmlElement.AppendChild(node_xml);
                    go_loop(parent.transform.GetChild(i).gameObject, node_xml, xmlDoc);
                }
            }

        }
        // With no children the loop adds nothing, so the whole 0.5 share is added here in one
        // step.
        if (parent.transform.childCount == 0)
        {
            GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value += 0.5f;
            yield return 1;
        }
        // model_list is complete at this point because go_loop has already visited every
        // descendant of every top-level child.
        for (int i = 0; i < model_list.Count; i++)
        {
            // Example: 2 distinct models add 0.2 each; with none, the block below adds the 0.4 at
            // once.
            GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value += 0.4f / (model_list.Count);
            yield return 1;
            XmlElement modellist_xml = xmlDoc.CreateElement("modellist");
			modellist_xml.SetAttribute ("name", model_list [i]);
            rootXmlElement.AppendChild(modellist_xml);
        }
        if (model_list.Count == 0)
        {
            GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value += 0.4f;
            yield return 1;
        }
        // The root is attached only after all children are built, after the declaration appended
        // earlier.
        xmlDoc.AppendChild(rootXmlElement);
        // Written to the path held in EditProjectUI.btn_pathorname; show derives the thumbnail
        // path from the same value by replacing ".xml" with ".jpg".
        xmlDoc.Save(EditProjectUI.btn_pathorname);
        GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value += 0.1f;
        yield return 1;
        // hide is started without being awaited and finishes on its own timer while this coroutine
        // continues.
        StartCoroutine(hide());

        yield return 0;
        // When the quit hint's isBo flag is set, the application quits 1.3 seconds after the file
        // is written, after SceneUI.isbool has been set.
        if (null != QuitHintUI.Instance && QuitHintUI.Instance.isBo)
        {
			yield return new WaitForSeconds (1.3f);
			SceneUI.isbool = true;
			Application.Quit ();
			
		}
    }
    public void go()
    {
        is_save = false;
        StartCoroutine(save_xml());
    }
	/// <summary>
	/// Searches only the direct children of go, in child order, and returns the text after the
	/// first "field:" found in a child's name. Returns string.Empty when no child matches.
	/// </summary>
	public static string get_field_value(GameObject go, string field)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			string name = go.transform.GetChild(i).gameObject.name;
			// The marker may appear anywhere in the name: with field "model", both "model:a" and
			// "xmodel:a" return "a", since the substring starts at n + field.Length + 1.
			int n = name.IndexOf(field + ":");
			if (n >= 0)
			{
				return name.Substring(n + field.Length + 1);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Writes one attribute set per component on node, with the component's index appended to every
	/// key, then creates an element for each child and recurses into it. Marker children such as
	/// "model:..." are serialized as ordinary nodes too.
	/// </summary>
	private void go_loop(GameObject node,XmlElement nodexml,XmlDocument xmlDocument)
    {
        Component[] all_com_arrays = node.transform.GetComponents<Component>();
        for (int i = 0; i < all_com_arrays.Length; i++)
        {
            if (short_xml)
            {
                // The suffix i is the component's position in GetComponents order, which keeps the
                // same keys from different components apart, e.g. "enabled2" and "enabled3".
                nodexml.SetAttribute("cls"+i,all_com_arrays[i].GetType().ToString());
            }
            else
            {
                nodexml.SetAttribute("class" + i, all_com_arrays[i].GetType().ToString());
            }

            // The match uses the type's full name, so the unqualified cases MCamera, MusicPlayer
            // and VideoModel match only types declared without a namespace. Types with no case get
            // only the class attribute.
            switch(all_com_arrays[i].GetType().ToString())
            {
                case "UnityEngine.AudioSource":
                    AudioSource source = (AudioSource)all_com_arrays[i];
                if (short_xml)
                {
                }
                else
                {
                    if (source.clip != null)
                        UnityEngine.Debug.Log(source.clip.name);
                    nodexml.SetAttribute("clip.name" + i, source.clip != null ? source.clip.name : string.Empty);
                    nodexml.SetAttribute("clip.channels" + i, source.clip != null ? source.clip.channels.ToString() : "0");
                    nodexml.SetAttribute("mute" + i, source.mute.ToString());
                    nodexml.SetAttribute("spread" + i, source.spread.ToString("#0.000000"));
                    nodexml.SetAttribute("time" + i, source.time.ToString("#0.000000"));
                    nodexml.SetAttribute("timeSamples" + i, source.timeSamples.ToString());
                    nodexml.SetAttribute("volume" + i, source.volume.ToString("#0.000000"));
                }
                break;
                case "UnityEngine.Transform":
                    Transform temp_trans = (Transform)all_com_arrays[i];
                    if (short_xml)
                {
                    // Short form stores local position, the local rotation as a quaternion and
                    // local scale, each vector component formatted with five decimals.
                    nodexml.SetAttribute("lp" + i, temp_trans.localPosition.ToString("#0.00000"));
                    nodexml.SetAttribute("lr" + i, temp_trans.localRotation.ToString("#0.00000"));
                    nodexml.SetAttribute("ls" + i, temp_trans.localScale.ToString("#0.00000"));

                }
                else
                {
                    // Long form stores the world position under the localPosition key and the
                    // rotation as local Euler angles.
                    nodexml.SetAttribute("localPosition" + i, temp_trans.position.ToString("#0.00000"));
                    nodexml.SetAttribute("localRotation" + i, temp_trans.localEulerAngles.ToString("#0.00000"));
                    nodexml.SetAttribute("localScale" + i, temp_trans.localScale.ToString("#0.00000"));
                }
                break;
                case "UnityEngine.Light":
                    Light temp = (Light)all_com_arrays[i];
				    if(short_xml)
                {
                    // Short form writes the light type and shadow mode as enum names, while the
                    // long form below writes them as integers.
                    nodexml.SetAttribute("iy" + i, temp.intensity.ToString());
                    nodexml.SetAttribute("te" + i, temp.type.ToString());
                    nodexml.SetAttribute("ed" + i, temp.enabled.ToString());
                    nodexml.SetAttribute("by" + i, temp.bounceIntensity.ToString());
                    nodexml.SetAttribute("ss" + i, temp.shadows.ToString());
                    nodexml.SetAttribute("sh" + i, temp.shadowStrength.ToString());
                }
                else
                {
                    nodexml.SetAttribute("intensity" + i, temp.intensity.ToString());
				    nodexml.SetAttribute("type"+i, ""+(int)temp.type);
                    nodexml.SetAttribute("enabled" + i, temp.enabled.ToString());
                    nodexml.SetAttribute("bounceIntensity" + i, temp.bounceIntensity.ToString());
				    nodexml.SetAttribute("shadows"+i,""+((int)(temp.shadows)));
                    nodexml.SetAttribute("shadowStrength" + i, temp.shadowStrength.ToString());
                    nodexml.SetAttribute("color" + i,temp.color.ToString());
                    nodexml.SetAttribute("range" + i,temp.range.ToString());
				    nodexml.SetAttribute("spotAngle"+i,temp.spotAngle.ToString());
                }
                break;
                case "UnityEngine.Camera":
                    Camera temp_camera = (Camera)all_com_arrays[i];
                if (short_xml)
                {
	                // Short camera keys include the actual rendering path, which the long form
	                // omits; the long form adds occlusion culling and depth instead.
	                nodexml.SetAttribute("ed"+i,temp_camera.enabled.ToString());
					nodexml.SetAttribute("ce"+i,""+(int)(temp_camera.cameraType));
					nodexml.SetAttribute("at"+i,temp_camera.aspect.ToString());
					nodexml.SetAttribute("ah"+i,temp_camera.actualRenderingPath.ToString());
					nodexml.SetAttribute("br"+i,temp_camera.backgroundColor.ToString());
					nodexml.SetAttribute("cs"+i,""+((int)temp_camera.clearFlags));
					nodexml.SetAttribute("fp"+i,temp_camera.farClipPlane.ToString());
					nodexml.SetAttribute("np"+i,temp_camera.nearClipPlane.ToString());
					nodexml.SetAttribute("oc"+i,temp_camera.orthographic.ToString());
					nodexml.SetAttribute("oe"+i,temp_camera.orthographicSize.ToString());

                }
                else
                {
                    nodexml.SetAttribute("enabled" + i, temp_camera.enabled.ToString());
                    nodexml.SetAttribute("cameraType" + i, "" + ((int)temp_camera.cameraType));
                    nodexml.SetAttribute("aspect" + i, temp_camera.aspect.ToString());
                    nodexml.SetAttribute("backgroundColor" + i, temp_camera.backgroundColor.ToString());
                    nodexml.SetAttribute("clearFlags" + i, "" + ((int)temp_camera.clearFlags));
                    nodexml.SetAttribute("farClipPlane" + i, temp_camera.farClipPlane.ToString());
                    nodexml.SetAttribute("nearClipPlane" + i, temp_camera.nearClipPlane.ToString());
                    nodexml.SetAttribute("orthographic" + i, temp_camera.orthographic.ToString());
                    nodexml.SetAttribute("orthographicSize" + i, temp_camera.orthographicSize.ToString());

                    nodexml.SetAttribute("useOcclusionCulling" + i, temp_camera.useOcclusionCulling.ToString());
                    nodexml.SetAttribute("depth" + i, temp_camera.depth.ToString());
                }
                break;
                case "UnityEngine.BoxCollider":
                    BoxCollider bc_coll = (BoxCollider)all_com_arrays[i];
                if (short_xml)
                {
                }
                else
                {
				    nodexml.SetAttribute("enabled"+i,bc_coll.enabled.ToString());
					nodexml.SetAttribute("center"+i,bc_coll.center.ToString("#0.000000"));
					nodexml.SetAttribute("contactOffset"+i,bc_coll.contactOffset.ToString("#0.000000"));
					nodexml.SetAttribute("isTrigger"+i,bc_coll.isTrigger.ToString());
					nodexml.SetAttribute("size"+i,bc_coll.size.ToString("#0.000000"));
                }
                break;
                case "UnityEngine.MeshCollider":
                    MeshCollider mc_coll = (MeshCollider)all_com_arrays[i];
                if (short_xml)
                {
                }
                else
                {
				    nodexml.SetAttribute("enabled"+i,mc_coll.enabled.ToString());
				    nodexml.SetAttribute("convex"+i,mc_coll.convex.ToString());
					nodexml.SetAttribute("contactOffset"+i,mc_coll.contactOffset.ToString("#0.000000"));
					nodexml.SetAttribute("isTrigger"+i,mc_coll.isTrigger.ToString());

                }
                    break;
                case "UnityEngine.CapsuleCollider":
                    CapsuleCollider cc_coll = (CapsuleCollider)all_com_arrays[i];
                    if (short_xml)
                {
                }
                else
                {
                        nodexml.SetAttribute("enabled" + i, cc_coll.enabled.ToString());
                        nodexml.SetAttribute("center" + i, cc_coll.center.ToString("#0.000000"));
                        nodexml.SetAttribute("contactOffset" + i, cc_coll.contactOffset.ToString("#0.000000"));
                        nodexml.SetAttribute("isTrigger" + i, cc_coll.isTrigger.ToString());
                }
                break;
                case "UnityEngine.TextMesh":
                    TextMesh tm_temp = (TextMesh)all_com_arrays[i];
			    if(short_xml)
                {
                }
                else
                {
                    nodexml.SetAttribute("alignment" + i, ""+((int)tm_temp.alignment));
                    nodexml.SetAttribute("fontSize" + i, tm_temp.fontSize.ToString());
                    nodexml.SetAttribute("anchor" + i, ""+((int)tm_temp.anchor));
                    // Reads font.name directly, so a TextMesh with no font assigned throws here.
                    nodexml.SetAttribute("fontname" + i, tm_temp.font.name);
                    nodexml.SetAttribute("fontStyle" + i, ""+((int)tm_temp.fontStyle));
                    nodexml.SetAttribute("text" + i, ""+tm_temp.text);
                    nodexml.SetAttribute("color" + i, ""+tm_temp.color);
                }
                break;
                // Cast only; neither form writes attributes beyond the class attribute.
                case "MCamera":
                    MCamera mCamera = (MCamera)all_com_arrays[i];
                    if (short_xml)
                    {
                    }
                    else
                    {

                    }
                    break;
				case "MusicPlayer":
                    MusicPlayer mycomponent = (MusicPlayer)all_com_arrays[i];
					if (short_xml)
                    {
                    }
                    else
                    {
						// Values are concatenated into strings, so a null path or url is written
						// as an empty attribute.
						nodexml.SetAttribute("path"+i, ""+mycomponent.path);
						nodexml.SetAttribute ("is_onplay"+i, ""+mycomponent.is_onplay);
                    }
                    break;
				case "VideoModel":
					VideoModel myvideo = (VideoModel)all_com_arrays[i];
					if (short_xml)
					{
					}
					else
					{
						nodexml.SetAttribute ("id"+i, ""+myvideo.id);
						nodexml.SetAttribute ("url"+i, ""+myvideo.url);
						nodexml.SetAttribute ("shape"+i, ""+(int)myvideo.shape);
						nodexml.SetAttribute ("isLoop"+i, ""+myvideo.isLoop);
						nodexml.SetAttribute ("trigger"+i, ""+(int)myvideo.trigger);
						nodexml.SetAttribute ("relationObjectID"+i, ""+myvideo.relationObjectID);
						nodexml.SetAttribute ("isOpen"+i, ""+myvideo.isOpen);

					}
					break;
				case "UnityEngine.MeshRenderer":
					var temp_renderer = (UnityEngine.MeshRenderer)all_com_arrays[i];
					Debug.Log (node.name);
                    if (short_xml)
                    {
                    }
                    else
                    {
						nodexml.SetAttribute("enabled"+i,temp_renderer.enabled.ToString());
						// Stores the material count so each material's attributes can be read back
						// by index; keys below combine component index i and material index j,
						// e.g. "_Color_5_1".
						nodexml.SetAttribute("lenght"+i,temp_renderer.materials.Length.ToString());
						for (int j = 0; j < temp_renderer.materials.Length; j++) 
						{
							// Logs the object name for any material without a specular color
							// property.
							if (!temp_renderer.materials [j].HasProperty ("_SpecColor")) {
								UnityEngine.Debug.Log (node.name);
							}
							// An exception on any property stops that material's remaining
							// attributes; attributes already set stay, and the loop goes on with
							// the next material.
							try 
							{
								nodexml.SetAttribute ("_EmissionColor_" + i.ToString () + "_" + j.ToString (), "" + temp_renderer.materials [j].GetColor ("_EmissionColor").ToString ());
								if (temp_renderer.materials [j].HasProperty ("_SpecColor")) {
									// Materials with _SpecColor record it, the others record
									// _Metallic or "null", so each material carries one of the two
									// keys.
									nodexml.SetAttribute ("_SpecColor_" + i + "_" + j, (temp_renderer.materials [j].HasProperty ("_SpecColor") ? temp_renderer.materials [j].GetColor ("_SpecColor").ToString () : "null"));
								} else {
									nodexml.SetAttribute ("_Metallic_" + i + "_" + j, (temp_renderer.materials [j].HasProperty ("_Metallic") ? temp_renderer.materials [j].GetFloat ("_Metallic").ToString () : "null"));
								}
								nodexml.SetAttribute ("_Glossiness_" + i + "_" + j, "" + temp_renderer.materials [j].GetFloat ("_Glossiness").ToString ());
								nodexml.SetAttribute ("_MainTex_" + i + "_" + j, (temp_renderer.materials [j].mainTexture ? temp_renderer.materials [j].mainTexture.name : "null"));
								nodexml.SetAttribute ("_Color_" + i + "_" + j, "" + temp_renderer.materials [j].color.ToString ());

								// Records only whether a normal map texture is assigned, as "true"
								// or "false", not its name.
								if (temp_renderer.materials [j].GetTexture ("_BumpMap") != null) {
									nodexml.SetAttribute ("_BumpMap_" + i + "_" + j, "true");
								} else {
									nodexml.SetAttribute ("_BumpMap_" + i + "_" + j, "false");
								}
							}
							catch
							{
								
							}
						}
                    }
                break;
            }
        }
     
        // Child elements are built exactly as in save_xml, but without a slider step or frame
        // yield, so a deep subtree is written within a single frame.
        for(int i = 0 ; i < node.transform.childCount ; i ++)
        {
            if(short_xml)
            {
                XmlElement node_xml = xmlDocument.CreateElement("noe");
                node_xml.SetAttribute("ne",node.transform.GetChild(i).gameObject.name);
                node_xml.SetAttribute("tag",node.transform.GetChild(i).gameObject.tag);
                node_xml.SetAttribute("layer",""+node.transform.GetChild(i).gameObject.layer);
                node_xml.SetAttribute("enabled",""+node.transform.GetChild(i).gameObject.activeSelf);
                    string str = get_field_value(node.transform.GetChild(i).gameObject, "model");
                    if (str != string.Empty && null != str)
                    {
                        node_xml.SetAttribute("model", str);
                        if (!model_list.Contains(str))
                        {
                            model_list.Add(str);
                        }
                    }
				string name = get_field_value(node.transform.GetChild(i).gameObject,"name");
				if(name != string.Empty)
				{
					node_xml.SetAttribute("namedes",name);
				}
                nodexml.AppendChild(node_xml);
                go_loop(node.transform.GetChild(i).gameObject,node_xml,xmlDocument);
            }
            else
            {
                XmlElement node_xml = xmlDocument.CreateElement("node");
                // In the long form the element is attached before its attributes are set, which
                // gives the same output as setting them first.
                nodexml.AppendChild(node_xml);
                node_xml.SetAttribute("name",node.transform.GetChild(i).gameObject.name);
                node_xml.SetAttribute("tag",node.transform.GetChild(i).gameObject.tag);
                node_xml.SetAttribute("layer",""+node.transform.GetChild(i).gameObject.layer);
                node_xml.SetAttribute("enabled",""+node.transform.GetChild(i).gameObject.activeSelf);
                    string str = get_field_value(node.transform.GetChild(i).gameObject, "model");
                    if (str != string.Empty && null != str)
                    {
                        node_xml.SetAttribute("model", str);
                        if (!model_list.Contains(str))
                        {
                            model_list.Add(str);
                        }
                    }
				string name = get_field_value(node.transform.GetChild(i).gameObject,"name");
				if(name != string.Empty)
				{
					node_xml.SetAttribute("namedes",name);
				}
                go_loop(node.transform.GetChild(i).gameObject,node_xml,xmlDocument);
            }
        }
    }

    /// <summary>
    /// Resets and shows the dialog, saves related state and, when EditProjectUI.is_Icon is set,
    /// captures a thumbnail before waiting one second.
    /// </summary>
    public static IEnumerator show()
	{
        GameObject.Find("Scene_to_xml").transform.FindChild("BackSlider").GetComponent<Slider>().value = 0f;
        GameObject.Find("Scene_to_xml").transform.FindChild("Text (1)").GetComponent<Text>().text = "正在保存...";
		GameObject.Find("Scene_to_xml").GetComponent<DOTweenAnimation>().DOPlayForward();
        
		// These calls run in the same frame as StartCoroutine, before save_xml builds any XML.
		if (ARCompileUI.Instance != null && ARCompileUI.Instance.photographObj != null)
		{
			ARCompileUI.Instance.SetData ();
		}

		if (GameObject.Find ("NodesComponent") != null) 
		{
			TopFrame.Instance.Save ();
		}
		// In AR plus MR mode the identification data is saved; otherwise the weather state is
		// serialized to JSON into Data/WeatherData.txt under EditProjectUI.btn_path.
		if (EditProjectUI.is_ar && EditProjectUI.is_mr) 
		{
			ARCameraInit.Instance.SetIdentify ();
		} 
		else 
		{
			File.WriteAllText (EditProjectUI.btn_path + "Data/WeatherData.txt", JsonMapper.ToJson (weather.Save ()));
		}
		if (EditProjectUI.is_Icon) 
		{
            // Waiting for the end of the frame lets rendering finish before the capture reads the
            // camera image.
            yield return new WaitForEndOfFrame();  

            // The main camera takes precedence; when neither camera object is active, no thumbnail
            // is captured.
            if (Hitinfo.Instance.mainCamera.activeSelf)
            {
                StartScript.CaptureCamera(Hitinfo.Instance.mainCamera.GetComponent<Camera>(), EditProjectUI.btn_pathorname.Replace(".xml", ".jpg"));
            }
            else if (Hitinfo.Instance.forwardCamera.activeSelf)
            {
                StartScript.CaptureCamera(Hitinfo.Instance.forwardCamera.GetComponent<Camera>(), EditProjectUI.btn_pathorname.Replace(".xml", ".jpg"));
            }
        }

        yield return new WaitForSeconds(1f);
	}

  
    // Update is called once per frame
    void Update () {
		
	}

	/// <summary>
	/// Waits a second, shows the completion text, plays the dialog tween backwards and, after
	/// another second, hides it and signals the result.
	/// </summary>
	public static IEnumerator hide()
	{
		yield return new WaitForSeconds (1);
		GameObject.Find("Scene_to_xml").transform.FindChild("Text (1)").GetComponent<Text>().text = "保存完成";
		GameObject.Find("Scene_to_xml").GetComponent<DOTweenAnimation>().DOPlayBackwards();
		yield return new WaitForSeconds (1);
		// Uses the reflective helper above, so the class and its public static inactive method
		// must be found in this assembly.
		_a ("cyderel.scene_to_xml_op", "inactive", null);
        // With is_save false, as go leaves it, the dones subscribers are called with "done", and
        // nothing is called when there are none.
        if (scene_to_xml.is_save)
        {
            test_global._a("cyderel.ARPlay_op", "active", null);
        }
        else if (null != scene_to_xml.dones)
        {
            scene_to_xml.dones("done");
        }
	}
}
