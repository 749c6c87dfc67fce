/*
 * Draws a beam that widens to _finalSize with a DOTween X-scale tween. Each frame it stays pinned
 * to the start transform and turns toward the weapons controller's last valid target position. At
 * the end it shrinks and destroys itself. SetLocations must run first, since Update reads the
 * fields it sets. StopEffect freezes the beam's pose, and EndEffect runs the exit tween.
 */
using DG.Tweening;
using UnityEngine;

public class BeamEffect : MonoBehaviour
{
	[SerializeField] private Transform _graphicsPivot;
	[SerializeField] private float _finalSize = 20;

	private Transform _startTarget, _endTarget;

	private WeaponsController _weapons;
	private bool _follow;

	public void SetLocations(Transform start, Transform end, WeaponsController weaponsController)
	{
		_weapons = weaponsController;
		_follow = true;

		_graphicsPivot.DOScaleX(_finalSize, 0.3f);
		_startTarget = start;
		_endTarget = end;
	}	

    // Update is called once per frame
    void Update()
    {
		if (!_follow) return;

		// The aim comes from the controller's last valid target position, not from _endTarget.
		Vector3 finalDirection = (_weapons.LastValidTargetPosition - _startTarget.position).normalized;
		
		_graphicsPivot.transform.position = new Vector3(_startTarget.position.x, _startTarget.position.y, _startTarget.position.z);

		float angle = BlitzHelpers.Angle360(Vector3.up, finalDirection)+90;

		Vector3 newEuler = _graphicsPivot.eulerAngles;
		// Only the z rotation is replaced, so the pivot keeps its existing x and y rotation.
		newEuler.z = angle;
		
		_graphicsPivot.eulerAngles = newEuler;
    }

	public void StopEffect()
    {
		_follow = false;
    }

	public void EndEffect()
    {
		// Destroy runs in the tween's completion callback, so the object lives until the
		// one-second Y shrink has finished.
		_graphicsPivot.DOScaleY(0, 1).OnComplete(()=> 
		{ 
			Destroy(gameObject); 
		});
	}
}
