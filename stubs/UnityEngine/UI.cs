// Stand-in for the Unity engine: UnityEngine.UI (uGUI), the few holders a scene could name; the game only imports the namespace.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }
}
