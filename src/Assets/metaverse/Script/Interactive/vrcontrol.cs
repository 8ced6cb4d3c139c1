/*
 * Lets a VRTK interactable object trigger the action system's click event, and it fires when the
 * controller stops using the object, not when use starts.
 */
using UnityEngine;
using VRTK;

public class vrcontrol : VRTK_InteractableObject
{
    float spinSpeed;
    Transform rotator;


    public override void StartUsing(GameObject usingObject)
    {
        base.StartUsing(usingObject);
    }

    public override void StopUsing(GameObject usingObject)
    {
        base.StopUsing(usingObject);
        // Checks the onClickDown entry of the action map against this object's UUID and
        // EditProjectUI.btn_path.
        CommonComponent.ActionController.Instance.Check(CommonComponent.ActionController.Instance.m_ActionMap[CommonComponent.ActionController.ActionMap.onClickDown], StartScript.GetUUID(gameObject), EditProjectUI.btn_path);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
    }
}
