/*
 * Lets the user pick a colour by dragging over a palette image and shows the result in a preview,
 * four 0–255 input fields and the shared ColorWindow saturation and brightness sliders. While the
 * pointer is held, Update samples the palette texture under the mouse through SetColor and moves
 * the image_input marker along with it. The other way round, update_image_input takes a colour,
 * finds its recorded spot in a position table loaded once from the "1color" resource, and puts the
 * marker there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Net.Sockets;
using System.Collections.Generic;

public class Palette : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Set in Awake so other scripts can reach the palette without holding a reference.
    /// </summary>
    public static Palette Instatance;

    public Image image_palette;
    public Image image_preview;
    public InputField input_R;
    public InputField input_G;
    public InputField input_B;
    public InputField input_A;

    public Image image_input;

    List<color_position> color_list = new List<color_position>();

    /// <summary>
    /// One row of the position table: a palette colour and the offset, relative to the palette's
    /// transform, where the marker is drawn for it.
    /// </summary>
    public class color_position
    {
        public Color c;
        public int w;
        public int h;

        public color_position(Color c1, int w1, int h1)
        {
            c = c1;
            w = w1;
            h = h1;
        }
    }

    /// <summary>
    /// Returns the offset of the first table entry within a squared RGB distance of 0.01, ignoring
    /// alpha. For example, a difference of 0.05 in each channel gives 3 × 0.0025 = 0.0075, which
    /// matches. If nothing matches it returns Vector2.zero, and the marker then sits at the
    /// palette's own position.
    /// </summary>
    public Vector2 find_color(Color c)
    {
        for (int i = 0; i < color_list.Count; i++)
        {
            if (Mathf.Pow(color_list[i].c.r - c.r, 2) + Mathf.Pow(color_list[i].c.g - c.g, 2) + Mathf.Pow(color_list[i].c.b - c.b, 2) < 0.01f)
            {
                return new Vector2(color_list[i].w, color_list[i].h);
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Stays at -1 until the table has been loaded, so the resource is parsed on the first call
    /// only.
    /// </summary>
    private int once = -1;
    public void update_image_input(Color c)
    {
        if (once == -1)
        {
            once = 1;
            TextAsset binAsset = Resources.Load("1color", typeof(TextAsset)) as TextAsset;

            string[] point = binAsset.text.Split('\n');

            // Each line holds space-separated fields: the w and h offsets, then r, g, b and a as
            // floats. The last element after the split is skipped.
            for (int j = 0; j < point.Length - 1; j++)
            {
                color_list.Add(new color_position(new Color(float.Parse(point[j].Split(' ')[2]), float.Parse(point[j].Split(' ')[3]), float.Parse(point[j].Split(' ')[4]), float.Parse(point[j].Split(' ')[5])), int.Parse(point[j].Split(' ')[0]), int.Parse(point[j].Split(' ')[1])));
            }
        }

        Vector2 v = find_color(c);

        image_input.transform.position = new Vector3(v.x, v.y) + this.transform.position;
    }

    public void Awake()
    {
        Instatance = this.GetComponent<Palette>();
    }





    private bool isDown = false;

    private bool isEnter = false;

    public Camera came;

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        // While dragging, the marker is moved under the object named "Canvas", and OnPointerUp
        // puts it back under the palette.
        image_input.transform.parent = GameObject.Find("Canvas").transform;
        came = eventData.enterEventCamera;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        image_input.transform.parent = this.transform;
        isDown = false;
    }

    void Update()
    {
        if (isDown)
        {
            // The mouse offset from the palette's transform position is used as the texture pixel
            // coordinate, so the palette texture is sampled one pixel per screen unit.
            if (Input.mousePosition.x > this.transform.position.x && Input.mousePosition.x < this.transform.position.x + this.GetComponent<RectTransform>().rect.size.x && Input.mousePosition.y > this.transform.position.y && Input.mousePosition.y < this.transform.position.y + this.GetComponent<RectTransform>().rect.size.y)
            {
                SetColor((int)(Input.mousePosition.x - this.transform.position.x), (int)(Input.mousePosition.y - this.transform.position.y));

                image_input.transform.position = Input.mousePosition;
            }
        }
    }

    void SetColor(int x, int y)
    {
        Color c = (image_palette.mainTexture as Texture2D).GetPixel(x, y);

        // Only RGB comes from the palette. The preview keeps its current alpha, which also feeds
        // the A field.
        image_preview.color = new Color(c.r, c.g, c.b, image_preview.color.a);

        float h;
        float s;
        float v;
        Color.RGBToHSV(image_preview.color, out h, out s, out v);

        ColorWindow.Instance.slider_b.value = v;
        ColorWindow.Instance.slider_s.value = s;

        // Each channel is clamped to 0–1 and scaled to 0–255, so 1.0 becomes 255 and 0.2 becomes
        // 51.
        Color32 c3 = new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(image_preview.color.a) * 255f));

        input_R.text = c3.r.ToString();
        input_G.text = c3.g.ToString();
        input_B.text = c3.b.ToString();
        input_A.text = c3.a.ToString();
    }
}
