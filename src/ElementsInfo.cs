/*
 * Inspector-held array of element sprites. The property hands out and replaces that array itself,
 * not a copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ElementsInfo", menuName = "Blitz/Configuration/ElementsInfo", order = 1)]
public class ElementsInfo : ScriptableObject {
    [SerializeField]
    private Sprite[] elementSprites = null;
    public Sprite[] ElementSprites {
        get {
            return elementSprites;
        }
        set {
            elementSprites = value;
        }
    }

}
