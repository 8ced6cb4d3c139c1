/*
 * Runs a color-editing panel. SetColor binds a preview Image for RGB, an Image whose fillAmount
 * holds alpha, a target object, a type string and a Material, then loads their values into paired
 * sliders and input fields and shows the panel. Input fields take 0–255 (smoothness 0–1) and drive
 * the sliders. Slider listeners write the value back as text and update the preview or the
 * material's specular, smoothness and emission. R, G, B and alpha changes end in Set, which copies
 * the color onto a TextMesh, the material or a Light. SetColorToMtl writes the color into the
 * matching .mtl file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Globalization;

public class ColorUI : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so callers can reach the panel once it has been created.
	/// </summary>
	public static ColorUI Instance;
	private GameObject parentGO;
	private GameObject obj;

	/// <summary>
	/// Scratch value shared by every input-field parse handler.
	/// </summary>
	private float flo;
	private Image ima;
	private Image aima;
	private Material mat;

	private Button closeButton;

	private Slider rSlider;
	private Slider gSlider;
	private Slider bSlider;
	private Slider aSlider;

	private Slider specularSlider;
	private Slider smoothnessSlider;
	private Slider rEmissionSlider;
	private Slider gEmissionSlider;
	private Slider bEmissionSlider;

	private InputField rInputField;
	private InputField gInputField;
	private InputField bInputField;
	private InputField aInputField;

	private InputField specularInputField;
	private InputField smoothnessInputField;
	private InputField rEmissionInputField;
	private InputField gEmissionInputField;
	private InputField bEmissionInputField;

	/// <summary>
	/// Chosen by SetColor; Set switches on it ("text", "material" or "light").
	/// </summary>
	string typString;

	void Awake()            //创建时调用一次
    {
		//物体
		parentGO = gameObject;

		//取所有的组件
		closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();

		// These child paths must exist under this object, since Find returns null for a missing
		// child.
		rSlider = parentGO.transform.Find("R/Slider").GetComponent<Slider>();
		gSlider = parentGO.transform.Find("G/Slider").GetComponent<Slider>();
		bSlider = parentGO.transform.Find("B/Slider").GetComponent<Slider>();
		aSlider = parentGO.transform.Find("A/Slider").GetComponent<Slider>();

		specularSlider = parentGO.transform.Find("Specular/Slider").GetComponent<Slider>();
		smoothnessSlider = parentGO.transform.Find("Smoothness/Slider").GetComponent<Slider>();
		rEmissionSlider = parentGO.transform.Find("REmission/Slider").GetComponent<Slider>();
		gEmissionSlider = parentGO.transform.Find("GEmission/Slider").GetComponent<Slider>();
		bEmissionSlider = parentGO.transform.Find("BEmission/Slider").GetComponent<Slider>();


		rInputField = parentGO.transform.Find("R/InputField").GetComponent<InputField>();
		gInputField = parentGO.transform.Find("G/InputField").GetComponent<InputField>();
		bInputField = parentGO.transform.Find("B/InputField").GetComponent<InputField>();
		aInputField = parentGO.transform.Find("A/InputField").GetComponent<InputField>();

		specularInputField = parentGO.transform.Find("Specular/InputField").GetComponent<InputField>();
		smoothnessInputField = parentGO.transform.Find("Smoothness/InputField").GetComponent<InputField>();
		rEmissionInputField = parentGO.transform.Find("REmission/InputField").GetComponent<InputField>();
		gEmissionInputField = parentGO.transform.Find("GEmission/InputField").GetComponent<InputField>();
		bEmissionInputField = parentGO.transform.Find("BEmission/InputField").GetComponent<InputField>();

		Instance = GetComponent<ColorUI>();


		// Start, and so every listener below, runs only once the object is active. The first
		// SetColor therefore fills the controls before any handler is attached.
		parentGO.SetActive (false);
	}

	void Start()            //创建时调用一次
	{

		//按钮
		closeButton.onClick.AddListener(()=>{
            parentGO.SetActive (false);
		});


		//输入框值改变时调用
		rInputField.onValueChanged.AddListener((string var) => {

			// Any parsed value up to 255 is scaled to the 0–1 slider, e.g. "128" gives about
			// 0.502. Setting the slider runs its listener, which updates ima.color first, so Set
			// reads the new color. Text that fails to parse loses its last character and fires
			// this handler again, so "12x" becomes "12". An emptied field becomes "0".
			if(float.TryParse(rInputField.text,out flo) && flo <= 255)
			{
				rSlider.value = flo/255;
				Set(typString);
			}
			else if(rInputField.text.Length >= 1)
			{
                rInputField.text = rInputField.text.Substring(0, rInputField.text.Length - 1);
			}
			else
			{
				rInputField.text = "0";
			}


		});

		gInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(gInputField.text,out flo) && flo <= 255)
			{
				gSlider.value = flo/255;
				Set(typString);
			}
			else if(gInputField.text.Length >= 1)
			{
                gInputField.text = gInputField.text.Substring(0, gInputField.text.Length - 1);
			}
			else
			{
				gInputField.text = "0";
			}

		});

		bInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(bInputField.text,out flo) && flo <= 255)
			{
				bSlider.value = flo/255;
				Set(typString);
			}
			else if(bInputField.text.Length >= 1)
			{
                bInputField.text = bInputField.text.Substring(0, bInputField.text.Length - 1);
			}
			else
			{
				bInputField.text = "0";
			}
		});



		// Specular, smoothness and emission inputs only move their sliders. The slider listeners
		// change the material, and Set is not called.
		specularInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(specularInputField.text,out flo) && flo <= 255)
			{
				specularSlider.value = flo/255;
			}
			else if(specularInputField.text.Length >= 1)
			{
                specularInputField.text = specularInputField.text.Substring(0, specularInputField.text.Length - 1);
			}
			else
			{
				specularInputField.text = "0";
			}
		});


		smoothnessInputField.onValueChanged.AddListener((string var) => {
			// Smoothness is typed on the slider's own 0–1 scale, so it is not divided by 255.
			if(float.TryParse(smoothnessInputField.text,out flo) && flo <= 1)
			{
				smoothnessSlider.value = flo;
			}
			else if(smoothnessInputField.text.Length >= 1)
			{
                smoothnessInputField.text = smoothnessInputField.text.Substring(0, smoothnessInputField.text.Length - 1);
			}
			else
			{
				smoothnessInputField.text = "0";
			}

		});


		rEmissionInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(rEmissionInputField.text,out flo) && flo <= 255)
			{
				rEmissionSlider.value = flo/255;
			}
			else if(rEmissionInputField.text.Length >= 1)
			{
                rEmissionInputField.text = rEmissionInputField.text.Substring(0, rEmissionInputField.text.Length - 1);
			}
			else
			{
				rEmissionInputField.text = "0";
			}

		});

		gEmissionInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(gEmissionInputField.text,out flo) && flo <= 255)
			{
				gEmissionSlider.value = flo/255;
			}
			else if(gEmissionInputField.text.Length >= 1)
			{
                gEmissionInputField.text = gEmissionInputField.text.Substring(0, gEmissionInputField.text.Length - 1);
			}
			else
			{
				gEmissionInputField.text = "0";
			}

		});

		bEmissionInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(bEmissionInputField.text,out flo) && flo <= 255)
			{
				bEmissionSlider.value = flo/255;
			}
			else if(bEmissionInputField.text.Length >= 1)
			{
                bEmissionInputField.text = bEmissionInputField.text.Substring(0, bEmissionInputField.text.Length - 1);
			}
			else
			{
				bEmissionInputField.text = "0";
			}

		});

		aInputField.onValueChanged.AddListener((string var) => {
			if(float.TryParse(aInputField.text,out flo) && flo <= 255)
			{
				// Before alpha is applied, the material is switched to the Standard shader's
				// Transparent mode: mode 3, premultiplied blending One / OneMinusSrcAlpha, no
				// depth writes and render queue 3000.
				mat.SetFloat("_Mode",3);
				mat.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
				mat.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				mat.SetInt("_ZWrite", 0);
				mat.DisableKeyword("_ALPHATEST_ON");
				mat.DisableKeyword("_ALPHABLEND_ON");
				mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
				mat.renderQueue = 3000;

				// Emission counts as present when its grayscale exceeds 0.1/255. If the material
				// has realtime or baked emissive GI, EmissiveIsBlack is set only when there is no
				// emission.
				bool emission = mat.GetColor ("_EmissionColor").grayscale > 0.1f / 255.0f;
				MaterialGlobalIlluminationFlags materialGIFlags = mat.globalIlluminationFlags;
				if ((materialGIFlags & (MaterialGlobalIlluminationFlags.RealtimeEmissive | MaterialGlobalIlluminationFlags.BakedEmissive)) != 0)
				{
					materialGIFlags &= ~MaterialGlobalIlluminationFlags.EmissiveIsBlack;
					if (!emission)
						materialGIFlags |= MaterialGlobalIlluminationFlags.EmissiveIsBlack;

					mat.globalIlluminationFlags = materialGIFlags;
				}

				// Alpha is kept in aima.fillAmount as well as in the slider, because Set and
				// SetColorToMtl read alpha from aima.
				aima.fillAmount = flo/255;
				aSlider.value = flo/255;
				Set(typString);
			}
			else if(aInputField.text.Length >= 1)
			{
                aInputField.text = aInputField.text.Substring(0, aInputField.text.Length - 1);
			}
			else
			{
				aInputField.text = "0";
			}
		});



		//Slider值改变时调用
		rSlider.onValueChanged.AddListener((float var) => {

			// The preview color is rebuilt from all four sliders, so a change to one channel keeps
			// the other three.
			ima.color = new Color(rSlider.value,gSlider.value,bSlider.value,aSlider.value);


			// Writes the value back on the 0–255 scale. This re-runs the input handler, which sets
			// the slider to the value it already holds.
			rInputField.text = (rSlider.value*255f).ToString();



		});

		gSlider.onValueChanged.AddListener((float var) => {

			ima.color = new Color(rSlider.value,gSlider.value,bSlider.value,aSlider.value);


			gInputField.text = (gSlider.value*255f).ToString();

		});

		bSlider.onValueChanged.AddListener((float var) => {
			ima.color = new Color(rSlider.value,gSlider.value,bSlider.value,aSlider.value);

			bInputField.text = (bSlider.value*255f).ToString();


		});

		aSlider.onValueChanged.AddListener((float var) => {
			// The alpha slider changes only aima and the text. The text change runs the alpha
			// input handler, which applies transparency and calls Set.
			aima.fillAmount = aSlider.value;


			aInputField.text = (aSlider.value*255f).ToString();


		});




		specularSlider.onValueChanged.AddListener((float var) => {
			
			// The emission keyword is enabled on each specular, smoothness or emission change, so
			// emission stays switched on in the material.
			mat.EnableKeyword ("_EMISSION");

			// Specular is one gray level in all three channels. SetColor reads it back from the
			// green channel.
			mat.SetColor("_SpecColor",new Color(specularSlider.value,specularSlider.value,specularSlider.value));
			specularInputField.text = (specularSlider.value*255f).ToString();



		});

		smoothnessSlider.onValueChanged.AddListener((float var) => {

			mat.EnableKeyword ("_EMISSION");

			mat.SetFloat("_Glossiness",smoothnessSlider.value);
			smoothnessInputField.text = (smoothnessSlider.value).ToString();



		});

		rEmissionSlider.onValueChanged.AddListener((float var) => {

			mat.EnableKeyword ("_EMISSION");

			// Each emission slider replaces one channel and keeps the other two from the
			// material's current emission color.
			mat.SetColor("_EmissionColor",new Color(rEmissionSlider.value,mat.GetColor("_EmissionColor").g,mat.GetColor("_EmissionColor").b));
			rEmissionInputField.text = (rEmissionSlider.value*255f).ToString();



		});

		gEmissionSlider.onValueChanged.AddListener((float var) => {

			mat.EnableKeyword ("_EMISSION");

			mat.SetColor("_EmissionColor",new Color(mat.GetColor("_EmissionColor").r,gEmissionSlider.value,mat.GetColor("_EmissionColor").b));
			gEmissionInputField.text = (gEmissionSlider.value*255f).ToString();



		});

		bEmissionSlider.onValueChanged.AddListener((float var) => {

			mat.EnableKeyword ("_EMISSION");

			mat.SetColor("_EmissionColor",new Color(mat.GetColor("_EmissionColor").r,mat.GetColor("_EmissionColor").g,bEmissionSlider.value));
			bEmissionInputField.text = (bEmissionSlider.value*255f).ToString();

		});

	}

	void Update()           // 每帧调用一次
	{

	}

	//设置颜色
	public void SetColor(Image _ima,Image _aima,GameObject go,string typ,Material _mat)
	{
		obj = null;
		typString = null;
		ima = null;
		aima = null;
		mat = null;

		obj = go;
		typString = typ;
		ima = _ima;
		aima = _aima;
		mat = _mat;

		if(_mat != null && _mat.shader == Shader.Find ("Standard (Specular setup)2")) 
		{
			aSlider.interactable = true;
			aInputField.interactable = true;

			specularInputField.interactable = true;
			specularSlider.interactable = true;

			smoothnessInputField.interactable = true;
			smoothnessSlider.interactable = true;

			rEmissionInputField.interactable = true;
			rEmissionSlider.interactable = true;

			gEmissionInputField.interactable = true;
			gEmissionSlider.interactable = true;

			bEmissionInputField.interactable = true;
			bEmissionSlider.interactable = true;

			// Alpha is shown with two decimals, e.g. fillAmount 0.5 gives "127.50".
			aInputField.text = (_aima.fillAmount*255f).ToString("#0.00");
			aSlider.value = _aima.fillAmount;

			_mat.EnableKeyword ("_EMISSION");

			specularSlider.value = _mat.GetColor("_SpecColor").g;
			specularInputField.text = (_mat.GetColor("_SpecColor").g*255f).ToString("#0.00");

			smoothnessSlider.value = _mat.GetFloat("_Glossiness");
			smoothnessInputField.text = _mat.GetFloat("_Glossiness").ToString("#0.00");

			rEmissionSlider.value = _mat.GetColor("_EmissionColor").r;
			rEmissionInputField.text = (_mat.GetColor("_EmissionColor").r*255f).ToString("#0.00");

			gEmissionSlider.value = _mat.GetColor("_EmissionColor").g;
			gEmissionInputField.text = (_mat.GetColor("_EmissionColor").g*255f).ToString("#0.00");

			bEmissionSlider.value = _mat.GetColor("_EmissionColor").b;
			bEmissionInputField.text = (_mat.GetColor("_EmissionColor").b*255f).ToString("#0.00");
		}
		else
		{
			if(_mat != null)
			{
				aSlider.interactable = true;
				aInputField.interactable = true;

				aInputField.text = (_aima.fillAmount*255f).ToString("#0.00");
				aSlider.value = _aima.fillAmount;
			}
			else
			{
				aSlider.interactable = false;
				aInputField.interactable = false;

				aInputField.text = (255f).ToString("#0.00");
				aSlider.value = 1f;
			}



			specularSlider.value = 1;
			specularInputField.text = 255.ToString("#0.00");

			smoothnessSlider.value = 1;
			smoothnessInputField.text = 1.ToString("#0.00");

			rEmissionSlider.value = 1;
			rEmissionInputField.text = 255.ToString("#0.00");

			gEmissionSlider.value = 1;
			gEmissionInputField.text = 255.ToString("#0.00");

			bEmissionSlider.value = 1;
			bEmissionInputField.text = 255.ToString("#0.00");

			specularInputField.interactable = false;
			specularSlider.interactable = false;

			smoothnessInputField.interactable = false;
			smoothnessSlider.interactable = false;

			rEmissionInputField.interactable = false;
			rEmissionSlider.interactable = false;

			gEmissionInputField.interactable = false;
			gEmissionSlider.interactable = false;

			bEmissionInputField.interactable = false;
			bEmissionSlider.interactable = false;
		}



		rInputField.text = (_ima.color.r*255f).ToString("#0.00");
		gInputField.text = (_ima.color.g*255f).ToString("#0.00");
		bInputField.text = (_ima.color.b*255f).ToString("#0.00");

		rSlider.value = _ima.color.r;
		gSlider.value = _ima.color.g;
		bSlider.value = _ima.color.b;

		parentGO.SetActive(true);

	}

	//设置颜色
	public void Set(string typ)
	{

		// Each target receives the preview RGB with aima.fillAmount as alpha. Any other typ value
		// changes nothing.
		switch (typ) {
		case "text":
			obj.GetComponent<TextMesh>().color = new Color(ima.color.r,ima.color.g,ima.color.b,aima.fillAmount);
			break;
		case "material":
			mat.color = new Color(ima.color.r,ima.color.g,ima.color.b,aima.fillAmount);
			break;
		case "light":
			obj.GetComponent<Light>().color = new Color(ima.color.r,ima.color.g,ima.color.b,aima.fillAmount);
			break;

		}



	}

	public void SetColorToMtl(string _path)
	{

		string[] s = new string[0];

		// Every ".obj" in the path is replaced, so "model.obj" maps to "model.mtl". Nothing is
		// written if that file does not exist.
		_path = _path.Replace (".obj",".mtl");
		if (File.Exists (_path)) 
		{
			s = File.ReadAllLines (_path);

			// The loop stops before the final line, so that line is never rewritten.
			for (int i = 0; i < s.Length - 1; i++) {
				if (s [i].IndexOf ("Kd ") >= 0) 
				{
					// Keeps the line up to and including "Kd ", then appends r g b with four
					// decimals. Invariant culture keeps the decimal point as '.', giving e.g. "Kd
					// 1.0000 0.5000 0.0000".
					s [i] = s [i].Substring (0, s [i].IndexOf ("Kd ") + 3) + ima.color.r.ToString ("#0.0000", CultureInfo.InvariantCulture) + " " + ima.color.g.ToString ("#0.0000", CultureInfo.InvariantCulture) + " " + ima.color.b.ToString ("#0.0000", CultureInfo.InvariantCulture);
				}
					
				if (s [i].IndexOf ("Tr ") >= 0) 
				{
					// Tr holds transparency, the inverse of alpha: fillAmount 0.75 writes "Tr
					// 0.2500".
					s [i] = s [i].Substring (0, s [i].IndexOf ("Tr ") + 3) + (1f - aima.fillAmount).ToString ("#0.0000", CultureInfo.InvariantCulture);
				}
			}




			// The whole file is rewritten with the edited lines.
			File.WriteAllLines (_path, s);
		}



	}

}
