// Stand-in for VRTK 3.x (namespace VRTK): VRTK_InteractableObject, an object that a VR controller can use; no VR device drives it here.
using UnityEngine;

namespace VRTK
{
    public class VRTK_InteractableObject : MonoBehaviour
    {
        public bool isDroppable = true;
        public bool isUsable = false;
        public bool holdButtonToUse = true;
        public bool pointerActivatesUseAction = false;

        public virtual void StartUsing(GameObject usingObject) { }
        public virtual void StopUsing(GameObject usingObject) { }

        protected virtual void Start() { }
        protected virtual void Update() { }
    }
}
