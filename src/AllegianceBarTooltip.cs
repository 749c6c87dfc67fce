/*
 * Animates an allegiance-point reward. After an optional delay it opens a bar and a value counter,
 * flies one ball per 100 points toward a target, counts the centre value down and the bar up in
 * steps of 20 per frame, then shrinks everything and hides. Show restarts the master coroutine. On
 * its first run that coroutine builds a pool of 40 ball copies, then launches the ball,
 * centre-value and bar coroutines at staggered times. _valueNumber is shared state: Show sets it,
 * CenterValueRoutine drains it, and the master routine checks it to decide whether it still has to
 * shrink the value object itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class AllegianceBarTooltip : MonoBehaviour
{
    [SerializeField] Slider _bar;
    [SerializeField] GameObject _allegianceBallPrototype;
    [SerializeField] RectTransform _allegianceTarget;

    [SerializeField] TextMeshProUGUI _value;
    [SerializeField] GameObject _allegianceValueObject;

    [SerializeField] GameObject _background;
    [SerializeField] GameObject _container;

    [SerializeField] TextMeshProUGUI _finalValue;
    [SerializeField] RebelRankDisplay _rebelRankDisplay;

    [SerializeField]
    List<GameObject> _allegianceBalls = new List<GameObject>();

    /// <summary>
    /// Only this master routine is stopped when Show is called again, so child coroutines that are
    /// already running keep going.
    /// </summary>
    Coroutine _animationRountine;
    private int _valueNumber;
    private bool _setup;

    Vector2 _targetOffset;
    /// <summary>
    /// Clones the prototype 40 times under the prototype's parent, once per component lifetime
    /// thanks to _setup. AllegianceBallsRoutine indexes this list by ball number, so the pool
    /// covers values up to 4099 (4099 / 100 = 40 balls).
    /// </summary>
    void SetupBalls()
    {
        if (_setup)
            return;
        for (int i = 0; i < 40; i++)
        {
            _allegianceBalls.Add(Instantiate(_allegianceBallPrototype));
            _allegianceBalls[i].transform.SetParent(_allegianceBallPrototype.transform.parent);
            _allegianceBalls[i].transform.localScale = Vector3.one;
            _allegianceBalls[i].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            _allegianceBalls[i].SetActive(false);
        }
        _allegianceBallPrototype.SetActive(false);
        _setup = true;
    }
    public void Show(int value, int begginingValue, int endValue, EWeaponOperation operation)
    {
        if (_animationRountine != null)
            StopCoroutine(_animationRountine);
        // Crafting waits 3 seconds before the animation starts, while any other operation starts
        // it at once.
        _animationRountine = StartCoroutine(AnimationRoutine(value, begginingValue, endValue, operation== EWeaponOperation.craft ? 3: 0));
        // Assigned after StartCoroutine, but the coroutine first reads _valueNumber only after its
        // initial yield, so it still sees this value.
        _valueNumber = value;
        _value.text = value.ToString();
    }

    IEnumerator AnimationRoutine(int value, int begginingValue, int endValue, float wait)
    {
        SetupBalls();
        yield return new WaitForSeconds(wait);
        _container.SetActive(true);
        _background.SetActive(true);
        _allegianceBalls[0].SetActive(true);
        _bar.value = (float)begginingValue / (float)endValue;
        _finalValue.text = begginingValue.ToString() + "/" + endValue.ToString();

        // Integer division gives one ball per whole 100 points. For example, 250 gives 2 balls
        // launched 0.25 s apart, so all balls leave within about half a second. Below 100 there
        // are no balls and the ball loop never runs.
        var balls = value / 100;
        var interval = 0.5f / balls;
        // The value object and the bar start flattened (Y scale 0) and bounce open over 0.3 s.
        _allegianceValueObject.transform.localScale = new Vector3(1, 0, 1);
        _allegianceValueObject.transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBounce);

        _bar.transform.localScale = new Vector3(1, 0, 1);
        _bar.transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBounce);

        // Timeline from here: countdown and balls at 0.25 s, bar fill at 0.75 s, value shrink at
        // 1.25 s if still needed, bar close at 1.75 s, Hide at 1.9 s.
        yield return new WaitForSeconds(.25f);
        StartCoroutine(CenterValueRoutine());
        StartCoroutine(AllegianceBallsRoutine(balls, interval));
        yield return new WaitForSeconds(.5f);
        StartCoroutine(BarRoutine(begginingValue, endValue, value));

        yield return new WaitForSeconds(.5f);
        // CenterValueRoutine shrinks the value object itself once it reaches zero, so this only
        // acts when the count has not drained yet.
        if (_valueNumber > 0)
        {
            // Kills the running scale tween first so two tweens do not drive the same scale at
            // once.
            _allegianceValueObject.transform.DOKill();
            _allegianceValueObject.transform.DOScaleY(0, 0.3f).SetEase(Ease.OutBounce);
        }

        yield return new WaitForSeconds(.5f);
        _bar.transform.DOKill();
        _bar.transform.DOScaleY(0, 0.15f).SetEase(Ease.OutBounce);

        yield return new WaitForSeconds(.15f);
        Hide();
    }
    IEnumerator AllegianceBallsRoutine(int balls, float interval)
    {
        for (int i = 0; i < balls; i++)
        {
            var trans = _allegianceBalls[i].GetComponent<RectTransform>();
            // Copies the loop variable because the OnComplete lambda runs later, after i has moved
            // on.
            int index = i;
            _allegianceBalls[i].SetActive(true);
            trans.anchoredPosition = Vector2.zero;
            // One jump to the target's world position over 0.3–0.7 s. The jump power is random
            // between -1 and 0.3, so some arcs dip instead of rising. The ball hides when it
            // lands.
            trans.
                DOJump(_allegianceTarget.position, Random.Range(-1.0f,0.3f),1, Random.Range(0.3f,0.7f)).
                SetEase(Ease.InSine).
                OnComplete(() => _allegianceBalls[index].SetActive(false));
            yield return new WaitForSeconds(interval);
        }
    }
    IEnumerator BarRoutine(int begginingValue, int endValue, int value)
    {
        int fraction = 20;
        int currentValue = begginingValue;

        // The target is clamped to 0..endValue. For example, begin 90, value 50, end 100 gives max
        // 100, so one step fills the bar and the text reads 100/100.
        int max = Mathf.Clamp(begginingValue + value, 0,endValue);
        while (currentValue < max)
        {
            // Min stops the last step from overshooting the target.
            currentValue = Mathf.Min(currentValue + fraction, max);
            yield return null;
            _bar.value = (float)currentValue / (float)endValue;
            _finalValue.text = currentValue.ToString() + "/" + endValue.ToString();
        }
        // Refreshes the rank display only after the bar has finished filling.
        _rebelRankDisplay.UpdateCurrencies();
    }

    IEnumerator CenterValueRoutine()
    {
        yield return new WaitForSeconds(.2f);
        while (_valueNumber > 0)
        {
            // Drops 20 per frame. For example, 50 shows 30, then 10, then reaches -10, which is
            // set to 0 and triggers the shrink without writing 0 to the text.
            _valueNumber -= 20;
            if (_valueNumber <= 0)
            {
                _allegianceValueObject.transform.DOKill();
                _allegianceValueObject.transform.DOScaleY(0, 0.3f).SetEase(Ease.OutBounce);
                _valueNumber = 0;
            }
            else
            {
                _value.text = _valueNumber.ToString();
            }
            yield return null;
        }
    }

    public void Hide()
    {
        _container.SetActive(false);
        _background.SetActive(false);

        // Hiding also starts the rebel-rank tutorial once the rank is 1 or higher.
        if (GlobalStatsManager.RebelRank() >= 1)
        {
            TutorialController.Instance.PlayTutorial(ETutorialKey.rebelRank, true);
        }
    }
}
