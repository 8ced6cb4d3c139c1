// Stand-in for the Highlighting System (namespace HighlightingSystem): the camera's HighlightingRenderer, a plain component that draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class HighlightingRenderer : MonoBehaviour { }
}
