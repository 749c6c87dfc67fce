/*
 * Runs a cutscene's subtitles and music. On the first Update it starts the music once. After that,
 * each frame shows the subtitle key at _currentSubtitle whenever that index differs from
 * _lastSubtitle, and a left mouse click sends the player to the menu. Because of
 * ExecuteInEditMode, Update also runs in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using K10.Localization;
using K10;
using FMODUnity;

[ExecuteInEditMode]
public class CutsceneSubtitles : MonoBehaviour
{
    [SerializeField] private TextMeshLocalizer _subtitles;
    [SerializeField] private List<string> _subtitleKeys = new List<string>();
    [SerializeField] private int _lastSubtitle = -1;
    [SerializeField] private int _currentSubtitle;
    [SerializeField, EventRef] private string _music;
    private bool _startedMusic;

    private void Update()
    {
        if(!_startedMusic)
        {
            _startedMusic = true;
            MusicManager.Instance.PlayMusic(_music);
        }
        if (_currentSubtitle != _lastSubtitle)
        {
            SetText(_currentSubtitle);
        }

        if(Input.GetMouseButtonDown(0))
        {
            End();
        }
    }

    public void SetText(int index)
    {
        // The index must fall inside _subtitleKeys, or the list indexer throws
        // ArgumentOutOfRangeException.
        _subtitles.TextCode = _subtitleKeys[index];
    }

    public void End()
    {
        LoadingManager.GoToMenu();
    }
}
