/*
 * Each frame sends a movement vector through _onMovementInput. The vector comes from the keyboard
 * axes unless SetInputDirection has supplied a nonzero external direction, and nothing is sent
 * while _data.CanMove is not free.
 */
using Frictionless;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CharacterMovementController))]
public class MovementInput : MonoBehaviour
{
    public UnityEventVoid OnPressMobility = new UnityEventVoid();

    // Inspector attributes

    [SerializeField] private UnityEventVector2 _onMovementInput;
    [SerializeField] private CharacterDataController _data;
    [SerializeField] private bool _externalInput;

    // Controll attributes

    private Vector2 _inputAxis;

    private void Update()
    {
        if (!_data.CanMove.Free)
        {
            return;
        }

        if (!_externalInput)
        {
            _inputAxis = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

            // Diagonal keys give (1,1) with a length of about 1.41, which is normalized to about
            // (0.71,0.71) so diagonals are not faster.
            if (_inputAxis.magnitude > 1)
            {
                _inputAxis.Normalize();
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                OnPressMobility.Invoke();
            }
        }

        _onMovementInput.Invoke(_inputAxis);
    }

    public void SetInputDirection(Vector2 direction)
    {

        // A zero direction hands control back to the keyboard axes; any other value is resent
        // every frame until it is replaced.
        if (direction.magnitude == 0)
        {
            _externalInput = false;
        }
        else
        {
            _externalInput = true;
        }

        _inputAxis = direction;
    }
}
