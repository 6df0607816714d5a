// Stand-in for the outline effect component (global namespace): drawn around a mesh while enabled.
using UnityEngine;

public class Outline : MonoBehaviour
{
}
