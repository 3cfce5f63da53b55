// Stand-in for Standard Assets' BlurOptimized (UnityStandardAssets.ImageEffects), a camera image effect: nothing is
// rendered here; the camera only switches it on and off.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
    }
}
