// Stands in for Unity's Post Processing Stack (v1): the behaviour and GraphicsUtils.Destroy.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
