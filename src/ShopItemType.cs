/*
 * Shop enumerations; SmasherType order fixes the integer smasher ids stored in saves.
 */
using UnityEngine;

public enum ShopItemType
{
    Smasher,
    AdvancedItem
}

public enum SmasherType
{
    Standart,
    Metallic,
    Slipper
}

public enum AdvancedItemType
{
    Poison,
    Life
}
