using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public int CurrentLevel = 1; // 1 to 6
    public string CurrentTeam; // Rogue, Fazbro, Toucans, Blasters

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The level is lost. The code is the required task that was not done, in the order of Pitstop.
    /// </summary>
    public void GameLoose(int task)
    {
        Debug.Log("Level " + CurrentLevel + " lost: " + (Pitstop)task + " not done");
    }

    public void TaskComplete()
    {
        Debug.Log("Level " + CurrentLevel + " won: pit stop complete");
    }
}
