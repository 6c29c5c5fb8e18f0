/// <summary>
/// Attaches an item to, or detaches it from, an avatar's chosen hand.
/// </summary>
public interface IPickable
{
    public void RPC_Attach(PlayerAvatarScript playerAvatarScript, bool isRightHand);
    public void RPC_Detach(PlayerAvatarScript playerAvatarScript, bool isRightHand);
}
