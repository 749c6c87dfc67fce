/*
 * Shakes a Cinemachine camera in response to OnScreenShake messages from the Frictionless
 * MessageRouter. It sets the Perlin noise amplitude and lowers it linearly each frame. A new
 * message restarts the shake at its own intensity.
 */
using Cinemachine;
using UnityEngine;

public class ScreenShakeController : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera _virtualCamera;
    [SerializeField] private float _decaySpeed = 3f;

    private CinemachineBasicMultiChannelPerlin _cameraNoise;
    private Coroutine _shakeRoutine;

    private void Start()
    {
        Frictionless.ServiceFactory.Instance.Resolve<Frictionless.MessageRouter>().AddHandler<MessageTypes.OnScreenShake>(AddShake);

        _cameraNoise = _virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    private void OnDestroy()
    {
        Frictionless.ServiceFactory.Instance.Resolve<Frictionless.MessageRouter>().RemoveHandler<MessageTypes.OnScreenShake>(AddShake);
    }

    public void AddShake(MessageTypes.OnScreenShake message)
    {
        if (_shakeRoutine != null)
        {
            StopCoroutine(_shakeRoutine);
        }

        _shakeRoutine = StartCoroutine(ShakeRoutine(message.intensity));
    }

    private System.Collections.IEnumerator ShakeRoutine (float intensity)
    {
        float currentShakeAmplitude = intensity;

        while(currentShakeAmplitude > 0f)
        {
            _cameraNoise.m_AmplitudeGain = currentShakeAmplitude;
            // The amplitude falls by _decaySpeed per second, so intensity 1.5 with the default 3
            // reaches zero after about 0.5 seconds.
            currentShakeAmplitude -= Time.deltaTime * _decaySpeed;
            yield return null;
        }

        // The loop exits after writing a positive value, so zero is set here to end the shake.
        _cameraNoise.m_AmplitudeGain = 0f;

        yield break;
    }
}
