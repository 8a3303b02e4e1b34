/*
 * Holds plain data describing a level: a two-color palette, a demotivator string, layout numbers,
 * and groups of floats for terrain pieces, coins and enemies. Both structs are marked Serializable
 * so Unity can show and save them in the inspector. Their constructors only copy arguments into
 * fields.
 */
using UnityEngine;

[System.Serializable]
public struct LvlPalette
{
    public Color outline;
    public Color flat;

    /// <summary>
    /// Arguments map in order, o to outline and f to flat.
    /// </summary>
    public LvlPalette(Color o, Color f)
    {
        outline = o;
        flat = f;
    }
}

[System.Serializable]
public struct Lvl
{
    /// <summary>
    /// Lvl and LvlPalette are value types, so a Lvl read out of an array or field is a copy.
    /// Changing the copy leaves the stored level untouched.
    /// </summary>
    public LvlPalette palette;
    public string demotivator;

    public int length;
    public int rowSkip;
    public float speed;

    //Platforms and Terrain Decor
    public float chance_ceiling;
    public float chance_floor;
    public float chance_ledge;
    public float chanceStack_ledge;
    public float chance_overhang;
    public float chanceStack_overhang;
    public float chance_pineTree;
    public float chanceStack_pineTree;
    public float chance_cloud;

    //Pickups
    public float chance_coin;

    //Enemies
    public float e_flying;
    public float e_flyingShoot;
    public float e_flyingShootTrack;
    public float e_turret;
    public float e_turretTrack;

    /// <summary>
    /// Sixteen of the twenty parameters are floats, so two swapped arguments still compile and land
    /// in the wrong fields. Callers must follow the field order exactly.
    /// </summary>
    public Lvl(
                LvlPalette palette,
                string demotivator,
                int length,
                int rowSkip,
                float speed,

                float chance_ceiling,
                float chance_floor,
                float chance_ledge,
                float chanceStack_ledge,
                float chance_overhang,
                float chanceStack_overhang,
                float chance_pineTree,
                float chanceStack_pineTree,
                float chance_cloud,

                float chance_coin,
                float e_flying,
                float e_flyingShoot,
                float e_flyingShootTrack,
                float e_turret,
                float e_turretTrack)
    {
        this.palette = palette;
        this.demotivator = demotivator;

        this.length = length;
        this.rowSkip = rowSkip;
        this.speed = speed;

        this.chance_ceiling = chance_ceiling;
        this.chance_floor = chance_floor;
        this.chance_ledge = chance_ledge;
        this.chanceStack_ledge = chanceStack_ledge;
        this.chance_overhang = chance_overhang;
        this.chanceStack_overhang = chanceStack_overhang;
        this.chance_pineTree = chance_pineTree;
        this.chanceStack_pineTree = chanceStack_pineTree;
        this.chance_cloud = chance_cloud;

        this.chance_coin = chance_coin;

        this.e_flying = e_flying;
        this.e_flyingShoot = e_flyingShoot;
        this.e_flyingShootTrack = e_flyingShootTrack;
        this.e_turret = e_turret;
        this.e_turretTrack = e_turretTrack;
    }

}
