using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    /// <summary>
    /// On contact with a Player-tagged object, points its PortalPlayerBehaviour at this portal's
    /// sibling exit and starts its fade.
    /// </summary>
    public class PortalScript : NetworkBehaviour
    { 
        public GameObject gamePlayer;
        public PortalPlayerBehaviour portalPlayerBehaviour;

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                gamePlayer = collision.gameObject;

                if (gamePlayer != null)
                {
                    portalPlayerBehaviour = gamePlayer.GetComponent<PortalPlayerBehaviour>();

                    if (portalPlayerBehaviour != null)
                    {
                        // Requires a sibling named "PortalExit" under this portal's parent; Find
                        // returns null otherwise.
                        portalPlayerBehaviour.portalExitPosition = transform.parent.Find("PortalExit");
                        portalPlayerBehaviour.timerCountStarter = true;
                    }
                }
            }
        }
    }
}
