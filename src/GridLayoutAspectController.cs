/*
 * Sets the grid's constraint count from the screen aspect ratio. The first configured ratio within
 * 0.01 of Camera.main.aspect picks the count at the same index, so a 1920x1080 screen matches 16:9
 * and gives 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutAspectController : MonoBehaviour
{
    #region References
    [Header("Scene References")]
    [SerializeField] GridLayoutGroup _gridLayoutGroup;
    #endregion

    [Tooltip("16:9 and 4:3 by default")]
    [SerializeField] float[] _aspectRatios = new float[] { 16 / 9f, 4 / 3f };
    [SerializeField] int[] _constraintSizePerAspectRatio = new int[] { 5, 4 };
    private void Start()
    {
        int index = DetectCurrentAspectRatioIndex();
        // With no matching ratio, the count set in the inspector is kept.
        if (index < 0) { return; }

        _gridLayoutGroup.constraintCount = _constraintSizePerAspectRatio[index];
    }

    private int DetectCurrentAspectRatioIndex()
    {
        for (int i = 0; i < _aspectRatios.Length; i++)
        {
            if (CompareFloats(Camera.main.aspect, _aspectRatios[i], 0.01f))
            {
                return i;
            }
        }
        return -1;
    }
    private bool CompareFloats(float f1, float f2, float precision)
    {
        return Mathf.Abs(f1 - f2) <= precision;
    }
}
