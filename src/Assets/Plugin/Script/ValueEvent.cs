/*
 * Unity component that stores a string, an integer and two flags, both true by default, and runs
 * no logic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using HighlightingSystem;
using DG.Tweening;

public class ValueEvent : MonoBehaviour
{
    public string name;
    public int value;
    public bool Left = true, Right = true;

    void Start()
    {
        
    }
}
