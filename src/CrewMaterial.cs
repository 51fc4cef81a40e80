/*
 * Gives every crew member's body and helmet the same material, chosen once at startup from the
 * team name held by the game manager.
 */
using UnityEngine;

public class CrewMaterial : MonoBehaviour
{
    public Material[] CrewTextures; // 0 - blasters, 1 - fazbro, 2 - rogue, 3 - toucans

    public CrewMember[] Crew;

    // Start is called before the first frame update
    void Start()
    {
        // The team name must match a case exactly, capitals included. Any other value, null among
        // them, matches no case, so the crew keep the materials they already had. Each case writes
        // one CrewTextures slot to both renderers of every crew member, so that slot must follow
        // the order given beside CrewTextures.
        switch (GameManager.Instance.CurrentTeam)
        {
            case "Rogue":
                for (int i = 0; i < Crew.Length; i++)
                {
                    Crew[i].body.material = CrewTextures[2];
                    Crew[i].Helmet.material = CrewTextures[2];
                }
                break;
            case "Fazbro":
                for (int i = 0; i < Crew.Length; i++)
                {
                    Crew[i].body.material = CrewTextures[1];
                    Crew[i].Helmet.material = CrewTextures[1];
                }
                break;
            case "Toucans":
                for (int i = 0; i < Crew.Length; i++)
                {
                    Crew[i].body.material = CrewTextures[3];
                    Crew[i].Helmet.material = CrewTextures[3];
                }
                break;

            case "Blasters":
                for (int i = 0; i < Crew.Length; i++)
                {
                    Crew[i].body.material = CrewTextures[0];
                    Crew[i].Helmet.material = CrewTextures[0];
                }
                break;
        }

        
    }

   
}
