using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    /// <summary>
    /// 0 - Overview, 1 - Fuel, 2 - Jack left, 3 and 4 - Left wheels, 5 - Jack right,
    /// 6 and 7 - Right wheels, 8 - Windshield, 9 - Radiator
    /// </summary>
    public Transform[] Targets;
    public int CurrentTarget;

    public void ForceChangeTarget(int target)
    {
        CurrentTarget = target;
        transform.position = Targets[target].position;
        transform.rotation = Targets[target].rotation;
    }
}
