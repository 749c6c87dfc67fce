/*
 * Keeps one menu screen visible at a time in answer to ChangeScreen messages, for which it
 * registers with the MessageRouter from ServiceFactory in Start. Main and gundex are toggled as
 * plain GameObjects. Info, options and pregame go through their managers' enable and disable
 * methods, and the info and pregame screens receive the data they show as they open.
 */
using Frictionless;
using UnityEngine;

/// <summary>
/// Handles ChangeScreen in the main menu: hides the screen it comes from, then shows the one it
/// goes to. The info screen shows the weapon selected in the gundex.
/// </summary>
public class MenuNavigator : MonoBehaviour
{
    [SerializeField] private GameObject _mainScreen;
    [SerializeField] private GundexScreenManager _gundexScreen;
    [SerializeField] private WeaponInfoScreenManager _weaponInfoScreen;
    [SerializeField] private OptionsScreenManager _optionsScreen;
    [SerializeField] private PregameScreenManager _pregameScreen;

    private void Start()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.ChangeScreen>(OnChangeScreen);
    }

    private void OnChangeScreen(MessageTypes.ChangeScreen message)
    {
        // Hiding comes first, so a message whose from and to are the same screen leaves that
        // screen shown.
        SetScreen(message.from, false);
        SetScreen(message.to, true);
    }

    private void SetScreen(EMenuScreen screen, bool show)
    {
        switch (screen)
        {
            case EMenuScreen.main:
                _mainScreen.SetActive(show);
                break;
            case EMenuScreen.gundex:
                _gundexScreen.gameObject.SetActive(show);
                break;
            case EMenuScreen.info when show:
                // Reads the gundex selection at the moment info opens, so the selection must be
                // set before the switch is sent.
                _weaponInfoScreen.EnableScreen(_gundexScreen.SelectedWeapon.Sheet);
                break;
            case EMenuScreen.info:
                _weaponInfoScreen.DisableScreen();
                break;
            case EMenuScreen.options when show:
                _optionsScreen.EnableScreen();
                break;
            case EMenuScreen.options:
                _optionsScreen.DisableScreen();
                break;
            case EMenuScreen.pregame when show:
                _pregameScreen.EnableScreen(GlobalStatsManager.SelectedStage);
                break;
            case EMenuScreen.pregame:
                _pregameScreen.DisableScreen();
                break;
        }
    }
}
