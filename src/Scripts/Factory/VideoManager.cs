/*
 * Holds the scene's plane, cube and sphere template objects and exposes the most recently awakened
 * instance through a static property for mesh lookups.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using DG.Tweening;

public class VideoManager : MonoBehaviour 
{
    private static VideoManager _instance;
    public static VideoManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public GameObject planeObject;
    public GameObject cubeObject;
    public GameObject sphereObject;

    private void Awake()
    {
        _instance = this;
    }
}
