// Use this enum type for implement common code that can be applied to weapons.
// Choose weapon type between difference weapons using this enum type.

public enum WeaponType
{
    /// <summary>
    /// Gun is 0, so an unset WeaponType reads as Gun.
    /// </summary>
    Gun,
    TwoHandGun,
    SpecialItem,
    Hitter
}
