// Stand-in for the Rewired input package (Rewired): the game imports its namespace but calls none of it.
namespace Rewired
{
    public static class ReInput
    {
    }
}
