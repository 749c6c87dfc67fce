/*
 * Lists a region's loot from a pool of prototype copies: weapons first as blueprint entries, then
 * ingredients. The pool grows only when more entries are needed than exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaInfoPanel : MonoBehaviour
{
    [SerializeField] GameObject _ingredientPrototype;

    List<GameObject> _guis = new List<GameObject>();

    public void BuildPanel(List<IngredientValue> ingredientList, List<WeaponSheet> weaponList)
    {
        // Hides the prototype so it never appears as an entry. Copies made from it afterwards
        // start inactive too and are switched on only when used.
        _ingredientPrototype.SetActive(false);
        // The pool never shrinks; surplus entries stay hidden by the next loop.
        if (_guis.Count < ingredientList.Count + weaponList.Count)
        {
            CreatePool(ingredientList.Count + weaponList.Count - _guis.Count);
        }

        foreach (var item in _guis)
        {
            item.SetActive(false);
        }
        // One index runs through both loops. For example, 2 weapons and 3 ingredients fill entries
        // 0–4 in that order.
        int i = 0;

        foreach (var item in weaponList)
        {
            _guis[i].SetActive(true);
            _guis[i].GetComponent<LootDisplay>().SetIngredient("Blueprint", item.NameTag, item.Rarity, item.WeaponData.Icon, ELootType.Recipe);
            i++;
        }

        for (int j = 0; j < ingredientList.Count; j++)
        {
            _guis[i].SetActive(true);
            _guis[i].GetComponent<LootDisplay>().SetIngredient(ingredientList[j].Ingredient);
            i++;
        }
    }

    /// <summary>
    /// Each copy sits under the prototype's parent at local origin with unit scale.
    /// </summary>
    void CreatePool(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var go = Instantiate(_ingredientPrototype);
            go.transform.SetParent(_ingredientPrototype.transform.parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            _guis.Add(go);
        }
    }
}
