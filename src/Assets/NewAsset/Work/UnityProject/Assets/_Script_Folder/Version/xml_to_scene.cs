/*
 * Rebuilds a scene from a saved XML file in two coroutine phases, driven by the static now_status
 * state machine. download_methd loads the textures listed in dirss into dirs. It then reads
 * root/modellist and makes a hidden template under ParentObjcopy for each OBJ model or asset
 * bundle entry, recording ready templates in done_list. When now_status is on_download and
 * download_list_count is zero, Update starts go_sub. go_sub clones templates or creates empty
 * objects under ParentObj and applies saved component values through the recursive subdo. go is
 * the entry point: on first use it runs the download phase, otherwise SetDownload clears the
 * current scene and goes straight to building.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Reflection;
using ICSharpCode.SharpZipLib.GZip;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// As a MonoBehaviour, its coroutines run only while this component's object is active, and Awake
/// needs an object named ParentObj in the scene.
/// </summary>
public class xml_to_scene : MonoBehaviour {
	/// <summary>
	/// Pairs a texture with the file URL it was loaded from; subdo matches saved texture names
	/// against name to pick td.
	/// </summary>
	public class texture_struct{
		public string name;
		public Texture2D td;

		public texture_struct(string name2, Texture2D td2){
			this.name = name2;
			this.td = td2;
		}
	}
	[HideInInspector]
	public List<GameObject> objs = new List<GameObject>();
	/// <summary>
	/// Indices of top-level scene elements that go_sub has already cloned, so an element index is
	/// instantiated at most once while this list is kept.
	/// </summary>
	public List<int> is_sum_List = new List<int>();
	/// <summary>
	/// Template objects under ParentObjcopy that are ready to be cloned; go_sub waits for a
	/// template's name to appear here before cloning it.
	/// </summary>
	public List<GameObject> done_list = new List<GameObject>();
	/// <summary>
	/// Full path of the scene XML file that both download_methd and go_sub load.
	/// </summary>
	public static string path;
	/// <summary>
	/// Base folder for the Texture, Model, ABModel and Particle subfolders; it is joined directly
	/// to those names, so it is expected to end with a separator.
	/// </summary>
	public static string all_Path;
	private static Dictionary<string, int> abd;
	/// <summary>
	/// When true, scene elements are read as noe and subdo applies no saved attribute values; when
	/// false, elements are node and each class attribute is applied.
	/// </summary>
	public bool short_xml = true;
	/// <summary>
	/// Loading phases kept in now_status; Update moves on_download to end_download once
	/// download_list_count is zero, and moves end_setting back to idel.
	/// </summary>
	public enum download_status{
		idel=0,
		begindownload=1,
		on_download=2,
		end_download=3,
		begin_setting=4,
		end_setting=5
	};
	/// <summary>
	/// Number of OBJ models still pending; download_methd sets it to the count of .obj entries and
	/// decrements it for each template that already exists.
	/// </summary>
	public static int download_list_count=0;
	public static download_status now_status = download_status.idel;
	/// <summary>
	/// Textures loaded from dirss, keyed by their file URL; the loaders here only append to it.
	/// </summary>
	public static List<texture_struct> dirs = new List<texture_struct>();
	public static List<string> dirss = new List<string>();
	/// <summary>
	/// Asset bundles opened by download_methd, kept so unload can release them later.
	/// </summary>
	public static List<AssetBundle> all_assetbu = new List<AssetBundle>();
	/// <summary>
	/// Handshake flag: go_sub clears it before calling subdo and waits until subdo sets it back to
	/// true after applying the element's attributes.
	/// </summary>
	public bool isBo;
	public GameObject loading_bar;
	public GameObject parentObj;
	/// <summary>
	/// Unload(false) releases each bundle while leaving objects already loaded or instantiated from
	/// it in place; the list ends empty.
	/// </summary>
	public static void unload(){
		while (all_assetbu.Count > 0) {
			all_assetbu [0].Unload (false);
			all_assetbu.RemoveAt (0);
		}
	}
	/// <summary>
	/// Only when the version setting is -1, gives an object a gravity-free kinematic Rigidbody and
	/// a vrcontrol set to be grabbable and usable. Objects that already carry vrcontrol are
	/// skipped, so the components are not added twice.
	/// </summary>
	void set_vr_ctrl(GameObject obj){
		if (GetTable.GetGame ("version") == "-1") {
			if (obj.GetComponent<vrcontrol> () == null) {
				obj.AddComponent<Rigidbody>().useGravity=false;
				obj.GetComponent<Rigidbody> ().isKinematic = true;
				obj.AddComponent <vrcontrol> ();
				obj.GetComponent<vrcontrol>().isDroppable=true;
				obj.GetComponent<vrcontrol>().isUsable=true;
				obj.GetComponent<vrcontrol>().holdButtonToUse=true;
				obj.GetComponent<vrcontrol>().pointerActivatesUseAction=true;
			}
		}
	}
	/// <summary>
	/// SetDownload destroys this object's children when a scene is reloaded; an object named
	/// ParentObj must exist when the component wakes.
	/// </summary>
	void Awake(){
		parentObj = GameObject.Find ("ParentObj").gameObject;
	}
	/// <summary>
	/// Entry point for loading a scene. The progress bar is reused if already present; otherwise it
	/// is created and stretched to fill its parent by zeroing the offsets and anchoring from 0 to
	/// 1.
	/// </summary>
	public void go(){
		now_status = download_status.idel;
		if (GameObject.Find ("ProgressBarUI_xml_loader") == null) {
			loading_bar = AssetBundleManager.Instance.GetName ("ProgressBarUI_xml_loader");
			RectTransform rt = loading_bar.transform.GetComponent<RectTransform> ();
			rt.offsetMax = Vector2.zero;
			rt.offsetMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.anchorMin = Vector2.zero;
		} else {
			loading_bar=GameObject.Find ("ProgressBarUI_xml_loader");
			// If the found object is the inner bar, this climbs to its wrapper, because later
			// lookups use child paths starting with ProgressBarUI_xml_loader relative to
			// loading_bar.
			if (loading_bar.transform.parent.name.Contains ("ProgressBarUI_xml_loader")) {
				loading_bar = loading_bar.transform.parent.gameObject;
			}
		}
		loading_bar.transform.localScale=Vector3.one;
		if (now_status == download_status.idel) {
			// Refreshes dirss with the image files of the project's Texture folder before either
			// loading path reads it.
			get_image_list (StartScript.WindowsToIOS(all_Path) + @"Texture\");
			objs.Clear ();
			download_list_count = 0;
			// The first load runs the full download phase; later loads go through SetDownload,
			// which reuses the templates already under ParentObjcopy.
			if (!Hitinfo.is_Init) {
				Hitinfo.is_Init = true;
				done_list.Clear();
				update_copyobj ();
				StartCoroutine (download_methd ());
			}
			else{
				SetDownload ();
			}
		}
	}
	/// <summary>
	/// Loads each URL in dirss in turn, adding successful textures to dirs and logging failed ones;
	/// the last yield only waits one more frame.
	/// </summary>
	IEnumerator go_loader(){
		int i = 0;
		while (i < dirss.Count) {
			WWW www = new WWW (dirss[i]);
			yield return www;
			if (www.error == null) {
				dirs.Add (new texture_struct(dirss[i], www.texture));
			} else {
				Debug.Log (www.error);
			}
			i++;
		}
		yield return new WaitForChangedResult ();
	}
	/// <summary>
	/// Recursively sets the enabled state of mesh, box and capsule colliders and of the
	/// MeshRenderer on an object and all its descendants. Called with true, it makes clones of
	/// hidden templates visible and clickable.
	/// </summary>
	public void loop_obj(GameObject ob,bool value){
		if (ob.transform.GetComponent<MeshCollider> ()) {
			ob.transform.GetComponent<MeshCollider> ().enabled = value;
		}
		if (ob.transform.GetComponent<BoxCollider> ()) {
			ob.transform.GetComponent<BoxCollider> ().enabled = value;
		}
		if (ob.transform.GetComponent<CapsuleCollider> ()) {
			ob.transform.GetComponent<CapsuleCollider> ().enabled = value;
		}
		if (ob.transform.GetComponent<MeshRenderer> ()) {
			ob.transform.GetComponent<MeshRenderer>().enabled=value;
		}
		for (int i = 0; i < ob.transform.childCount; i++) {
			loop_obj (ob.transform.GetChild (i).gameObject,value);
		}
	}
	/// <summary>
	/// Calls a public static method by name through reflection. classname must be the full name of
	/// a type in this assembly, and obj supplies the arguments, or null for none.
	/// </summary>
	public static void _a(string classname,string methed,object[] obj){
		Assembly ab = Assembly.GetExecutingAssembly ();
		System.Type type1 = ab.GetType (classname);
		MethodInfo method = type1.GetMethod (methed);
		method.Invoke (null, obj);
	}
	/// <summary>
	/// Parses Unity's Vector3 text form with the current culture: "(1.0, 2.5, -3.0)" loses its
	/// parentheses and splits on commas into 1.0, 2.5 and -3.0. Fewer than three parts throws.
	/// </summary>
	Vector3 str_to_v(string str){
		Vector3 vc = new Vector3 ();
		string[] strs = str.Replace ("(", string.Empty).Replace (")", string.Empty).Split (',');
		vc.x = float.Parse (strs [0]);
		vc.y = float.Parse (strs [1]);
		vc.z = float.Parse (strs [2]);
		return vc;
	}
	/// <summary>
	/// Parses Unity's Color text form: "RGBA(1.000, 0.500, 0.000, 1.000)" gives r 1, g 0.5, b 0, a
	/// 1. On any parse failure it logs and returns the color with only the channels read before the
	/// failure set and the rest zero.
	/// </summary>
	Color str_to_rgb(string str){
		Color rgba = new Color ();
		var strs=new string[]{};
		try {
			strs = str.Replace ("RGBA(", string.Empty).Replace (")", string.Empty).Split (',');
			rgba.r = float.Parse (strs [0]);
			rgba.g = float.Parse (strs [1]);
			rgba.b = float.Parse (strs [2]);
			rgba.a = float.Parse (strs [3]);
		} catch {
			Debug.Log ("str_to_rgb 出错！");
		}
		return rgba;
	}
	/// <summary>
	/// Reads a key:value pair stored as a child object's name. For field "model" and a child named
	/// "model:chair.obj", pos is 0 and the substring starts at 0+5+1, giving "chair.obj". The first
	/// matching child wins, and empty is returned when go is null or no child matches.
	/// </summary>
	public static string get_field_value(GameObject go,string field){
		if (go != null) {
			for (int i = 0; i < go.transform.childCount; i++) {
				string field_str = go.transform.GetChild (i).gameObject.name;
				int pos = field_str.IndexOf (field + ":");
				if(pos>=0){
					return field_str.Substring(pos+field.Length+1);
				}
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Adds each direct child of ParentObjcopy to done_list once, so templates made earlier count
	/// as ready.
	/// </summary>
	public void update_copyobj(){
		for (int i = 0; i < GameObject.Find ("ParentObjcopy").transform.childCount; i++) {
			if (!done_list.Contains (GameObject.Find ("ParentObjcopy").transform.GetChild (i).gameObject)) {
				done_list.Add (GameObject.Find ("ParentObjcopy").transform.GetChild (i).gameObject);
			}
		}
	}
	/// <summary>
	/// Builds the scene from the XML once templates are ready; Update starts it. Each top-level
	/// element becomes one object under ParentObj. The bar starts at 0.3, gains 0.5 split evenly
	/// over the elements, and ends at 1.
	/// </summary>
	IEnumerator go_sub(){
		update_copyobj ();
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在创建场景";
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value = 0.3f;
		yield return 1;
		now_status = download_status.begin_setting;
		XmlDocument xmlDoc = new XmlDocument ();
		// With no resolver, Load does not fetch external DTDs or entities while reading the file.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load (path);
		GameObject parent = GameObject.Find ("ParentObj").gameObject;
		XmlNode xn = xmlDoc.SelectSingleNode ("root");
		XmlNodeList xnl;
		if (short_xml) {
			xnl = xn.SelectNodes ("noe");
		} else {
			xnl = xn.SelectNodes ("node");
		}
		for (int i = 0; i < xnl.Count; i++) {
			loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在创建场景";
			loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value += 0.5f / xnl.Count;
			GameObject obj=null;
			// A fifth attribute named model marks a clone of a template, and its value is the
			// template's name under ParentObjcopy.
			if (xnl [i].Attributes [4].Name == "model") {
				bool bo = false;
				// Polls once per frame until the template is in done_list, because OBJ templates
				// are added by a load callback that can finish later.
				while (!bo) {
					for (int j = 0; j < done_list.Count; j++) {
						if (done_list [j].name == xnl [i].Attributes [4].Value) {
							bo = true;
							break;
						}
					}
					yield return 1;
				}
				isBo = false;
				// is_sum_List makes sure each element index is cloned only once.
				if (obj == null && !is_sum_List.Contains (i)) {
					obj = Instantiate (GameObject.Find ("ParentObjcopy").transform.FindChild (xnl [i].Attributes [4].Value).gameObject);
					loop_obj (obj, true);
					subdo (obj, xnl [i], 1);
					is_sum_List.Add (i);
				}
				// subdo sets isBo before returning when it is given an object, so this wait
				// normally passes at once.
				while (!isBo) {
					yield return null;
				}
				while (obj == null) {
					yield return 1;
				}
				// This template is used only once it has at least nine children, so the loop waits
				// for them to appear.
				if (obj.name == GetTable.GetAttribute ("PanelLightObj")) {
					while (obj.transform.childCount < 9) {
						yield return null;
					}
				}
				ParentObj.Instance.SetParent (null, obj);
				// The saved rotation is applied after parenting, as Euler angles read from the
				// localRotation0 attribute.
				obj.transform.localRotation=Quaternion.Euler (str_to_v(xnl [i].Attributes ["localRotation0"].Value));
                // Only clones of asset bundle prefab templates have their mesh set up again
                // through StartScript.SetMesh.
                if (xnl[i].Attributes[4].Value.IndexOf(".unity3d") > 0 && xnl[i].Attributes[4].Value.Contains("_prefab.unity3d"))
                {
                    StartScript.SetMesh(obj, obj.transform);
                }
			} else {
				// Elements without a model attribute become a new empty object whose name,
				// components and children are all rebuilt by subdo.
				obj = new GameObject ();
				// Both branches build the object the same way; the needsave branch also stores
				// needsave=true on the object through StartScript.insert_value.
				if (is_needsave_obj (xnl [i])) {
					obj.transform.parent = parent.transform;
					isBo = false;
					subdo (obj, xnl [i], 1);
					while (!isBo) {
						yield return 1;
					}
					StartScript.insert_value (obj, "needsave", "true");
                    ParentObj.Instance.SetParent(null,obj);
                    // The local rotation of each direct child is reset to zero, one child per
                    // frame.
                    foreach (Transform tra in obj.transform) {
						tra.localRotation=Quaternion.Euler (Vector3.zero);
						yield return 1;
					}
				} else {
					obj.transform.parent = parent.transform;
					isBo = false;
					subdo (obj, xnl [i], 1);
					while (!isBo) {
						yield return 1;
					}
                    ParentObj.Instance.SetParent(null, obj);
                    foreach (Transform tra in obj.transform) {
						tra.localRotation=Quaternion.Euler (Vector3.zero);
						yield return 1;
					}
				}
			}
		}
		// With no elements the bar jumps to 0.5, so progress still advances.
		if (xnl.Count == 0) {
			loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在创建场景";
			loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value = 0.5f;
			yield return 1;
		}
		// The camera initialiser is told whether the rebuilt scene is empty, and is_ar picks the
		// AR or the normal camera.
		if (GameObject.Find ("ParentObj").transform.childCount == 0) {
            if (!EditProjectUI.is_ar)
            {
                CameraInit.Instance.Init(true);
            }
            else if (EditProjectUI.is_ar)
            {
                ARCameraInit.Instance.Init(true);
            }
		} else {
            if (!EditProjectUI.is_ar)
            {
                CameraInit.Instance.Init(false);
            }
            else if (EditProjectUI.is_ar)
            {
                ARCameraInit.Instance.Init(false);
            }
		}
		// Update sees end_setting on its next run and sets the state back to idel, ready for
		// another go.
		now_status = download_status.end_setting;
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "完成创建";
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value = 1;
		yield return 1;
		// Plays the bar's tween in reverse, then hides the bar by scaling it to zero a second
		// later.
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader").GetComponent<DOTweenAnimation> ().DOPlayBackwards ();
		yield return new WaitForSeconds (1);
		loading_bar.transform.localScale = Vector3.zero;
		yield return new WaitForSeconds (1);
		// Deactivates through reflection, so the class name string must match a type in this
		// assembly.
		_a ("cyderel.xml_to_scene_op", "inactive", null);
		if (Hitinfo.Instance != null) {
			Hitinfo.Instance.ResetTarget ();
		}
		// Version -1 setup: switches to the VR camera and places it over the start-point child of
		// ParentObj on x and z, keeping its height. It also raises the diban object by 0.2 and
		// disables its Terrain.
		if (GetTable.GetGame ("version") == "-1") {
			test_global._a ("cyderel.ARPlay_op", "active", null);
			lightCamera.Instance.vrcamera.SetActive (true);
			lightCamera.Instance.xyzcamera.SetActive (false);
			lightCamera.Instance.uicamera.SetActive (false);
			lightCamera.Instance.main_fc.SetActive (false);
			var initObj = GameObject.Find ("ParentObj").transform.FindChild ("初始点").gameObject;
			lightCamera.Instance.vrcamera.transform.position = new Vector3 (initObj.transform.position.x,
				lightCamera.Instance.vrcamera.transform.position.y, initObj.transform.position.z);
			GameObject.Find ("diban").transform.position = new Vector3 (GameObject.Find ("diban").transform.position.x,
				GameObject.Find ("diban").transform.position.y + 0.2f, GameObject.Find ("diban").transform.position.z);
			GameObject.Find ("diban").GetComponent<Terrain> ().enabled = false;
		}
	}
	/// <summary>
	/// True when any direct node child has a first attribute containing needsave:true; it looks for
	/// node elements whatever short_xml is set to.
	/// </summary>
	public bool is_needsave_obj(XmlNode xn){
		XmlNodeList ll = xn.SelectNodes ("node");
		for (int i = 0; i < ll.Count; i++) {
			if (ll [i].Attributes [0].Value.Contains ("needsave:true")) {
				return true;
			}
		}
		return false;
	}
	public void get_image_list(string dirPath){
		dirss.Clear();
		string[] files = Directory.GetFiles (dirPath);
		foreach (string filePath in files) {
			if (File.Exists(filePath))
			{
				if (Path.GetExtension (filePath) == ".jpg" || Path.GetExtension (filePath) == ".png") {
					dirss.Add ("file://" + dirPath + Path.GetFileName (filePath));
				}
			}
		}
	}
	/// <summary>
	/// Applies one XML element to obj and then handles its child elements. Elements whose first
	/// attribute has a needsave:, uuid:, model:, synchro: or name: marker hold metadata, so they
	/// are skipped here and read by the parent's child loop below. A nonzero op turns on recursion
	/// into the children.
	/// </summary>
	void subdo(GameObject obj,XmlNode node,int op){
		if (node == null || node.Attributes == null) {
			return;
		}
		if (node.Attributes [0].Value.Contains ("needsave:")) {
			return;
		}
		if (node.Attributes [0].Value.Contains ("uuid:")) {
			return;
		}
		if (node.Attributes [0].Value.Contains ("model:")) {
			return;
		}
		if (node.Attributes [0].Value.Contains ("synchro:")) {
			return;
		}
		if (node.Attributes [0].Value.Contains ("name:")) {
			return;
		}
		if (obj != null) {
			if (short_xml) {
			} else {
				// Attributes 0 to 3 are name, tag, layer and active state. After them, attributes
				// named class0, class1 and so on each name a component, followed by its values at
				// fixed offsets. class_pos advances only on a match, so class names must be
				// numbered in order without gaps.
				int class_pos = 0;
				obj.name = node.Attributes [0].Value;
				obj.tag = node.Attributes [1].Value.ToString ();
				obj.layer = int.Parse (node.Attributes [2].Value);
				obj.SetActive(bool.Parse (node.Attributes [3].Value));

				// After each case, i is moved past the values that case read, so the loop's i++
				// lands on the next attribute.
				for (int i = 0; i < node.Attributes.Count; i++) {
					if (node.Attributes [i].Name == "class" + class_pos) {
						class_pos++;
						switch (node.Attributes [i].Value) {
						// Offsets 3 to 7 hold mute, spread, time, timeSamples and volume; offsets
						// 1 and 2 are not read. The AudioSource must already be on obj.
						case "UnityEngine.AudioSource":
							obj.GetComponent<AudioSource> ().mute = bool.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<AudioSource> ().spread = float.Parse (node.Attributes [i + 4].Value);
							obj.GetComponent<AudioSource> ().time = float.Parse (node.Attributes [i + 5].Value);
							obj.GetComponent<AudioSource> ().timeSamples = int.Parse (node.Attributes [i + 6].Value);
							obj.GetComponent<AudioSource> ().volume = float.Parse (node.Attributes [i + 7].Value);
							i += 7;
							break;
						case "MusicPlayer":
							obj.GetComponent<MusicPlayer> ().load (node.Attributes [i + 1].Value);
							i+=2;
							break;
						// Offsets 1 to 6 hold the id, the load source, shape, loop flag, trigger
						// and related object id. The video starts closed and is configured before
						// Load.
						case "VideoModel":
							obj.GetComponent<VideoModel> ().id = node.Attributes [i + 1].Value;
							obj.GetComponent<VideoModel> ().shape = (VideoShapeType)(int.Parse (node.Attributes [i + 3].Value));
							obj.GetComponent<VideoModel> ().isLoop= bool.Parse (node.Attributes [i + 4].Value);
							obj.GetComponent<VideoModel> ().trigger = (VideoTriggerType)(int.Parse (node.Attributes [i + 5].Value));
							obj.GetComponent<VideoModel> ().relationObjectID = node.Attributes [i + 6].Value;
							obj.GetComponent<VideoModel> ().isOpen = false;
							obj.GetComponent<VideoModel> ().SetVideo ();
							obj.GetComponent<VideoModel> ().Load (node.Attributes [i + 2].Value);
							i += 7;
							break;
						// MCamera takes its cameras from lightCamera and reads no values from the
						// attributes.
						case "MCamera":
							obj.AddComponent<MCamera> ().m_Camera = lightCamera.tc.GetComponent<Camera> ();
							obj.GetComponent<MCamera> ().f_Camera = lightCamera.fc.GetComponent<Camera> ();
							break;
						case "UnityEngine.Transform":
							// The saved position, rotation and scale are applied only to tagged
							// objects or to objects with one of the listed light names. Otherwise
							// the three values are skipped and the current transform is kept.
							if (!node.Attributes [1].Value.Contains ("Untagged") || node.Attributes [0].Value == "Directional" || node.Attributes [0].Value == "Point" || node.Attributes [0].Value == "Spot"||node.Attributes [0].Value == "LightObj"||node.Attributes [0].Value == "DirectionalLight"||node.Attributes [0].Value == "PointLight"||node.Attributes [0].Value == "SpotLight") {
								obj.transform.position = str_to_v (node.Attributes [i + 1].Value);
								obj.transform.localRotation = Quaternion.Euler (str_to_v (node.Attributes [i + 2].Value));
								obj.transform.localScale = str_to_v (node.Attributes [i + 3].Value);
							}
							i += 3;
							break;
						// The Light is created if absent. Nine values are then read: intensity,
						// type, enabled, bounce intensity, shadows, shadow strength, color, range
						// and spot angle.
						case "UnityEngine.Light":
							if (obj.GetComponent<Light> () == null) {
								obj.AddComponent<Light> ();
							}
							obj.GetComponent<Light> ().intensity = float.Parse (node.Attributes [i + 1].Value);
							obj.GetComponent<Light> ().type = (LightType)(int.Parse (node.Attributes [i + 2].Value));
							obj.GetComponent<Light> ().enabled = bool.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<Light> ().bounceIntensity = float.Parse (node.Attributes [i + 4].Value);
							obj.GetComponent<Light> ().shadows = (LightShadows)(int.Parse (node.Attributes [i + 5].Value));
							obj.GetComponent<Light> ().shadowStrength = float.Parse (node.Attributes [i + 6].Value);
							obj.GetComponent<Light> ().color = str_to_rgb (node.Attributes [i + 7].Value);
							obj.GetComponent<Light> ().range = float.Parse (node.Attributes [i + 8].Value);
							obj.GetComponent<Light> ().spotAngle = float.Parse (node.Attributes [i + 9].Value);
							i += 9;
							break;
						case "UnityEngine.Camera":
							// Camera settings come from offsets 1 to 11, and each restored camera
							// also gets an AudioListener and a GUILayer.
							obj.AddComponent<Camera> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							obj.GetComponent<Camera> ().cameraType = (CameraType)(int.Parse (node.Attributes [i + 2].Value));
							obj.GetComponent<Camera> ().aspect = float.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<Camera> ().backgroundColor = str_to_rgb (node.Attributes [i + 4].Value);
							obj.GetComponent<Camera> ().clearFlags = (CameraClearFlags)(int.Parse (node.Attributes [i + 5].Value));
							obj.GetComponent<Camera> ().farClipPlane = float.Parse (node.Attributes [i + 6].Value);
							obj.GetComponent<Camera> ().nearClipPlane = float.Parse (node.Attributes [i + 7].Value);
							obj.GetComponent<Camera> ().orthographic = bool.Parse (node.Attributes [i + 8].Value);
							obj.GetComponent<Camera> ().orthographicSize = float.Parse (node.Attributes [i + 9].Value);
							obj.GetComponent<Camera> ().useOcclusionCulling = bool.Parse (node.Attributes [i + 10].Value);
							obj.GetComponent<Camera> ().depth = float.Parse (node.Attributes [i + 11].Value);
							obj.AddComponent<AudioListener>();
							obj.AddComponent<GUILayer> ();
							i += 11;
							break;
						case "UnityEngine.BoxCollider":
							if (obj.GetComponent<BoxCollider> () == null) {
								obj.AddComponent<BoxCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							} else {
								obj.GetComponent<BoxCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							}
							obj.GetComponent<BoxCollider> ().center = str_to_v (node.Attributes [i + 2].Value);
							obj.GetComponent<BoxCollider> ().contactOffset = float.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<BoxCollider> ().isTrigger = bool.Parse (node.Attributes [i + 4].Value);
							obj.GetComponent<BoxCollider> ().size = str_to_v (node.Attributes [i + 5].Value);
							set_vr_ctrl(obj);
							i += 5;
							// When the template named by attribute 4 is an asset bundle prefab,
							// its BoxCollider size and center are set to match this one, adding
							// the collider if needed.
							if (GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value) != null) {
								if (GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value).gameObject.name.Contains ("_prefab.unity3d")) {
									if (GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value).GetComponent<BoxCollider> () == null) {
										GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value).gameObject.AddComponent<BoxCollider> ().size = obj.GetComponent<BoxCollider> ().size;
									} else {
										GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value).GetComponent<BoxCollider> ().size = obj.GetComponent<BoxCollider> ().size;
									}
									GameObject.Find ("ParentObjcopy").transform.Find (node.Attributes [4].Value).GetComponent<BoxCollider> ().center = obj.GetComponent<BoxCollider> ().center;
								}
							}
							break;
						case "UnityEngine.MeshCollider":
							if (obj.GetComponent<MeshCollider> () == null) {
								obj.AddComponent<MeshCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							} else {
								obj.GetComponent<MeshCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							}
							set_vr_ctrl(obj);
							obj.GetComponent<MeshCollider> ().convex = bool.Parse (node.Attributes [i + 2].Value);
							obj.GetComponent<MeshCollider> ().contactOffset = float.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<MeshCollider> ().isTrigger = bool.Parse (node.Attributes [i + 4].Value);
							i += 4;
							break;
						case "UnityEngine.CapsuleCollider":
							if (obj.GetComponent<CapsuleCollider> () == null) {
								obj.AddComponent<CapsuleCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							} else {
								obj.GetComponent<CapsuleCollider> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							}
							set_vr_ctrl(obj);
							obj.GetComponent<CapsuleCollider> ().center = str_to_v (node.Attributes [i + 2].Value);
							obj.GetComponent<CapsuleCollider> ().contactOffset = float.Parse (node.Attributes [i + 3].Value);
							obj.GetComponent<CapsuleCollider> ().isTrigger = bool.Parse (node.Attributes [i + 4].Value);
							i += 4;
							break;
						// A newly added MeshRenderer gets a fresh material with a named shader; an
						// existing renderer keeps its materials.
						case "UnityEngine.MeshRenderer":
							if (obj.GetComponent<MeshRenderer> ()) {
								obj.GetComponent<MeshRenderer> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
							} else {
								obj.AddComponent<MeshRenderer> ().enabled = bool.Parse (node.Attributes [i + 1].Value);
								obj.GetComponent<MeshRenderer> ().material = new Material (Shader.Find ("Standard (Specular setup)2"));
							}
							set_vr_ctrl(obj);
							// Each of the arry_len materials takes six attributes starting at
							// i+3+j*6: emission color, specular color or metallic value,
							// glossiness, texture name, main color, and a sixth that is not read
							// here. det steps through the offsets inside one group.
							int arry_len = int.Parse (node.Attributes [i + 2].Value);

							for (int j = 0; j < arry_len; j++) {
								int det = 0;
								Material material = obj.transform.GetComponent<MeshRenderer> ().materials [j];
								material.SetColor ("_EmissionColor", new Color (str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).r, str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).g, str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).b));	
								material.EnableKeyword ("_EMISSION");
								det++;
								// The second slot is a specular color if its attribute name
								// contains _SpecColor; otherwise it is a metallic value, set only
								// when it parses as a number.
								if (node.Attributes [i + 3 + (j * 6) + det].Name.Contains ("_SpecColor")) {
									material.SetColor ("_SpecColor", new Color (str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).r, str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).g, str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value).b));
								} else {
									float ss = 0;
									if (float.TryParse (node.Attributes [i + 3 + (j * 6) + det].Value, out ss)) {
										material.SetFloat ("_Metallic", float.Parse (node.Attributes [i + 3 + (j * 6) + det].Value));
									}
								}
								det++;
								if (node.Attributes [i + 3 + (j * 6) + det].Value != null) {
									material.SetFloat ("_Glossiness", float.Parse (node.Attributes [i + 3 + (j * 6) + det].Value));
								}
								det++;
								// A texture name ending in _textured is matched, without that
								// suffix, against the file URLs in dirs. A match sets the main
								// texture, records its paths in NeedJson, and renames the texture
								// to the saved name with the suffix.
								if (node.Attributes [i + 3 + (j * 6) + det].Value.Contains ("_textured")) {
									for (int b = 0; b < dirs.Count; b++) {
										if (dirs [b].name == "file://"+StartScript.WindowsToIOS(all_Path)+@"Texture\"+node.Attributes [i + 3 + (j * 6) + det].Value.Replace("_textured",string.Empty)) {
											material.SetTexture ("_MainTex",dirs [b].td);
											NeedJson.Instance.SetPathList (dirs [b].name.Replace("file://"+StartScript.WindowsToIOS(all_Path),string.Empty), dirs [b].name.Replace("file://"+StartScript.WindowsToIOS(EditProjectUI.btn_path),string.Empty));
											material.mainTexture.name = node.Attributes [i + 3 + (j * 6) + det].Value;
										}
									}
								}
								det++;
								material.SetColor ("_Color",str_to_rgb (node.Attributes [i + 3 + (j * 6) + det].Value));
								// A main color with alpha below one switches the material to
								// premultiplied transparency: blend One and OneMinusSrcAlpha, no
								// depth write, render queue 3000. A textured material is exempt
								// when its texture name contains yun_shadow_.
								if (material.color.a < 1 && material.mainTexture != null && !material.mainTexture.name.Contains ("yun_shadow_") || material.color.a < 1 && material.mainTexture == null) {
									material.EnableKeyword ("_EMISSION");
									material.SetFloat ("_Mode", 3);
									material.SetInt ("_SrcBlend", 1);
									material.SetInt ("_DstBlend", 10);
									material.SetInt ("_ZWrite", 0);
									material.DisableKeyword ("_ALPHATEST_ON");
									material.DisableKeyword ("_ALPHABLEND_ON");
									material.EnableKeyword ("_ALPHAPREMULTIPLY_ON");
									material.renderQueue = 3000;
								}
								// Emission counts as on when its grayscale exceeds 0.1/255. If the
								// material takes part in realtime or baked emissive lighting,
								// EmissiveIsBlack is set exactly when emission is off.
								bool emissive = material.GetColor ("_EmissionColor").grayscale > (0.1f / 255.0f);
								MaterialGlobalIlluminationFlags flags = material.globalIlluminationFlags;
								if ((flags & (MaterialGlobalIlluminationFlags.RealtimeEmissive | MaterialGlobalIlluminationFlags.BakedEmissive)) != 0) {
									flags &= ~MaterialGlobalIlluminationFlags.EmissiveIsBlack;
									if (!emissive)
										flags |= MaterialGlobalIlluminationFlags.EmissiveIsBlack;

									material.globalIlluminationFlags = flags;
								}
							}
							// Skips the count attribute and all material groups: with arry_len 2,
							// i moves from the class attribute to i+14, and the loop's i++ then
							// reaches i+15, the first attribute after the groups.
							i = i + 2 + 6 * arry_len;
							break;
						// Reads alignment, font size, anchor, font name, font style, text and
						// color from offsets 1 to 7. In version -1 the text also becomes grabbable
						// unless it has a Whirlygig component.
						case "UnityEngine.TextMesh":
							if (obj.GetComponent<TextMesh> () == null) {
								obj.AddComponent<TextMesh> ().alignment = (TextAlignment)(int.Parse (node.Attributes [i + 1].Value));
							} else {
								obj.GetComponent<TextMesh> ().alignment = (TextAlignment)(int.Parse (node.Attributes [i + 1].Value));
							}
							if (GetTable.GetGame ("version") == "-1") {
								if (obj.GetComponent<Whirlygig> () == null) {
									obj.AddComponent<vrcontrol>();
									obj.GetComponent<vrcontrol>().isDroppable=true;
									obj.GetComponent<vrcontrol>().isUsable=true;
									obj.GetComponent<vrcontrol>().holdButtonToUse=true;
									obj.GetComponent<vrcontrol>().pointerActivatesUseAction=true;
									obj.AddComponent<Rigidbody>().useGravity=false;
									obj.GetComponent<Rigidbody> ().isKinematic = true;
								}
							}
							obj.GetComponent<TextMesh> ().fontSize = int.Parse (node.Attributes [i + 2].Value);
							obj.GetComponent<TextMesh> ().anchor = (TextAnchor)(int.Parse (node.Attributes [i + 3].Value));
							obj.GetComponent<TextMesh> ().font.name = node.Attributes [i + 4].Value;
							obj.GetComponent<TextMesh> ().fontStyle = (FontStyle)(int.Parse (node.Attributes [i + 5].Value));
							obj.GetComponent<TextMesh> ().text = node.Attributes [i + 6].Value;
							obj.GetComponent<TextMesh> ().color = new Color (str_to_rgb (node.Attributes [i + 7].Value).r, str_to_rgb (node.Attributes [i + 7].Value).g, str_to_rgb (node.Attributes [i + 7].Value).b, str_to_rgb (node.Attributes [i + 7].Value).a);
							i += 6;
							break;
						}
					}
				}
			}
			// Tells go_sub that this object's values are in place; this runs only when obj is not
			// null.
			isBo = true;
		}
		XmlNodeList xnl;
		if(short_xml) {
			xnl = node.SelectNodes ("noe");
		}else{
			xnl = node.SelectNodes ("node");
		}
		GameObject go=null;
		// A model field on obj, read from a child named model:..., picks the first branch. In both
		// branches, model elements are cloned and tagged with model, name and needsave values, and
		// metadata elements are written onto obj. Any other element maps to a child object that
		// the recursive call fills in.
		if (obj && get_field_value(obj,"model") != string.Empty && get_field_value(obj,"model") != null) {
			for (int i = 0; i < xnl.Count; i++) {
				if (xnl [i].Attributes [4].Name == "model") {
					go = Instantiate (GameObject.Find ("ParentObjcopy").transform.FindChild (xnl [i].Attributes [4].Value).gameObject);
					loop_obj (go, true);
					StartScript.insert_value (go,"model",xnl[i].Attributes [4].Value);
					StartScript.insert_value (go,"name",xnl[i].Attributes [5].Value);
					StartScript.insert_value (go,"needsave","true");
					ParentObj.Instance.SetParent (obj, go);
				}else if(is_needsave_obj(xnl [i])){
					StartScript.insert_value (obj,"needsave","true");
				}else if(xnl [i].Attributes [0].Value.Contains ("model:")){
					StartScript.insert_value (obj,"model",xnl[i].Attributes [0].Value.Replace("model:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("uuid:")){
					StartScript.insert_value (obj,"uuid",xnl[i].Attributes [0].Value.Replace("uuid:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("synchro:")){
					StartScript.insert_value (obj,"synchro",xnl[i].Attributes [0].Value.Replace("synchro:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("name:")){
					bool bo = false;
					// A name entry is written only if obj has no child whose name already holds a
					// name: pair.
					foreach (Transform tran in obj.transform) {
						if (tran.name.Contains ("name:")) {
							bo = true;
							break;
						}
					}
					if (!bo) {
						StartScript.insert_value (obj, "name", xnl [i].Attributes [0].Value.Replace ("name:", string.Empty));
					}
				}else {
					// Plain elements map to obj's child at the same index, so the XML child order
					// must match the object's children.
					go = obj.transform.GetChild (i).gameObject;
				}
				if (op != 0) {
					subdo (go, xnl [i],1);
				}
			}
		} else {
			for (int i = 0; i < xnl.Count; i++) {
				// Unlike the first branch, the clone is placed under obj by its transform before
				// SetParent, and loop_obj runs after the values are stored.
				if (xnl [i].Attributes [4].Name == "model") {
					go = Instantiate (GameObject.Find ("ParentObjcopy").transform.FindChild (xnl [i].Attributes [4].Value).gameObject);
					go.transform.parent = obj.transform;
					StartScript.insert_value (go,"model",xnl[i].Attributes [4].Value);
					StartScript.insert_value (go,"name",xnl[i].Attributes [5].Value);
					StartScript.insert_value (go,"needsave","true");
					loop_obj (go, true);
					ParentObj.Instance.SetParent (obj, go);
				}else if(is_needsave_obj(xnl [i])){
					StartScript.insert_value (obj,"needsave","true");
				}else if(xnl [i].Attributes [0].Value.Contains ("model:")){
					StartScript.insert_value (obj,"model",xnl[i].Attributes [0].Value.Replace("model:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("uuid:")){
					StartScript.insert_value (obj,"uuid",xnl[i].Attributes [0].Value.Replace("uuid:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("synchro:")){
					StartScript.insert_value (obj,"synchro",xnl[i].Attributes [0].Value.Replace("synchro:",string.Empty));
				}else if(xnl [i].Attributes [0].Value.Contains ("name:")){
					bool bo = false;
					foreach (Transform tran in obj.transform) {
						if (tran.name.Contains ("name:")) {
							bo = true;
							break;
						}
					}
					if (!bo) {
						StartScript.insert_value (obj, "name", xnl [i].Attributes [0].Value.Replace ("name:", string.Empty));
					}
				}else {
					// Plain elements reuse a child of obj whose name equals the element's first
					// attribute; otherwise a new empty child is made under obj for the recursion
					// to fill.
					GameObject nullObj=null;
					if (obj != null) {
						for (int j = 0; j < obj.transform.childCount; j++) {
							if (obj.transform.GetChild (j).name == xnl[i].Attributes [0].Value.Replace ("name:", string.Empty)) {
								nullObj = obj.transform.GetChild (j).gameObject;
								break;
							}
						}
					}
					if (nullObj != null) {
						go = nullObj;
					} else {
						go = new GameObject ();
						go.transform.parent = obj.transform;
					}
				}
				if (op != 0) {
					subdo (go, xnl [i],1);
				}
			}
		}
	}
	/// <summary>
	/// First loading phase. Loads the textures in dirss, reads root/modellist, and makes a template
	/// under ParentObjcopy for each entry. .obj files go through the OBJ loader, and asset bundles
	/// come from the ABModel or Particle folders. It ends by setting now_status to on_download so
	/// Update can start go_sub.
	/// </summary>
	public IEnumerator download_methd(){
		done_list.Clear ();
		int done = 0;
		//加载界面开始
		loading_bar.transform.localScale = Vector3.one;
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在处理";
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader").GetComponent<DOTweenAnimation> ().DOPlayForward ();
		yield return new WaitForSeconds (1);
		//加载文件图片
		for (int i=0;i<dirss.Count;i++){
			WWW www = new WWW (dirss[i]);
			yield return www;
			if (www.error == null) {
				done++;
				dirs.Add (new texture_struct(dirss[i], www.texture));
			} else {
				Debug.Log (www.error);
			}
		}
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在加载图片资源";
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value = 0;
		yield return 1;
		// done counts only loads without an error, so this waits for that count to reach the
		// number of URLs.
		while (done != dirss.Count) {
			yield return new WaitForFixedUpdate ();
		}
		//加载界面状态更新
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text> ().text = "正在解析XML";
		loading_bar.transform.FindChild ("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider> ().value = 0.1f;
		yield return 1;
		//解析xml
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load (path);
		XmlNodeList xnl = xmlDoc.SelectNodes ("root/modellist");
		//判断是否加载模型并加载
		int counts = 0;
		// Counts the .obj entries, yielding a frame for each one found.
		for (int i = 0; i < xnl.Count; i++) {
			if (xnl [i].Attributes [0].Value.Contains (".obj")) {
				counts++;
				yield return 1;
			}
		}
		download_list_count=counts;
		// With no .obj entries, the status goes straight to on_download and the coroutine stops
		// before the loading loop below.
		if (download_list_count > 0) {
			now_status = download_status.begindownload;
		} else {
			now_status = download_status.on_download;
			yield break;
		}
		for (int i = 0; i < xnl.Count; i++) {
			if (xnl [i].Attributes [0].Value.Contains (".obj")) {
				// A template with this name already under ParentObjcopy is reused and counted as
				// done; otherwise an OBJ loader object is created, and its callback adds the
				// loaded object to done_list.
				Transform ts = GameObject.Find ("ParentObjcopy").transform.FindChild (xnl[i].Attributes[0].Value);
				if (ts != null) { 
					download_list_count--;
					if (!done_list.Contains (ts.gameObject)) {
						done_list.Add (ts.gameObject);
					}
				} else {
					GameObject objs = new GameObject ();
					objs.transform.SetParent (GameObject.Find ("ParentObjcopy").transform);
					objs.name = xnl [i].Attributes [0].Value;
					// The model path is all_Path, then Model, then the entry name without .obj as
					// a folder, then the entry name.
					objs.AddComponent<OBJ> ().objPath = all_Path + @"Model/" + xnl [i].Attributes [0].Value.Replace (".obj",string.Empty) + "/" + xnl [i].Attributes [0].Value;
					objs.GetComponent<OBJ> ().usemultobj = true;
					objs.GetComponent<OBJ> ().go_load (obj => done_list.Add (obj));
				}
			} else if (xnl [i].Attributes [0].Value.IndexOf (".unity3d")>0) {
				if (Directory.Exists (StartScript.WindowsToIOS(all_Path) + @"ABModel\" + xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty))) {
					if (xnl [i].Attributes [0].Value.Contains ("_prefab.unity3d")) {
						WWW www = new WWW ("file://" + StartScript.WindowsToIOS(all_Path) + @"ABModel\" + xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty) 
							+ @"\" + xnl [i].Attributes [0].Value);
						yield return www;
						if (!all_assetbu.Contains (www.assetBundle)) {
							all_assetbu.Add (www.assetBundle);
						}
						// The bundle asset name is the entry name without _prefab.unity3d. The
						// instance is kept as a hidden template with zero scale, tag Fbx and layer
						// 8, and is named after the entry so go_sub can find it.
						GameObject objs = Instantiate (www.assetBundle.LoadAsset (xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty))) as GameObject;
						objs.transform.parent = GameObject.Find ("ParentObjcopy").transform;
						objs.name = xnl [i].Attributes [0].Value;
						objs.tag = "Fbx";
						objs.layer = 8;
						objs.transform.localScale = Vector3.zero;
						objs.AddComponent<fbxObj> ().path = StartScript.WindowsToIOS(all_Path) + @"ABModel\" + xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty) 
							+ @"\" + xnl [i].Attributes [0].Value;
						// productId takes the first path that NeedJson returns for the model name.
						objs.GetComponent<fbxObj> ().productId = NeedJson.Instance.GetNoisyPathList(xnl[i].Attributes[0].Value.Replace ("_prefab.unity3d", string.Empty))[0];
						www.Dispose ();
						yield return objs;
					}
				} else if(Directory.Exists (StartScript.WindowsToIOS(all_Path) + @"Particle\" + xnl [i].Attributes [0].Value.Replace ("_particle.unity3d", string.Empty)) ||
					Directory.Exists (StartScript.WindowsToIOS(all_Path) + @"Particle\" + xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty))){
					GameObject objs=null;
					WWW www;
					if (xnl[i].Attributes[0].Value.Contains("_particle.unity3d")) {
						 www = new WWW ("file://" + StartScript.WindowsToIOS(all_Path) + @"Particle\" + xnl [i].Attributes [0].Value.Replace ("_particle.unity3d", string.Empty) 
							+ @"\" + xnl [i].Attributes [0].Value);
						yield return www;
						if (www.error == null && !all_assetbu.Contains (www.assetBundle)) {
							all_assetbu.Add (www.assetBundle);
						}
						 objs = Instantiate (www.assetBundle.LoadAsset (xnl [i].Attributes [0].Value.Replace ("_particle.unity3d", string.Empty))) as GameObject;
					} else if(xnl [i].Attributes [0].Value.Contains ("_prefab.unity3d")) {
						 www = new WWW ("file://" + StartScript.WindowsToIOS(all_Path) + @"Particle\" + xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty) 
							+ @"\" + xnl [i].Attributes [0].Value);
						yield return www;
						if (www.error == null && !all_assetbu.Contains (www.assetBundle)) {
							all_assetbu.Add (www.assetBundle);
						}
						 objs = Instantiate (www.assetBundle.LoadAsset (xnl [i].Attributes [0].Value.Replace ("_prefab.unity3d", string.Empty))) as GameObject;
					}
					objs.transform.parent = GameObject.Find ("ParentObjcopy").transform;
					// Particle templates get a child from the particle/particle resource,
					// flattened to 0.01 on z, and stay inactive until cloned.
					GameObject goObj = Instantiate (Resources.Load<GameObject> ("particle/particle"));
					goObj.transform.parent = objs.transform;
					goObj.transform.localPosition = Vector3.zero;
					goObj.transform.localScale = new Vector3 (1, 1, 0.01f);
					objs.name = xnl [i].Attributes [0].Value;
					objs.tag = "particle";
					objs.layer = 8;
					objs.SetActive (false);
					yield return objs;
				}
			}
		}
		now_status = download_status.on_download;
	}
	/// <summary>
	/// Plays the xml_to_scene object's tween forward with a loading message, then waits one second.
	/// </summary>
	public IEnumerator show(){
		GameObject.Find ("xml_to_scene").GetComponent<DOTweenAnimation> ().DOPlayForward ();
		GameObject.Find ("xml_to_scene").transform.FindChild("ProgressBarUI_xml_loader/Text").GetComponent<Text>().text="正在加载...";
		yield return new WaitForSeconds (1);
	}
	/// <summary>
	/// Reverse of show: waits, sets the done text, reverses the tween, restores the bar's scale,
	/// and deactivates through reflection.
	/// </summary>
	public IEnumerator hide(){
		yield return new WaitForSeconds (1);
		GameObject.Find ("xml_to_scene").transform.FindChild("ProgressBarUI_xml_loader/Text").GetComponent<Text>().text="加载完成...";
		GameObject.Find ("xml_to_scene").GetComponent<DOTweenAnimation> ().DOPlayBackwards ();
		yield return new WaitForSeconds (1);
		loading_bar.transform.localScale = Vector3.one;
		yield return new WaitForSeconds (1);
		_a ("cyderel.xml_to_scene_op", "inactive", null);
	}
	/// <summary>
	/// Moving to end_download before starting go_sub makes sure the coroutine starts once and not
	/// again on the next frame.
	/// </summary>
	void Update(){
		if (now_status == download_status.on_download) {
			if (download_list_count <= 0) {
				now_status = download_status.end_download;
				StartCoroutine (go_sub ());
			}
		}
		if (now_status == download_status.end_setting) {
			now_status = download_status.idel;
		}
	}
	/// <summary>
	/// Reload path used when Hitinfo is already initialised. Templates under ParentObjcopy become
	/// done_list; the current scene and its hierarchy UI entries are destroyed, and timers stop.
	/// Textures are reloaded by waiting on each request in place. Setting on_download with a zero
	/// count makes Update start go_sub on the next frame.
	/// </summary>
	public void SetDownload(){
		done_list.Clear();
		update_copyobj ();
		foreach (Transform t in parentObj.transform) {
			Destroy (t.gameObject);
		}
		StartCoroutine(DestroyIE());
		CommonComponent.TimerController.StopAllTimers();
		foreach (var temp in HierarchyUI.Instance.onObjList) {
			foreach (var g in temp.ButList) {
				Destroy (g);
			}
			Destroy (temp.GridObj);
			Destroy (temp.PareObj);
		}
		now_status = download_status.idel;
		HierarchyUI.Instance.onObjList.Clear ();
		now_status = download_status.on_download;
		download_list_count = 0;
		int done = 0;
		for (int i=0;i<dirss.Count;i++){
			WWW www = new WWW (dirss[i]);
			while (!www.isDone) {
			}
			dirs.Add (new texture_struct(dirss[i], www.texture));
			done++;
		}
	}
	/// <summary>
	/// Destroys the rotateCenter objects one per frame. The frame wait is needed because Destroy
	/// takes effect at the end of the frame, and until then Find would return the same object.
	/// </summary>
	private IEnumerator DestroyIE(){
		while (null != GameObject.Find ("rotateCenter")) {
			Destroy (GameObject.Find ("rotateCenter").gameObject);
			yield return 1;
		}
		yield return 1;
	}
}
