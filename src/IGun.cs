/// <summary>
/// Gun ammo state: current ammo and magazine are settable, and the maximum is read-only.
/// </summary>
public interface IGun
{
    int CurrentAmmo { get; set; }
    int MaxAmmo { get; }
    int CurrentMagazine { get; set; }
}
