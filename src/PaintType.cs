/// <summary>
/// Paint modes: direction, height, masks, fur add/delete, twist, reset, smoothing, width, color.
/// </summary>
public enum PaintType
{
    DIRECTION_ROOT,
    HEIGHT,
    RAISE,
    MASK,
    ADD_FUR,
    DELETE_FUR,
    WIND_MAX_DISTANCE,
    CLUMPING_MASK,
    DIRECTION_BEND,
    DIRECTION_ORIENTATION,
    TWIST,
    RESET,
    ATTRACT,
    SMOOTH,
    WIDTH,
    COLOR_OVERRIDE
}
