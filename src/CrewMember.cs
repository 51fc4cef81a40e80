/*
 * Holds one crew member's body and helmet renderers, whose materials show the team outfit.
 */
using UnityEngine;

public class CrewMember : MonoBehaviour
{
    public Renderer body;
    public Renderer Helmet;
}
