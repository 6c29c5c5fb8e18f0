/// <summary>
/// Starts and stops using an item held in either hand.
/// </summary>
public interface IUsable
{
    public void Use(PlayerAvatarScript playerAvatarScript, bool isRightHand);
    public void StopUse(PlayerAvatarScript playerAvatarScript, bool isRightHand);
}
