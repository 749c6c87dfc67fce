/*
 * Loads the evasion behaviour for a character and gates its use with a cooldown and the
 * CanUseSkill semaphore. While an evasion runs, an internal semaphore blocks shooting until the
 * behaviour invokes OnEvasionEnd.
 */
using UnityEngine;
using UnityEngine.Events;

public class EvasionController : MonoBehaviour
{
    [SerializeField]
    private CharacterDataController _data;

    private EvasionBase _evasion;

    private CharacterSheet _character;

	private float _cooldown;


    public UnityEventVoid StartEvasion = new();
    public UnityEventVoid EndEvasionAnimation = new();

    Semaphore _onEvasion = new();

    public CharacterSheet Character => _character;
    public float Cooldown
    {
        get
        {
            // Returns the fraction of the cooldown still remaining; 1.5 s left of 3 gives 0.5.
            // _cooldown keeps falling below zero, so the value turns negative once the evasion is
            // ready.
            if (_character != null)
            {
                return _cooldown / _character.EvasionCooldown;
            }
            else
            {
                return 0f;
            }
        }
    }
    public CharacterDataController Data => _data;

    public void OnLoadCharacter(CharacterSheet character)
	{
		_character = character;

		switch (_character.Character)
		{
			case ECharacter.Jimmy:
				_evasion = new EvasionJimmy(this);
                break;
			case ECharacter.Pinkyy:
				_evasion = new EvasionPinkyy(this);
                break;
			case ECharacter.Raff:
                _evasion = new EvasionRaff(this);
                break;
            case ECharacter.Ace:
                _evasion = new EvasionAce(this);
                break;
            // Enemies get no evasion object, so the null-conditional below adds no end listener.
            case ECharacter.Enemy:
				break;
			default:
				break;
		}

        _evasion?.OnEvasionEnd.AddListener(() => _onEvasion.Release(this));

        _onEvasion.OnFalseState.Register(() => _data.CanShot.Block(this));
        _onEvasion.OnTrueState.Register(() => _data.CanShot.Release(this));
    }

	private void Update()
	{
		_cooldown -= Time.deltaTime;
	}

	public void PerformEvasion()
	{
        if (!_data.CanUseSkill.Free)
        {
            return;
        }

		// Ready once the counter reaches zero or below; each use resets it to the sheet's full
		// EvasionCooldown.
		if(_cooldown > 0)
		{
			return;
		}

        StartEvasion.Invoke();

        _onEvasion.Block(this);

        _cooldown = _character.EvasionCooldown;

		_evasion.Perform();
	}
}
