/*
 * Runs the export dialog. Awake finds its buttons and toggles by child name, and Start syncs the
 * two toggles with ARCameraInit's Cameramode and wires the handlers. Toggle1 stands for mode 1 and
 * Toggle2 for mode 0, and each clears the other when switched on. Release gives ARCameraInit one
 * new ID in both imageUUID and imageNameUUID, which makes its next SetIdentify copy the texture,
 * then runs hide to export and post. Close and cancel only play the panel animation backwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ARExportUI : MonoBehaviour
{
    public static ARExportUI Instance;
    private GameObject parentGO;
    private GameObject backImageObj;
    private Button closeButton;
    private Button release;
    private Button cancel;
    private Toggle toggle1,toggle2;
    Dictionary<string, GameObject> objDic = new Dictionary<string, GameObject>();
    List<string> objNameList = new List<string>();
    Dictionary<Text, Dropdown> texDic = new Dictionary<Text, Dropdown>();
    int sum;
    private void Awake()
    {
        parentGO = this.gameObject;
        Instance = this.GetComponent<ARExportUI>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        release = parentGO.transform.Find("Release").GetComponent<Button>();
        cancel = parentGO.transform.Find("cancel").GetComponent<Button>();
        backImageObj = parentGO.transform.Find("BackImage").gameObject;
        toggle1 = parentGO.transform.Find("Toggle1").GetComponent<Toggle>();
        toggle2 = parentGO.transform.Find("Toggle2").GetComponent<Toggle>();
    }
    
    void Start()
    {
        // Needs ARCameraInit.Instance and its _identifyData to be set; a mode other than 0 or 1
        // leaves the toggles unchanged.
        if(ARCameraInit.Instance._identifyData.Cameramode==0){
            toggle2.isOn =true;
            toggle1.isOn=false;
        }else if(ARCameraInit.Instance._identifyData.Cameramode==1){
            toggle1.isOn =true;
            toggle2.isOn=false;
        }
        closeButton.onClick.AddListener(delegate ()
        {
            parentGO.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });

        release.onClick.AddListener(delegate ()
        {
            ARCameraInit.Instance.imageUUID = ARCameraInit.Instance.imageNameUUID = Guid.NewGuid().ToString() + UnityEngine.Random.Range(0, 10000);
            StartCoroutine(hide());
        });

        cancel.onClick.AddListener(delegate ()
        {
            parentGO.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });

        toggle1.onValueChanged.AddListener(delegate (bool var)
        {
            // Only the switch-on event changes the mode, so clearing the partner toggle here does
            // not undo it.
            if(var){
                 toggle2.isOn =false;
                ARCameraInit.Instance._identifyData.Cameramode=1;
            }
        });
        toggle2.onValueChanged.AddListener(delegate (bool var)
        {
            if(var){
                toggle1.isOn =false;
                 ARCameraInit.Instance._identifyData.Cameramode=0;
            }
        });
    }

    /// <summary>
    /// Triggers scene_to_xml_op through test_global and waits frame by frame until no Scene_to_xml
    /// object exists. It then closes the panel and triggers ar_post_op.
    /// </summary>
    public IEnumerator hide()
    {
        test_global._a("cyderel.scene_to_xml_op","active",null);
        while (null != GameObject.Find("Scene_to_xml"))
        {
            yield return 1;
        }
            parentGO.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            test_global._a("cyderel.ar_post_op","active",null);
            yield return null;
    }

    private void Update()
    {
    }
}
