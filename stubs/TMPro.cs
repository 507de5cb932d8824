// Plain stand-ins for the text and scene parts of the Unity engine; see UnityEngine.cs.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
}
