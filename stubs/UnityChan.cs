// Stand-in for the UnityChan spring-bone add-on (hair springs): only the field the game sets.
namespace UnityChan
{
    public class SpringManager : UnityEngine.MonoBehaviour
    {
        public float stiffnessForce;
    }
}
