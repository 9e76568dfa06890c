// Stand-in for iTween (not available here): a shake ends where it started, so with nothing drawn it changes nothing.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
    }
}
