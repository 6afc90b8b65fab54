// Stand-in for the Ara trail-effect add-on: the game names its namespace (using Ara;) and uses none of its types.
namespace Ara
{
    public class AraTrail : UnityEngine.MonoBehaviour
    {
    }
}
