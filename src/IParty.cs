/// <summary>
/// Party action invoked with the acting avatar and which hand.
/// </summary>
public interface IParty
{
    public void Party(PlayerAvatarScript playerAvatarScript, bool isRightHand);
}
