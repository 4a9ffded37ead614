// Stand-in for UnityEngine.NavMeshAgent (Unity 4 navigation): the destination is stored; the agent never moves.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
        public void Stop() { }
    }
}
