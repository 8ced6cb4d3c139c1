/*
 * Singleton message popup that shows text for a given time, fades out during its last half second,
 * then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prompt : MonoBehaviour {

    public static Prompt Instance;

    public Text text;

    public CanvasGroup canvas;

    private float countTime;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(countTime > 0)
        {
            countTime -= Time.deltaTime;
            if(countTime <= 0.5f)
            {
                // Alpha falls by 2 per second, so from 1 it reaches 0 over the final 0.5 s; the
                // default 2.5 s leaves 2 s fully visible.
                canvas.alpha -= Time.deltaTime * 2f;
            }
            if(countTime <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void Show(string info, float time = 2.5f)
    {
        text.text = info;
        gameObject.SetActive(true);
        canvas.alpha = 1;
        countTime = time;
    }
}
