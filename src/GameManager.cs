/*
 * Keeps one scene-persistent manager holding this client's connection token, per-player win counts
 * and the flow between rounds. Countdowns send each remaining second to the battle UI, then load a
 * battle scene or unpause time. EndGame records a round win and picks another random battle or a
 * return to scene 0; scene loads only happen on the server.
 */
using Fusion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance => instance;

    private byte[] connectionToken;

    private void Awake()
    {
        // The first instance becomes the singleton; later copies destroy their GameObject and
        // return before DontDestroyOnLoad, so only the first survives scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // A token given through SetConnectionToken before Start is kept; otherwise a random
        // 16-byte GUID is used.
        if(connectionToken == null)
        {
            connectionToken = System.Guid.NewGuid().ToByteArray();
        }
    }

    public void SetConnectionToken(byte[] token)
    {
        connectionToken = token;
    }

    public byte[] GetConnectionToken()
    {
        return connectionToken;
    }

    public Dictionary<PlayerRef, int> winCount = new Dictionary<PlayerRef, int>();

    public void PlayerRevive()
    {

    }

    public void GameStartCountDown(int delay)
    {
        StartCoroutine(DelayCoroutine(delay));
    }

    private IEnumerator DelayCoroutine(int delay)
    {
        // Sends one update per second: a delay of 3 sends 3, 2, 1 and then starts the battle; zero
        // or less starts at once.
        while(delay > 0)
        {
            NetworkManager.Instance._battleUIScript.RPC_CountDownUpdate(delay);

            yield return new WaitForSeconds(1.0f);
            delay--;
        }

        StartBattleGame();
    }

    public void BattleStartCountDown(int delay)
    {
        StartCoroutine(BattleStartCountDownCoroutine(delay));
    }

    private IEnumerator BattleStartCountDownCoroutine(int delay)
    {
        while (delay > 0)
        {
            NetworkManager.Instance._battleUIScript.RPC_CountDownUpdate(delay);

            // A realtime wait keeps counting while PauseGame(true) holds timeScale at 0; the
            // countdown ends by restoring it to 1.
            yield return new WaitForSecondsRealtime(1.0f);
            delay--;
        }

        PauseGame(false);
    }

    public void PauseGame(bool isPause)
    {
        if(isPause)
        {
            Time.timeScale = 0.0f;
            return;
        }
        Time.timeScale = 1.0f;
    }

    public void EndGame(PlayerRef winner)
    {
        Debug.Log("EndGame##########################");
        if (winCount.ContainsKey(winner))
        {
            winCount[winner]++;
        }
        else
        {
            winCount.Add(winner, 1);
        }

        foreach(var count in winCount)
        {
            Debug.Log("PlayerRef : " + count.Key + " WinCount : "+ count.Value);
        }


        // A player's third round win, or one or no active players left, ends the session; any
        // other result starts another round.
        if (winCount[winner] == 3 || NetworkManager.Instance.ActivePlayersCount() <= 1)
        {
            Debug.Log("Game End Final##########################");
            EndGameSession();
            return;
        }

        StartBattleGame();
    }

    public void EndGameSession()
    {
        Debug.Log("StartBattleGame##########################");

        if (NetworkManager.Instance._runner == null)
        {
            NetworkManager.Instance.GetNetworkRunner();
        }

        if (NetworkManager.Instance._runner.IsServer)
        {
            NetworkManager.Instance._spawnedCharacters.Clear();
            NetworkManager.Instance._runner.LoadScene(SceneRef.FromIndex(0));
        }
    }

    public void StartBattleGame()
    {
        Debug.Log("StartBattleGame##########################");

        if (NetworkManager.Instance._runner == null)
        {
            NetworkManager.Instance.GetNetworkRunner();
        }

        if (NetworkManager.Instance._runner.IsServer)
        {
            NetworkManager.Instance._spawnedCharacters.Clear();

            // The integer Range excludes its upper bound, so scene index 2 or 3 loads.
            int randomint = UnityEngine.Random.Range(2, 4);
            Debug.Log("randomint : " + randomint);
            NetworkManager.Instance._runner.LoadScene(SceneRef.FromIndex(randomint));
        }
    }

}
