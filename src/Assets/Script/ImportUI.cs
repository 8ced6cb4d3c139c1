/*
 * Drives a four-panel import dialog that copies a chosen model, image, audio or video file into
 * the current project folder. The toggles on the first panel set sum_int, and every later step
 * reads it to pick the size limit, the file filter, the target subfolder and the coroutine to run.
 * Browsing subscribes OpenEvent to OpenFile.OpenEvent. OpenEvent stores the picked path and name,
 * checks the file size against a limit taken from LoginAccountUI permissions, and enables the next
 * button. The next button starts one import coroutine, which retries the copy once a second and
 * either shows the fourth panel once time_float passes 200 or reports success and calls
 * test_global._a with "inactive".
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ImportUI : MonoBehaviour
{
    public static ImportUI Instance;
    private GameObject parentGO;

    /// <summary>
    /// Byte limits used while the matching permission string is empty. OpenEvent replaces each one
    /// with the permission value in megabytes times 1024 * 1024; for example, "150" gives
    /// 157286400, the same as the model default.
    /// </summary>
    private int modelSize = 157286400;//单次限制模型大小150M
    private int textureSize = 512000;//单次限制贴图大小500KB
    private int sourceSize = 5120000;//单次限制音效大小5M
    private int videoSize = 524288000;//单次限制视频大小500M

    /// <summary>
    /// Format strings for the limit hint and the error message. {0:F1} shows the permission value
    /// with one decimal, so "150" is shown as 150.0.
    /// </summary>
    private string modelSizeText = "限于obj格式!最大{0:F1}M";
    private string textureSizeText = "限于jpg,png格式!最大{0:F1}M";
    private string sourceSizeText = "限于mp3格式!最大{0:F1}M";
    private string videoSizeText = "限于mp4,avi,wma格式!最大{0:F1}M";

    #region UI1导入类型
    private Button closeButton;
    private GameObject procedureUI1;
    private GameObject procedureUI2;
    private GameObject procedureUI3;
    private GameObject procedureUI4;
    private Toggle modelToggle;
    private Toggle textureToggle;
    private Toggle sourceToggle;
    private Toggle videoToggle;
    private Button nextButton1;
    #endregion

    #region UI2导入地址
    private Text pathText;
    private Text text1Text;
    private Text errorText;
    private Image errorImage;
    private Button browseButton;
    private Button nextButton2;
    private Button urlButton;
    private Button errorCloseButton;
    #endregion

    #region UI3上传
    private Slider slider;
    private Button confirmButton;

    /// <summary>
    /// Selected import type: 1 model, 2 image, 3 audio, 4 video. It starts at 1 to match the model
    /// toggle switched on in Awake, because that happens before the toggle listeners are added in
    /// Start.
    /// </summary>
    private int sum_int = 1;
    /// <summary>
    /// Running total checked against 200 by the import coroutines; once it is past 200 they show
    /// the fourth panel instead of reporting success.
    /// </summary>
    private float time_float;
    #endregion




    private string textureFileName;
    private string sourceFileName;
    private string modelFileName;
    private string abModelFileName;
    private string aviFileName;

    #region 选择的地址
    /// <summary>
    /// Full path and bare file name delivered by OpenEvent. The coroutines copy from pathName and
    /// build target paths from fileName.
    /// </summary>
    private string pathName;
    private string fileName;
    #endregion

    private Text succeedText;

    private void Awake()
    {
        Instance = this;
        parentGO = this.gameObject;

        // Every lookup uses a fixed child path, so renaming a child in the hierarchy makes Find
        // return null and the GetComponent call after it throw.
        closeButton = parentGO.transform.Find("BackImage/CloseButton").GetComponent<Button>();
        procedureUI1 = parentGO.transform.Find("UI1").gameObject;
        procedureUI2 = parentGO.transform.Find("UI2").gameObject;
        procedureUI3 = parentGO.transform.Find("UI3").gameObject;
        procedureUI4 = parentGO.transform.Find("UI4").gameObject;
        modelToggle = procedureUI1.transform.Find("ModelToggle").GetComponent<Toggle>();
        textureToggle = procedureUI1.transform.Find("TextureToggle").GetComponent<Toggle>();
        sourceToggle = procedureUI1.transform.Find("SourceToggle").GetComponent<Toggle>();
        videoToggle = procedureUI1.transform.Find("VideoToggle").GetComponent<Toggle>();
        nextButton1 = procedureUI1.transform.Find("NextButton").GetComponent<Button>();

        pathText = procedureUI2.transform.Find("PathInputField/Text").GetComponent<Text>();
        browseButton = procedureUI2.transform.Find("BrowseButton").GetComponent<Button>();
        nextButton2 = procedureUI2.transform.Find("NextButton").GetComponent<Button>();
        urlButton = procedureUI2.transform.Find("Text1/Button1").GetComponent<Button>();
        text1Text = procedureUI2.transform.Find("Text1").GetComponent<Text>();
        errorText = procedureUI2.transform.Find("ErrorImage/ErrorText").GetComponent<Text>();
        errorImage = procedureUI2.transform.Find("ErrorImage").GetComponent<Image>();
        errorCloseButton = procedureUI2.transform.Find("ErrorImage/CloseButton").GetComponent<Button>();

        slider = procedureUI3.transform.Find("Slider").GetComponent<Slider>();
        succeedText = parentGO.transform.Find("SucceedText").GetComponent<Text>();
        confirmButton = procedureUI4.transform.Find("ConfirmButton").GetComponent<Button>();

        // The dialog starts on the type panel with the model type preselected.
        procedureUI1.SetActive(true);
        procedureUI2.SetActive(false);
        procedureUI3.SetActive(false);
        procedureUI4.SetActive(false);
        modelToggle.isOn = true;
        succeedText.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Listeners are wired here, after Awake has resolved every reference they use.
        GetProcedure1();
        GetProcedure2();
        GetProcedure4();
        closeButton.onClick.AddListener(() =>
        {
            // The same call closes the dialog after a successful import.
            test_global._a("cyderel.Import_op", "inactive", null);
        });
    }

    /// <summary>
    /// ui选择导入类型
    /// </summary>
    private void GetProcedure1()
    {
        // When a toggle is switched on, it sets sum_int and switches the other three off. Those
        // switch-offs fire their own listeners with false, which do nothing, so turning one type
        // on clears the others.
        modelToggle.onValueChanged.AddListener((bool var) =>
        {
            if (var)
            {
                sum_int = 1;
                textureToggle.isOn = false;
                sourceToggle.isOn = false;
                videoToggle.isOn = false;
            }
        });

        textureToggle.onValueChanged.AddListener((bool var) =>
        {
            if (var)
            {
                sum_int = 2;
                modelToggle.isOn = false;
                sourceToggle.isOn = false;
                videoToggle.isOn = false;
            }
        });

        sourceToggle.onValueChanged.AddListener((bool var) =>
        {
            if (var)
            {
                sum_int = 3;
                textureToggle.isOn = false;
                modelToggle.isOn = false;
                videoToggle.isOn = false;
            }
        });

        videoToggle.onValueChanged.AddListener((bool var) =>
        {
            if (var)
            {
                sum_int = 4;
                textureToggle.isOn = false;
                sourceToggle.isOn = false;
                modelToggle.isOn = false;
            }
        });

        nextButton1.onClick.AddListener(() =>
        {
            procedureUI2.SetActive(true);
            // Shows the limit for the chosen type; the permission value is parsed with float.Parse
            // here, so it has to be a number.
            if (sum_int == 1)
            {
                text1Text.text = string.Format(modelSizeText, float.Parse(LoginAccountUI.get_permission("单次模型导入大小")));
            }
            else if (sum_int == 2)
            {
                text1Text.text = string.Format(textureSizeText, float.Parse(LoginAccountUI.get_permission("单次图片导入大小")));
            }
            else if (sum_int == 3)
            {
                text1Text.text = string.Format(sourceSizeText, float.Parse(LoginAccountUI.get_permission("单次音频导入大小")));
            }
            else if(sum_int == 4)
            {
                text1Text.text = string.Format(videoSizeText, float.Parse(LoginAccountUI.get_permission("单次视频导入大小")));
            }
            // Resizes the label to the formatted text's preferred size, plus 5 pixels of width, so
            // messages of different lengths fit.
            text1Text.GetComponent<RectTransform>().sizeDelta = new Vector2(text1Text.GetComponent<Text>().preferredWidth + 5, text1Text.GetComponent<Text>().preferredHeight);
            procedureUI1.SetActive(false);
        });
    }

    /// <summary>
    /// ui选择导入地址
    /// </summary>
    private void GetProcedure2()
    {
        // Stays disabled until OpenEvent receives a file.
        nextButton2.interactable = false;
        urlButton.onClick.AddListener(() =>
        {
            Application.OpenURL("http://bbs.example/thread-1509-1-1.html");
        });
        browseButton.onClick.AddListener(() =>
        {
            // Subscribes before GetOpenFile is called so the chosen path reaches OpenEvent; the
            // filter and the title both follow sum_int.
            OpenFile.OpenEvent += OpenEvent;
            OpenFile opemFile = new OpenFile();
            if (sum_int == 1)
            {
                opemFile.GetOpenFile(opemFile.modelFilter, "模型");
            }
            else if (sum_int == 2)
            {
                opemFile.GetOpenFile(opemFile.textureFilter, "图片");
            }
            else if(sum_int == 3)
            {
                opemFile.GetOpenFile(opemFile.sourceFilter, "音频");
            }
            else if(sum_int == 4)
            {
                opemFile.GetOpenFile(opemFile.videoFilter, "视频地址");
            }
        });
        nextButton2.onClick.AddListener(() =>
        {
            procedureUI2.SetActive(false);
            procedureUI3.SetActive(true);
            // The panels are switched first so the slider is visible while the coroutine runs.
            GetProcedure3();
        });
        errorCloseButton.onClick.AddListener(() =>
        {
            // Plays the error panel's tween in reverse to hide it again.
            errorImage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });
    }

    /// <summary>
    /// Receives the picked file. The next button is enabled first and is disabled again only if the
    /// size check below fails.
    /// </summary>
    public void OpenEvent(string _file, string _fileName)
    {
        pathText.text = _file;
        pathName = _file;
        fileName = _fileName;
        nextButton2.interactable = true;

        #region 判断上传文件大小
        // Refreshes each limit from its permission, and an empty permission keeps the previous
        // value. For example, "0.5" gives 524288 bytes.
        string permission = LoginAccountUI.get_permission("单次视频导入大小");
        if (permission != string.Empty)
        {
            videoSize = (int)(float.Parse(permission) * 1024 * 1024);
        }
        permission = LoginAccountUI.get_permission("单次音频导入大小");
        if (permission != string.Empty)
        {
            sourceSize = (int)(float.Parse(permission) * 1024 * 1024);
        }
        permission = LoginAccountUI.get_permission("单次模型导入大小");
        if (permission != string.Empty)
        {
            modelSize = (int)(float.Parse(permission) * 1024 * 1024);
        }
        permission = LoginAccountUI.get_permission("单次图片导入大小");
        if (permission != string.Empty)
        {
            textureSize = (int)(float.Parse(permission) * 1024 * 1024);
        }
        // Only the limit for the current sum_int is compared. An oversized file shows the error
        // panel with the formatted limit and removes OpenEvent from OpenFile.OpenEvent.
        FileInfo file = new FileInfo(_file);
        switch (sum_int)
        {
            case 1:
                if (file.Length > modelSize)
                {
                    nextButton2.interactable = false;
                    errorText.text = string.Format(modelSizeText, float.Parse(LoginAccountUI.get_permission("单次模型导入大小")));
                    errorImage.GetComponent<DOTweenAnimation>().DOPlayForward();
                    OpenFile.OpenEvent -= OpenEvent;
                }
                break;
            case 2:
                if (file.Length > textureSize)
                {
                    nextButton2.interactable = false;
                    errorText.text = string.Format(textureSizeText, float.Parse(LoginAccountUI.get_permission("单次图片导入大小")));
                    errorImage.GetComponent<DOTweenAnimation>().DOPlayForward();
                    OpenFile.OpenEvent -= OpenEvent;
                }
                break;
            case 3:
                if (file.Length > sourceSize)
                {
                    nextButton2.interactable = false;
                    errorText.text = string.Format(sourceSizeText, float.Parse(LoginAccountUI.get_permission("单次音频导入大小")));
                    errorImage.GetComponent<DOTweenAnimation>().DOPlayForward();
                    OpenFile.OpenEvent -= OpenEvent;
                }
                break;
            case 4:
                if (file.Length > videoSize)
                {
                    nextButton2.interactable = false;
                    errorText.text = string.Format(videoSizeText, float.Parse(LoginAccountUI.get_permission("单次视频导入大小")));
                    errorImage.GetComponent<DOTweenAnimation>().DOPlayForward();
                    OpenFile.OpenEvent -= OpenEvent;
                }
                break;
        }
        #endregion
        StartScript.TextSize(pathText, 682.244f);
    }

    /// <summary>
    /// ui导入状态
    /// </summary>
    private void GetProcedure3()
    {
        // Picks the coroutine that matches sum_int; any other value starts nothing.
        if (sum_int == 1)
        {
            StartCoroutine(GetModel());
        }
        else if (sum_int == 2)
        {
            StartCoroutine(GetTexture());
        }
        else if(sum_int == 3)
        {
            StartCoroutine(GetSource());
        }
        else if(sum_int == 4)
        {
            StartCoroutine(GetAvi());
        }
    }

    /// <summary>
    /// 模型导入
    /// </summary>
    /// <returns></returns>
    IEnumerator GetModel()
    {
        // Resets the timer and the slider before copying.
        time_float = 0;
        modelFileName = EditProjectUI.btn_path + "Model";
        slider.value = 0;
        if (!Directory.Exists(modelFileName))
        {
            Directory.CreateDirectory(modelFileName);
        }
        // Each model gets its own folder named after the file with ".obj" removed. For example,
        // "chair.obj" is copied to Model/chair/chair.obj under EditProjectUI.btn_path.
        if (!Directory.Exists(modelFileName + "/" + fileName.Replace(".obj", string.Empty)))
        {
            Directory.CreateDirectory(modelFileName + "/" + fileName.Replace(".obj", string.Empty));
        }
        // Retries StartScript.SetByte once a second until it returns 1 or time_float reaches 200,
        // nudging the slider by up to 0.001 on each pass.
        while (time_float < 200 && StartScript.SetByte(pathName, modelFileName + "/" + fileName.Replace(".obj", string.Empty) + "/" + fileName) != 1)
        {
            time_float += Time.deltaTime;
            yield return new WaitForSeconds(1);
            slider.value += UnityEngine.Random.Range(0f, 0.001f);
            yield return null;
        }
        // Then calls StartScript.GetRest with the Model folder, the source directory (pathName
        // with the file name removed) and the base name, retrying in the same way.
        while (time_float < 200 && StartScript.GetRest(modelFileName, pathName.Replace(fileName, string.Empty), fileName.Replace(".obj", string.Empty)) != 1)
        {
            time_float += Time.deltaTime;
            yield return new WaitForSeconds(1);
            slider.value += UnityEngine.Random.Range(0f, 0.001f);
            yield return null;
        }
        // Past the limit, the result panel is shown. Otherwise the slider fills, ProjectUI is told
        // an obj was added, the success text appears after one second, and test_global._a closes
        // the dialog two seconds later.
        if (time_float > 200)
        {
            procedureUI3.SetActive(false);
            procedureUI4.SetActive(true);
        }
        else
        {
            slider.value = 1f;
            procedureUI3.SetActive(false);
            ProjectUI.Instance.OnSubEvent("obj", true);
            yield return new WaitForSeconds(1);
            succeedText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            test_global._a("cyderel.Import_op", "inactive", null);
        }
    }

    /// <summary>
    /// 图片导入
    /// </summary>
    /// <returns></returns>
    IEnumerator GetTexture()
    {
        // Images are copied flat into the Texture folder under the project path. The copy is
        // retried once a second until SetByte returns 1, and completion works as in GetModel,
        // reporting "jpg" to ProjectUI.
        textureFileName = EditProjectUI.btn_path + "Texture";
        slider.value = 0;
        if (!Directory.Exists(textureFileName))
        {
            Directory.CreateDirectory(textureFileName);
        }
        while (StartScript.SetByte(pathName, textureFileName + "/" + fileName) != 1)
        {
            time_float += Time.deltaTime;
            yield return new WaitForSeconds(1);
            slider.value += UnityEngine.Random.Range(0f, 0.001f);
        }
        if (time_float > 200)
        {
            procedureUI3.SetActive(false);
            procedureUI4.SetActive(true);
        }
        else
        {
            slider.value = 1f;
            procedureUI3.SetActive(false);
            ProjectUI.Instance.OnSubEvent("jpg", true);
            yield return new WaitForSeconds(1);
            succeedText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            test_global._a("cyderel.Import_op", "inactive", null);
        }
    }

    /// <summary>
    /// 音频导入
    /// </summary>
    /// <returns></returns>
    IEnumerator GetSource()
    {
        // Same flow as GetTexture, copying into the Source folder and reporting "mp3".
        sourceFileName = EditProjectUI.btn_path + "Source";
        slider.value = 0;
        if (!Directory.Exists(sourceFileName))
        {
            Directory.CreateDirectory(sourceFileName);
        }
        while (StartScript.SetByte(pathName, sourceFileName + "/" + fileName) != 1)
        {
            time_float += Time.deltaTime;
            yield return new WaitForSeconds(1);
            slider.value += UnityEngine.Random.Range(0f, 0.001f);
        }
        if (time_float > 200)
        {
            procedureUI3.SetActive(false);
            procedureUI4.SetActive(true);
        }
        else
        {
            slider.value = 1f;
            procedureUI3.SetActive(false);
            ProjectUI.Instance.OnSubEvent("mp3", true);
            yield return new WaitForSeconds(1);
            succeedText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            test_global._a("cyderel.Import_op", "inactive", null);
        }
    }

    /// <summary>
    /// 视频导入
    /// </summary>
    /// <returns></returns>
    IEnumerator GetAvi()
    {
        // Same flow as GetTexture, copying into the Avi folder and reporting "avi".
        aviFileName = EditProjectUI.btn_path + "Avi";
        slider.value = 0;
        if (!Directory.Exists(aviFileName))
        {
            Directory.CreateDirectory(aviFileName);
        }
        while (StartScript.SetByte(pathName, aviFileName + "/" + fileName) != 1)
        {
            time_float += Time.deltaTime;
            yield return new WaitForSeconds(1);
            slider.value += UnityEngine.Random.Range(0f, 0.001f);
        }
        if (time_float > 200)
        {
            procedureUI3.SetActive(false);
            procedureUI4.SetActive(true);
        }
        else
        {
            slider.value = 1f;
            procedureUI3.SetActive(false);
            ProjectUI.Instance.OnSubEvent("avi", true);
            yield return new WaitForSeconds(1);
            succeedText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            test_global._a("cyderel.Import_op", "inactive", null);
        }
    }

    /// <summary>
    /// ui导入结果
    /// </summary>
    private void GetProcedure4()
    {
    }

    private void Update()
    {
    }
}
