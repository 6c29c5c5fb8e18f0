using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server list page: a status line while looking or when no session is open, otherwise one entry per
/// session whose button joins it.
/// </summary>
public class SessionListUIHandler : MonoBehaviour
{
    public TMP_Text statusText;
    public GameObject sessionItemPrefab;
    public Transform sessionListContent;

    public void ClearList()
    {
        foreach (Transform _item in sessionListContent)
        {
            Destroy(_item.gameObject);
        }
        statusText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The entry is named after the session and shows its name and "players / max", e.g. "2 / 4".
    /// </summary>
    public void AddToList(SessionInfo sessionInfo)
    {
        GameObject _item = Instantiate(sessionItemPrefab, sessionListContent);
        _item.name = sessionInfo.Name;
        TMP_Text[] texts = _item.GetComponentsInChildren<TMP_Text>(true);
        texts[0].text = sessionInfo.Name;
        texts[1].text = sessionInfo.PlayerCount + " / " + sessionInfo.MaxPlayers;
        _item.GetComponent<Button>().onClick.AddListener(() => FindObjectOfType<NetworkRunnerHandler>().JoinGame(sessionInfo));
    }

    public void OnNoSessionsFound()
    {
        ClearList();
        statusText.text = "No game session found";
        statusText.gameObject.SetActive(true);
    }

    public void OnLookingForSessions()
    {
        ClearList();
        statusText.text = "Looking for game sessions";
        statusText.gameObject.SetActive(true);
    }
}
