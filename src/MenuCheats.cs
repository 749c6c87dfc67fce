using K10.UI;
using UnityEngine;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class MenuCheats : MonoBehaviour
{
}
