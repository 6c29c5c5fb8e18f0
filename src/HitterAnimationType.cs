// This E num type provides this weapon how animation should be played. 
public enum HitterAnimationType
{
    /// <summary>
    /// Bat is 0, so an unset field reads as Bat.
    /// </summary>
    Bat,
    GolfStick
}
