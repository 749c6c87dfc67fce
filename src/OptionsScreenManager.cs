/*
 * Runs the options screen by turning each setting change into a command that one Invoker adds and
 * advances at once: slider moves become volume deltas, and the two cycle buttons become language
 * and joystick changes. Apply clears the invoker and keeps the changes, while close undoes all of
 * them first; both then route to the main screen. UpdateDisplay syncs the controls to the save
 * each time the screen opens.
 */
#region

using System;
using Frictionless;
using K10.Localization;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using Random = UnityEngine.Random;

#endregion

/// <summary>
///     Script that controls the options
/// </summary>
public class OptionsScreenManager : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Color _backgroundColor;

    [Header("Menu UI Elements")]
    [SerializeField]
    private Slider _musicVolumeSlider;

    [SerializeField]
    private Slider _sfxVolumeSlider;

    [SerializeField]
    private CicleButton _languageSelectionCicleButton;

    [SerializeField]
    private CicleButton _controlModeSelectionCicleButton;

    [SerializeField]
    private TextMeshLocalizer _controlTextLocalizer;

    [SerializeField]
    private Button _clearSaveDataButton;

    [SerializeField]
    private Button _applyChangesButton;

    [SerializeField]
    private Button _closeScreenButton;

    private CommandSystem.Invoker _invoker;
    private float _previousMusicVolumeValue;
    private float _previousSfxVolumeValue;
    private int _currentLanguageIndex;
    private int _currentJoystickIndex;

    private void Start()
    {
        _invoker = new CommandSystem.Invoker();
        _languageSelectionCicleButton.onButtonPressed.AddListener(OnLanguageChanged);
        _controlModeSelectionCicleButton.onButtonPressed.AddListener(OnJoystickModeChanged);
        _applyChangesButton.onClick.AddListener(OnApplyChanges);
        _closeScreenButton.onClick.AddListener(OnRevertChanges);
        _clearSaveDataButton.onClick.AddListener(OnClearData);
    }

    public void EnableScreen()
    {
        gameObject.SetActive(true);

        UpdateDisplay();
    }

    public void DisableScreen()
    {
        gameObject.SetActive(false);
    }

    private void RaiseChangeScreenMessage(EMenuScreen toScreen)
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new MessageTypes.ChangeScreen
        {
            from = EMenuScreen.options,
            to = toScreen
        });
    }

    private void UpdateDisplay()
    {
        // Listeners come off first because setting Slider.value fires onValueChanged, which would
        // record the save's own values as user changes.
        _musicVolumeSlider.onValueChanged.RemoveListener(OnMusicVolumeChange);
        _sfxVolumeSlider.onValueChanged.RemoveListener(OnSfxVolumeChange);

        _musicVolumeSlider.value = GlobalStatsManager.PlayerSave.MusicVolume;
        _sfxVolumeSlider.value = GlobalStatsManager.PlayerSave.SfxVolume;
        _controlTextLocalizer.TextCode = "ControlMode" + GlobalStatsManager.PlayerSave.SelectedJoystickType;
        // IndexOf yields -1 if the current culture is not in the list, and the wrap in
        // OnLanguageChanged still brings the next step into range.
        _currentLanguageIndex = new System.Collections.Generic.List<string>(RosettaStone.PossibleCultures).IndexOf(RosettaStone.CurrentCulture);
        _currentJoystickIndex = (int) GlobalStatsManager.PlayerSave.SelectedJoystickType;

        _musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChange);
        _sfxVolumeSlider.onValueChanged.AddListener(OnSfxVolumeChange);
        // Baselines are taken after the sliders are set, so the next move is measured from the
        // value now shown.
        _previousMusicVolumeValue = _musicVolumeSlider.value;
        _previousSfxVolumeValue = _sfxVolumeSlider.value;
    }

    private void OnMusicVolumeChange(float value)
    {
        // Only the change since the last event is recorded, e.g. a slider going from 0.5 to 0.8
        // records +0.3, so one drag becomes many small commands whose reverts add back to the
        // starting volume.
        _invoker.AddCommand(new VolumeChangeCommand(value - _previousMusicVolumeValue, EAudioType.music));
        _invoker.Advance();
        _previousMusicVolumeValue = value;
    }

    private void OnSfxVolumeChange(float value)
    {
        _invoker.AddCommand(new VolumeChangeCommand(value - _previousSfxVolumeValue, EAudioType.sfx));
        _invoker.Advance();
        _previousSfxVolumeValue = value;
    }

    private void OnLanguageChanged(int indexDelta)
    {
        // Wraps the index both ways: with three cultures, 0 minus 1 gives -1 and becomes 2, and 2
        // plus 1 gives 3 and becomes 0.
        _currentLanguageIndex += indexDelta;
        if (_currentLanguageIndex < 0)
            _currentLanguageIndex = RosettaStone.PossibleCultures.Count - 1;
        _currentLanguageIndex %= RosettaStone.PossibleCultures.Count;
        var newLanguage = RosettaStone.PossibleCultures[_currentLanguageIndex];
        _invoker.AddCommand(new LanguageChangeCommand(RosettaStone.CurrentCulture, newLanguage));
        _invoker.Advance();
    }

    private void OnJoystickModeChanged(int indexDelta)
    {
        _currentJoystickIndex += indexDelta;
        if (_currentJoystickIndex < 0)
            _currentJoystickIndex = Enum.GetValues(typeof(EJoystickType)).Length - 1;
        _currentJoystickIndex %= Enum.GetValues(typeof(EJoystickType)).Length;
        // Casting the index back to EJoystickType presumes the enum's values run from 0 up to its
        // count minus one.
        _invoker.AddCommand(
            new ControlModeChangeCommand(GlobalStatsManager.PlayerSave.SelectedJoystickType,
                                         (EJoystickType) _currentJoystickIndex));
        _invoker.Advance();
        // The label is read back from the save after Advance, so it shows the type the invoker
        // actually applied.
        _controlTextLocalizer.TextCode = "ControlMode" + GlobalStatsManager.PlayerSave.SelectedJoystickType;
    }

    private void OnApplyChanges()
    {
        _invoker.Clear();
        RaiseChangeScreenMessage(EMenuScreen.main);
    }

    private void OnRevertChanges()
    {
        // Undo must come before Clear; in the other order there would be nothing left to revert.
        _invoker.UndoAll();
        _invoker.Clear();
        RaiseChangeScreenMessage(EMenuScreen.main);
    }

    private void OnClearData()
    {
        GlobalStatsManager.GenerateNewSaveData();
        // The new save's volumes reach the buses and the sliders, and earlier changes are no
        // longer reverted on close.
        _invoker.Clear();
        SceneInitializerBase.ApplySavedVolumes();
        UpdateDisplay();
    }
}
