// Stand-in for Cinemachine's CinemachineBrain: a component for a timeline to bind; no camera logic.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
