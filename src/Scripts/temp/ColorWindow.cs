/*
 * Drives a colour-picker panel that edits the colour of one target: a TextMesh, a material, a
 * Light or a UI Text. SetColor or Open choose the target and seed the R/G/B/A input fields; the
 * sliders and input fields then feed each other through listeners registered in Awake. Update
 * polls the RGBA fields about ten times a second and update_real writes the parsed colour to the
 * target selected by typString. Confirm applies the colour one last time and hides the panel.
 * Cancel restores a material from the snapshot SetColor took, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ColorWindow : MonoBehaviour
{

    public Text text;
    public InputField input_R;
    public InputField input_G;
    public InputField input_B;
    public InputField input_A;
    public InputField input_s;
    public InputField input_b;
    public InputField input_solid;
    public InputField input_bright;
    public InputField input_red;
    public InputField input_green;
    public InputField input_blue;
    /// <summary>
    /// Starting colour read from the target in SetColor; starts at all-zero and keeps the previous
    /// target's colour when typString matches no case there.
    /// </summary>
    public Color col = new Color();
    public Image previewImage;
    public GameObject obj;
    public Image ima;
    public Image aima;
    public Material mat;
    public Material tem_mat;
    public Slider slider_s;
    public Slider slider_b;
    public Slider slider_solid;
    public Slider slider_bright;
    public Slider slider_red;
    public Slider slider_green;
    public Slider slider_blue;
    /// <summary>
    /// Picks the target in update_real: "text", "material", "light", or anything else for the Text
    /// passed to Open.
    /// </summary>
    public string typString = string.Empty;
    public static bool _on_doing = false;
    private object locker = new object();
    public GameObject tem_color_btn;
    /// <summary>
    /// Seconds since the last update_real call; reset once it reaches 0.1.
    /// </summary>
    private float time;
    /// <summary>
    /// When true, Update stops polling and Tab handling; Confirm sets it and Open clears it.
    /// </summary>
    private bool clos;
    static Dictionary<string, int> ny;
    static Dictionary<string, int> nz;

    /// <summary>
    /// Single shared instance, overwritten by whichever panel ran Awake last.
    /// </summary>
    public static ColorWindow Instance = null;

    void Awake()
    {
        // Every slider is wired to a child InputField named "v1" that mirrors its value. input_R,
        // input_G, input_B, input_A and previewImage must already be assigned, since listeners
        // below use them.
        Instance = this;
        slider_s = transform.Find("Slider_S").gameObject.GetComponent<Slider>();
        slider_b = transform.Find("Slider_B").gameObject.GetComponent<Slider>();
        slider_red = transform.Find("Slider_red").gameObject.GetComponent<Slider>();
        slider_green = transform.Find("Slider_green").gameObject.GetComponent<Slider>();
        slider_blue = transform.Find("Slider_blue").gameObject.GetComponent<Slider>();

        slider_s.onValueChanged.AddListener((arg0) =>
        {
            // Keeps the value strictly inside (0, 1): 0 shows as 0.001 and 1 as 0.999. The slider
            // itself is not moved.
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_s.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3") + string.Empty;
            // Saturation slider: op 1 makes SetPreviewHsv replace saturation.
            SetPreviewHsv(arg0, 1);
            
        });
        // The typed text only moves the slider if it parses as a float; the slider's
        // onValueChanged then does the rest.
        input_s = (slider_s.transform.Find("v1").GetComponent<InputField>());
        (slider_s.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_s.value = result2;
            }
        });


      
        input_b = (slider_b.transform.Find("v1").GetComponent<InputField>());
        slider_b.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_b.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3");
            // Brightness slider: op 0 replaces the HSV value component.
            SetPreviewHsv(arg0, 0);
        });
        (slider_b.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_b.value = result2;
            }
        });

        input_red = (slider_red.transform.Find("v1").GetComponent<InputField>());
        slider_red.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_red.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3");
            // Reads the current emission colour so only its red channel changes; green and blue
            // keep their values.
            if (mat != null)
            {
                mat.EnableKeyword("_EMISSION");
                mat.SetColor("_EmissionColor", new Color(arg0, mat.GetColor("_EmissionColor").g, mat.GetColor("_EmissionColor").b));
            }
        });
        (slider_red.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_red.value = result2;
            }
        });


        input_blue = (slider_b.transform.Find("v1").GetComponent<InputField>());
        slider_blue.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_blue.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3");
            if (mat != null)
                mat.SetColor("_EmissionColor", new Color(mat.GetColor("_EmissionColor").r, mat.GetColor("_EmissionColor").g, arg0));
        });
        (slider_blue.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_blue.value = result2;
            }
        });
       input_green =(slider_b.transform.Find("v1").GetComponent<InputField>());
        slider_green.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_green.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3");
            if (mat != null)
                mat.SetColor("_EmissionColor", new Color(mat.GetColor("_EmissionColor").r, arg0, mat.GetColor("_EmissionColor").b));

        });
        (slider_green.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_green.value = result2;
            }
        });



        slider_solid = transform.Find("Slider_solid").GetComponent<Slider>();
        input_solid = slider_solid.transform.Find("v1").GetComponent<InputField>();
        slider_solid.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_solid.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3")+string.Empty;
            if (mat != null)
            {
                mat.EnableKeyword("_EMISSION");
                // The "solid" slider drives the material's smoothness property.
                mat.SetFloat("_Glossiness", arg0);
            }
        });
        (slider_solid.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_solid.value = result2;
            }
        });

        slider_bright = transform.Find("Slider_bright").gameObject.GetComponent<Slider>();
        input_bright = slider_bright.transform.Find("v1").GetComponent<InputField>();
        slider_bright.onValueChanged.AddListener((arg0) =>
        {
            if (arg0 == 0)
                arg0 += 0.001f;
            if (arg0 == 1)
                arg0 -= 0.001f;
            slider_bright.transform.Find("v1").GetComponent<InputField>().text = arg0.ToString("f3")+string.Empty;
           if (mat != null)
            {
                mat.EnableKeyword("_EMISSION");
                // Writes to the metallic property when the shader has one, otherwise to the
                // specular property.
                if (mat.HasProperty("_Metallic"))
                {
                    
                    mat.SetFloat("_Metallic", arg0);
                }
                else
                {
                    mat.SetFloat("_SpecColor", arg0);
                }
            }
        });
        (slider_bright.transform.Find("v1").GetComponent<InputField>()).onEndEdit.AddListener((arg0) =>
        {
            float result2 = 0;
            if (float.TryParse(arg0, out result2))
            {
                slider_bright.value = result2;
            }
        });

		// Finishing an edit in any of the four RGBA fields re-normalises them and resyncs the
		// preview and sliders.
		input_A.onEndEdit.AddListener ((arg0) => {
			ColorInputChange1();
		});
		input_B.onEndEdit.AddListener ((arg0) => {
			ColorInputChange1();
		});
		input_R.onEndEdit.AddListener ((arg0) => {
			ColorInputChange1();
		});	
		input_G.onEndEdit.AddListener ((arg0) => {
			ColorInputChange1();
		});
	}




    /// <summary>
    /// Rebuilds the preview colour from its own hue with one HSV component replaced by arg0
    /// (saturation when op is 1, value otherwise), keeping alpha. It then writes truncated 0–255
    /// integers back to the RGBA fields, e.g. 0.5 becomes 127. The next update_real pushes them to
    /// the target.
    /// </summary>
    private void SetPreviewHsv(float arg0, int op)
    {
        float h = 0;
        float s = 0;
        float v = 0;
        Color.RGBToHSV(previewImage.color,out h,out s,out v);

        if (op == 1)
        {
            previewImage.color =
            new Color(Color.HSVToRGB(h, arg0, v).r, Color.HSVToRGB(h, arg0, v).g, Color.HSVToRGB(h, arg0, v).b,
                    previewImage.color.a);
        }
        else
        {
            previewImage.color =
            new Color(Color.HSVToRGB(h, s, arg0).r, Color.HSVToRGB(h, s, arg0).g, Color.HSVToRGB(h, s, arg0).b,
                     previewImage.color.a);
        }
        input_A.text = (string.Empty + (int)(previewImage.color.a * 255));
        input_R.text = (string.Empty + (int)(previewImage.color.r * 255));
        input_G.text = (string.Empty + (int)(previewImage.color.g * 255));
        input_B.text = (string.Empty + (int)(previewImage.color.b * 255));
    }
    void Update()
    {
        // Keeps this panel second-to-last among the children of the object named "Canvas" on every
        // frame, so it draws above most siblings.
        this.gameObject.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount-2 );
        if (clos)
        {
            return;
        }
        // Throttles update_real to roughly every 0.1 s instead of every frame.
        if (time < 0.1f)
        {
            time += Time.deltaTime;
        }
        else
        {
            time = 0;
            update_real();
        }
        // Tab moves focus around two separate rings: saturation → brightness → solid → bright →
        // saturation, and R → G → B → A → R.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (input_s.isFocused)
            {
                input_b.Select();
            }
            else if (input_b.isFocused)
            {
                input_solid.Select();
            }
            else if (input_solid.isFocused)
            {
                input_bright.Select();
            }
            else if (input_solid.isFocused)
            {
                input_bright.Select();
            }
            else if (input_bright.isFocused)
            {

                input_s.Select();
            }

            if (input_R.isFocused)
            {
                input_G.Select();
            }
            else if (input_G.isFocused)
            {
                input_B.Select();
            }
            else if (input_B.isFocused)
            {
                input_A.Select();
            }
            else if (input_A.isFocused)
            {
                input_R.Select();
            }
        }

    }

    /// <summary>
    /// Turns the four RGBA field texts into a colour and applies it to the target. For example
    /// R=255, G=128, B=0, A=128 gives (1, 0.502, 0, 0.502).
    /// </summary>
    private void update_real()
    {
        int parsed;
        // Returns without doing anything unless all four fields parse as integers, so every
        // int.Parse below sees valid text.
        if (!int.TryParse(input_R.text, out parsed) || !int.TryParse(input_G.text, out parsed) || !int.TryParse(input_B.text, out parsed) || !int.TryParse(input_A.text, out parsed))
            return;
        if (ima != null)
        {
            ima.color = new Color(int.Parse(input_R.text) / 255f, int.Parse(input_G.text) / 255f, int.Parse(input_B.text) / 255f, int.Parse(input_A.text) / 255f);
            // The second image shows alpha as a fill fraction: A=128 fills about half.
            aima.fillAmount = int.Parse(input_A.text) / 255f;
        }
        Color newCol;
        newCol= new Color(int.Parse(input_R.text)/255f, int.Parse(input_G.text) / 255f, int.Parse(input_B.text) / 255f, int.Parse(input_A.text)/ 255f);
        switch (typString)
        {
            case "text":
                obj.GetComponent<TextMesh>().color = newCol;
                break;
            case "material":
                // Material case: besides the colour, it re-applies the metallic or specular value
                // from slider_bright and the smoothness from slider_solid, so the material matches
                // the sliders.
                mat.color = newCol;
                mat.EnableKeyword("_EMISSION");
                if (mat.HasProperty("_Metallic"))
                {

                    mat.SetFloat("_Metallic", slider_bright.value);
                }
                else
                {
                    mat.SetColor("_SpecColor", new Color(slider_bright.value, slider_bright.value, slider_bright.value));
                }
                mat.EnableKeyword("_EMISSION");
                mat.SetFloat("_Glossiness", slider_solid.value);
			break;
        	case "light":
			obj.GetComponent <Light>().color = newCol;
			break;
			default:
                // Default case: colours the Text given to Open. If its parent has an EditObj, the
                // four channels are also stored as bytes in that object's data model.
                text.color = newCol;
                if (null != text.transform.parent.GetComponent<EditObj>())
                {
                    text.transform.parent.GetComponent<EditObj>().dataModel.color_r = byte.Parse(input_R.text);
                    text.transform.parent.GetComponent<EditObj>().dataModel.color_g = byte.Parse(input_G.text);
                    text.transform.parent.GetComponent<EditObj>().dataModel.color_b = byte.Parse(input_B.text);
                    text.transform.parent.GetComponent<EditObj>().dataModel.color_a = byte.Parse(input_A.text);
                }
			break;
		}
}
   
    /// <summary>
    /// clos is set first so Update stops polling; the single update_real call then applies the
    /// final field values before the panel hides.
    /// </summary>
    public void Confirm()
    {
        clos = true;
        update_real();
        Close();

    }
	/// <summary>
	/// Copies the snapshot taken in SetColor back onto the material and resets the colour of the
	/// button image recorded on the first SetColor call.
	/// </summary>
	public void Cancel()
	{
		//只针对材质球操作
		clos = false;
		if (mat != null) 
		{
			mat.CopyPropertiesFromMaterial(tem_mat);
			tem_color_btn.GetComponent<Image>().color = tem_mat.color;
		}
		Close ();

	}

    /// <summary>
    /// Clears every material, object and image target, so update_real falls to its default case and
    /// colours only the given Text.
    /// </summary>
    public void Open(Text text)
	{
		obj = null;
		typString = string.Empty;
		ima = null;
		aima = null;
		mat=null;
		clos = false;
        this.text = text;
        gameObject.SetActive(true);
	}
    public void Close()
    {
        gameObject.SetActive(false);
    }



   

    /// <summary>
    /// Normalises the RGBA fields, switches the material's blend setup according to alpha, and
    /// re-derives the preview colour and the HSV sliders.
    /// </summary>
    public void ColorInputChange1()
    {
        // An empty field or a lone "-" (a minus sign typed on its own) becomes "0", so the parses
        // below get a number.
        if (input_R.text == string.Empty||input_R.text=="-")
        {
            input_R.text = "0";
        }
        if (input_G.text == string.Empty || input_G.text == "-")
        {
            input_G.text = "0";
        }
        if (input_B.text == string.Empty || input_B.text == "-")
        {
            input_B.text = "0";
        }
        if (input_A.text == string.Empty || input_A.text == "-")
        {
            input_A.text = "0";
        }

        if (mat != null)
        {
            // Alpha below 255 sets the Standard shader to its transparent mode: premultiplied
            // blending, no depth writes, render queue 3000.
            if (int.Parse(input_A.text) < 255)
            {
                mat.EnableKeyword("_EMISSION");
                mat.SetFloat("_Mode", 3);
                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                mat.SetInt("_ZWrite", 0);

                mat.DisableKeyword("_ALPHATEST_ON");
                mat.DisableKeyword("_ALPHABLEND_ON");
                mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = 3000;
            }
            else
            {
                // Full alpha sets the Standard shader to its cutout mode: no blending, depth
                // writes on, render queue -1 (the shader's default queue).
                mat.EnableKeyword("_EMISSION");
                mat.SetFloat("_Mode", 1f);

                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                mat.SetInt("_ZWrite", 1);
                mat.EnableKeyword("_ALPHATEST_ON");
                mat.EnableKeyword("_ALPHABLEND_ON");
                mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = -1;
            }
        }

        previewImage.color = new Color(int.Parse(input_R.text) / 255f, int.Parse(input_G.text) / 255f, int.Parse(input_B.text) / 255f, int.Parse(input_A.text) / 255f);
        float h = 0;
        float s = 0;
        float v = 0;
        Color.RGBToHSV(previewImage.color, out h, out s, out v);

        // Setting these sliders fires their listeners when the value changes, so SetPreviewHsv
        // runs and rewrites the RGBA fields from the clamped value. A grey colour has s = 0, which
        // the listener turns into 0.001.
        slider_b.value = v;
        slider_s.value =s;
    }




    /// <summary>
    /// Points the panel at a new target and seeds the fields, preview and sliders from that
    /// target's current colour, then shows the panel.
    /// </summary>
    public void SetColor(Image _ima, Image _aima, GameObject go, string typ,Material _mat)
    {
        typString = typ;
        ima = _ima;
        aima = _aima;
        mat = _mat;
        // The snapshot material and the button it belongs to are created and recorded only on the
        // first call. Later calls reuse them and just recopy properties into the snapshot.
        if (tem_mat == null)
        {
            tem_color_btn = _ima.gameObject;
            tem_mat = new Material(Shader.Find("Standard"));
        }
        if (_mat != null)
            tem_mat.CopyPropertiesFromMaterial(_mat);
        obj = go;

        // The inner if is the whole body of this one, so the palette is updated only when both it
        // and a material exist.
        if (Palette.Instatance != null)

            if(mat!=null)
                Palette.Instatance.update_image_input(mat.color);

        switch (typString)
        {
            case "text":
                col = obj.GetComponent<TextMesh>().color;
                break;
            case "material":
                col = mat.color;
                // Loads the material's smoothness and metallic/specular values into the sliders;
                // their listeners write the clamped values back to the material.
                slider_solid.value = _mat.GetFloat("_Glossiness");
                if (_mat.HasProperty("_Metallic"))
                {
                    slider_bright.value = _mat.GetFloat("_Metallic");
                }
                else
                {
                    slider_bright.value = _mat.GetColor("_SpecColor").r;
                }
                break;
            case "light":
                col = obj.GetComponent<Light>().color;
                break;

        }

        input_R.text = ((int)(col.r * 255)).ToString();
        input_G.text = ((int)(col.g * 255)).ToString();
        input_B.text = ((int)(col.b * 255)).ToString();
        // Alpha is truncated, not rounded: 0.5 * 255 = 127.5 becomes 127.
        float c = col.a*255;
		input_A.text =string.Empty+( int )c;
        previewImage.color = new Color(col.r, col.g, col.b, col.a);


        float h = 0;
        float s = 0;
        float v = 0;
        Color.RGBToHSV(previewImage.color, out h, out s, out v);

        // As in ColorInputChange1, these assignments can fire the slider listeners and rewrite the
        // RGBA fields from the HSV values.
        slider_b.value = v;
        slider_s.value = s;


        gameObject.SetActive(true);
    }


}
