using UnityEngine;

public class GSF_GameController : MonoBehaviour
{
    /// <summary>
    /// The level's clock in seconds. TaskManager adds its time penalties to it.
    /// </summary>
    public float LevelTime;

    void Update()
    {
        LevelTime += Time.deltaTime;
    }
}
