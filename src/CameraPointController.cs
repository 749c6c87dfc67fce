using Cinemachine;
using UnityEngine;

/// <summary>
/// The point the virtual camera follows. It eases towards its target every frame, keeping its own
/// depth.
/// </summary>
public class CameraPointController : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera _virtualCamera;
    [SerializeField] private float _followSpeed = 5f;

    private Transform _target;
    private Transform _transform;

    private Vector3 TargetPosition => new Vector3(_target.position.x, _target.position.y, _transform.position.z);

    private void Awake()
    {
        _transform = transform;
    }

    public void SetTarget(Transform target)
    {
        _target = target;
    }

    public void TeleportToTarget()
    {
        _transform.position = TargetPosition;
    }

    public void SetSize(float orthographicSize)
    {
        _virtualCamera.m_Lens.OrthographicSize = orthographicSize;
    }

    private void LateUpdate()
    {
        if (_target == null)
        {
            return;
        }

        _transform.position = Vector3.Lerp(_transform.position, TargetPosition, _followSpeed * Time.deltaTime);
    }
}
