/*
 * Adds nothing to the base NPC controller, so it behaves exactly like it.
 */
namespace JustActNatural.Networking
{
    public class NPCCloutChaserController : NPCEntityController
    {
    }
}
