/*
 * Watches the networked character table. Once a single character remains, it sends that player's
 * name to the win text and, after 7 seconds, ends the game with that player as the argument.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class BattleGameManager : NetworkBehaviour
{
    public int leftPlayerCount;

    public BattleUIScript battleUIScript;
    
    
    private Coroutine endGameCoroutine;
    private void Start() {
    
    }    
    
    // Update is called once per frame
    void Update()
    {
        if(NetworkManager.Instance._spawnedCharacters.Count == 1)
        {
            IEnumerator<PlayerRef> playerRefEnumerator = NetworkManager.Instance._spawnedCharacters.Keys.GetEnumerator();
            playerRefEnumerator.MoveNext();
            battleUIScript.RPC_WinningTextUpdate(playerRefEnumerator.Current.ToString());

            // Update enters this branch every frame, so the null check keeps it to one end-game
            // coroutine.
            if(endGameCoroutine == null)
            {
                endGameCoroutine = StartCoroutine(EndGameCoroutine(playerRefEnumerator.Current));
            }
            
        }
       
    }

    IEnumerator EndGameCoroutine(PlayerRef playerRef)
    {
        yield return new WaitForSeconds(7f);
        GameManager.Instance.EndGame(playerRef);
    }

    
}
