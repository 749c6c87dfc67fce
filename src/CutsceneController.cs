/*
 * Starts the cutscene music when the scene begins, waits the serialized animation time in two
 * steps, and then loads the menu.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneController : MonoBehaviour
{
    [SerializeField] private float _animationTime;
    [SerializeField, EventRef] private string _music;

    private void Start()
    {
        MusicManager.Instance.PlayMusic(_music);
        StartCoroutine(Duration());
    }

    private IEnumerator Duration()
    {
        yield return new WaitForSeconds(1);

        // This wait and the one-second wait above add up to _animationTime in total.
        yield return new WaitForSeconds(_animationTime - 1);
        GoToMenu();
    }

    public void GoToMenu()
    {
        LoadingManager.GoToMenu();
    }
}
