/*
 * Wires the first button to zip a fixed local folder into an archive under Application.dataPath;
 * the other two buttons and the unzip helper get no handlers here.
 */
using UnityEngine;
using UnityEngine.UI;

public class Source : MonoBehaviour
{
    public Button but1;
    public Button but2;
    public Button but3;
    UnZipClass unzip;
    zipclass zipClass;
    // Use this for initialization
    void Start()
    {
        unzip = new UnZipClass();
        zipClass = new zipclass();

        but1.onClick.AddListener(delegate 
        {
            zipClass.ZipDerctory("D:\\ppp\\AR名片模板" , Application.dataPath + "/AR名片模板.zip");
        });

    }

    // Update is called once per frame
    void Update()
    {

    }
}
