/*
 * Shows floating totals for loot the player collects, driven by collect messages on the
 * MessageRouter. Each message maps to a string key. A key already on screen adds to its running
 * total and restarts its 3-second lifetime. A new key takes a display either from a pool
 * (ingredients, recipes) or from a fixed display (soft currency, allegiance, or an ammo display
 * parented to the player). _currentList tracks live keys, and DestroyText removes each key when
 * its time runs out. Handlers are added in Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Frictionless;
using MessageTypes;
using static RarityConfig;

public class LootCollectDisplayManager : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] GameObject _dropCollectDisplayElement;
    [SerializeField] GameObject _ammoCollectDisplayElement;

    [Header("Scene Refs")]
    [SerializeField] Transform _lootDisplayContainer;
    private Transform _playerTransform;
    [SerializeField] private GameplatLootDisplay _bountyCollectDisplay;
    [SerializeField] private GameplatLootDisplay _rebelPtsCollectDisplay;

    private GameplatLootDisplay _ammoCollectDisplay;

    /// <summary>
    /// Seeded in Start with 10 inactive copies of the drop element.
    /// </summary>
    ObjectPool<GameObject> _lootObjectPool;
    /// <summary>
    /// A key is present only while its lifetime coroutine is running.
    /// </summary>
    private Dictionary<string, TextInstance> _currentList = new Dictionary<string, TextInstance>();

    private float destroyWait = 3f;

	private void Start()
	{
        // The player must exist when Start runs, because the ammo display is created as its child.
        _playerTransform = GameplaySceneInitializer.Instance.Player.transform;

        List<GameObject> loot = new List<GameObject>();
        for (int i = 0; i <10; i++)
        {
            loot.Add(GenerateNewObject(_dropCollectDisplayElement, _lootDisplayContainer));
        }
        _lootObjectPool = new ObjectPool<GameObject>(loot, () =>
        {
            return GenerateNewObject(_dropCollectDisplayElement, _lootDisplayContainer);
        }, 2);

        // Parented to the player so it follows them. Every ammo type resolves to this one display
        // in GetNonPooledObject.
        var ammoDisplay = Instantiate(_ammoCollectDisplayElement, _playerTransform);
        _ammoCollectDisplay = ammoDisplay.GetComponent<GameplatLootDisplay>();

        _rebelPtsCollectDisplay.gameObject.SetActive(false);
        _bountyCollectDisplay.gameObject.SetActive(false);


        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootIngredient>(OnCollectLootIngredient);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootCurrency>(OnCollectLootCurrency);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootRecipe>(OnCollectLootRecipe);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootAmmo>(OnCollectLootAmmo);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootMedkit>(OnCollectLootMedkit);

    }

    /// <summary>
    /// Removes the same five handlers so the router stops calling into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<CollectLootIngredient>(OnCollectLootIngredient);
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<CollectLootCurrency>(OnCollectLootCurrency);
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<CollectLootRecipe>(OnCollectLootRecipe);
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<CollectLootAmmo>(OnCollectLootAmmo);
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<CollectLootMedkit>(OnCollectLootMedkit);
    }
	/// <summary>
	/// Metho that checks if the loot already exist, and increments the amount, or creates a new one
	/// </summary>
	private void DisplayMessage(string key, int value, Color color, bool pooled)
    {
        // A repeat key adds to the existing total. For example, ammo pickups of 10 and then 5
        // within 3 s show 15.
        if (_currentList.ContainsKey(key))
        {
            var textInstance = _currentList[key];
            textInstance.Object.SetActive(true);
            var guiController = textInstance.Object.GetComponentInChildren<GameplatLootDisplay>();

            textInstance.AddValue(value);
            guiController.valueAnim.Play("ValueChange");
            // Stopping the old countdown keeps one lifetime per key. Otherwise the first countdown
            // would hide the entry and drop the key early.
            StopCoroutine(textInstance.LifetimeRoutine);
            textInstance.LifetimeRoutine = StartCoroutine(DestroyText(textInstance.Object, key, pooled));
        }
        else
        {
            GameplatLootDisplay lootDisplay;
            if (pooled)
                lootDisplay = _lootObjectPool.GetObject().GetComponentInChildren<GameplatLootDisplay>(true);
            else
                lootDisplay = GetNonPooledObject(key);

            lootDisplay.gameObject.SetActive(true);
            lootDisplay.valueAnim.Play("ValueChange");

            var lifetimeRoutine = StartCoroutine(DestroyText(lootDisplay.gameObject, key, pooled));
            // The key is passed as both key and text, and TextInstance shows Key, so the label is
            // built from the key string.
            _currentList.Add(key, new TextInstance(key, lootDisplay.gameObject, lootDisplay, key, color, value, lifetimeRoutine));
        }
    }
    private IEnumerator DestroyText(GameObject go, string key, bool pooled)
    {
		yield return new WaitForSeconds(destroyWait);

        go.SetActive(false);
        // Only pooled objects go back to the pool; the fixed displays are just hidden.
        if (pooled)
            _lootObjectPool.ReleaseObject(go);

        _currentList.Remove(key);

    }
    /// <summary>
    /// Currency types other than these two produce no display.
    /// </summary>
    void OnCollectLootCurrency(CollectLootCurrency lootCurrency)
    {
        if (lootCurrency.currencyType == ECurrencyType.Allegiance)
        {
            DisplayMessage(ECurrencyType.Allegiance.ToString(), lootCurrency.amount, Color.black, false);
        }
        else if (lootCurrency.currencyType == ECurrencyType.SoftCurrency)
        {
            DisplayMessage(ECurrencyType.SoftCurrency.ToString(), lootCurrency.amount, Color.black, false);
        }
    }
    void OnCollectLootIngredient(CollectLootIngredient lootIngredient)
    {
        // Keys on rarity plus "loot", so all ingredients of one rarity share a single running
        // total. The colour is the rarity colour at 75% added to black.
        DisplayMessage((lootIngredient.rarity + "loot"),
            lootIngredient.amount,
            Color.black + RarityConfiguration.Colors[(int)lootIngredient.rarity] * 0.75f, true);
    }

    void OnCollectLootRecipe(CollectLootRecipe lootRecipe)
    {
       // Recipes add 0, so a repeat of the same weapon only restarts its lifetime.
       DisplayMessage(lootRecipe.weapon.NameTag, 0, (Color.magenta), true);
    }

    void OnCollectLootAmmo(CollectLootAmmo lootAmmo)
    {
        Color color = ConfigurationsCache.AmmoConfiguration.GetColor(lootAmmo.ammoType);

        DisplayMessage(lootAmmo.ammoType.ToString(), lootAmmo.amount, color, false);
    }
    void OnCollectLootMedkit(CollectLootMedkit lootMedkit)
    {
    }

    /// <summary>
    /// The first two cases match the ECurrencyType names used as keys in OnCollectLootCurrency. Any
    /// other non-pooled key, meaning ammo types, gets the ammo display.
    /// </summary>
    GameplatLootDisplay GetNonPooledObject(string key)
    {
        switch (key)
        {
            case "SoftCurrency":
                return _bountyCollectDisplay;
            case "Allegiance":
                return _rebelPtsCollectDisplay;
            default:
                return _ammoCollectDisplay;
        }
    }

    GameObject GenerateNewObject(GameObject pooledObject, Transform parent)
    {
        var newObject = Instantiate(pooledObject,parent);
        newObject.SetActive(false);
        return newObject;
    }
}
/// <summary>
/// Running total for one on-screen key. The constructor and every AddValue push Color, Key and
/// Value to the display through SetLoot.
/// </summary>
public class TextInstance
{
    public int Value;
    public GameObject Object;
    public string Key;

    public Coroutine LifetimeRoutine;

    private string Text;
    private Color Color;
    private GameplatLootDisplay LootDisplay;

    public TextInstance(string key, GameObject gameObject, GameplatLootDisplay lootDisplay, string text, Color color, int value, Coroutine lifetimeRoutine)
    {
        LootDisplay = lootDisplay;
        Value = value;
        Object = gameObject;
        Key = key;
        LifetimeRoutine = lifetimeRoutine;

        Text = text;
        Color = color;
        UpdateText();
    }
    public void AddValue(int value)
    {
        Value += value;
        UpdateText();
    }
    void UpdateText()
    {
        LootDisplay.SetLoot(Color, Key, Value);
    }
}
