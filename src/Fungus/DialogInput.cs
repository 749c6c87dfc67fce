using UnityEngine;
using UnityEngine.UI;

namespace Fungus
{
}
