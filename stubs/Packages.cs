// Stand-ins for the editor and asset-store packages that src/ names: TextMeshPro (TMPro texts, input field,
// dropdown), Cinemachine (the virtual camera's Follow and LookAt), the Feel feedbacks (MMFeedbacks play and
// stop as a flag) and Unity Visual Scripting (its AddComponent extension on components).
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public int value { get; set; }
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public UnityEngine.Transform Follow { get; set; }
        public UnityEngine.Transform LookAt { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class DocumentationSortingAttribute : System.Attribute { }
}

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : UnityEngine.MonoBehaviour
    {
        public bool IsPlaying { get; private set; }
        public void PlayFeedbacks() => IsPlaying = true;
        public void StopFeedbacks() => IsPlaying = false;
    }
}

namespace MoreMountains.Tools { internal static class Marker { } }

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this UnityEngine.Component component) where T : UnityEngine.Component => component.gameObject.AddComponent<T>();
    }

    public static class Metadata { }
}
