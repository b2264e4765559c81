/*
 * Tags a world object with an item type and an animated-collectable variant, and turns the type
 * into a localized name. The key is "item_" plus the lowercased enum name, so GoldBag looks up
 * "item_goldbag".
 */
using UnityEngine;
using System;

public class Item : MonoBehaviour
{
    /// <summary>
    /// Member names become localization keys, and GoldBag uses IDs as keys for animated molds.
    /// Values are implicit, so inserting a member renumbers every later one.
    /// </summary>
    public enum ItemID
    {
            ArcticHerb,
            ZodiacStone,
            Mold, Gold, Gem,
            Potion,
            Frostberry, PineLog,
            GreenMushroom, BlueMushroom, RedMushroom,
            WoodenPlank, BottleMap, Xp, Coconut, EmeraldEgg,
            FlowerBud, Nest, TropicalPlant, Shell, PalmLog,
            StickyTar,
            None, //If the mold doesn't have any item
            Dynamite, Sword, Shield, AnimatedCollectable, PirateSword, GoldBag, CrabEgg, AnimatedMold, ElennasBow, Artifact,
            Arrow, CrystalWeed, Serpentvine, FieryBrimstone,
            WoodenScrap,
            MetalScrap,
            RelicAmulet,
    };

    public enum AnimatedCollectableType
    {
        typeA,
        typeB, // legacy
        None
    };

    public ItemID ID;

    public AnimatedCollectableType animatedType;

    public string ItemName
    {
        get
        {
            return LocalizationsManager.GetLocaleString("item_" + ID.ToString().ToLower());
        }
    }

    //added a static version of ItemName getter to get a name bypassing an Item instance (which might sometimes not be available)
    public static string GetNameFromID(ItemID eID)
    {
        // Builds the same key as ItemName, so both return the same string for a given ID.
        return LocalizationsManager.GetLocaleString("item_" + eID.ToString().ToLower());
    }
}
