/*
 * Drives the main menu as panels shown one at a time by index, switched through SetPage from
 * button handlers and from keyboard input in Update. Start appends the children of two transforms
 * to the panel and avatar lists in child order. The lobby step stores the player name in
 * PlayerPrefs and moves on only when it is 1 to 10 characters long. The customize arrows move the
 * camera across avatars spaced 3 units apart and keep NetworkManager's characterCount in step.
 * Server and session buttons go to a NetworkRunnerHandler found in the scene at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
public class MainMenuUIHandler : MonoBehaviour
{
    [SerializeField] private List<GameObject> panels = new List<GameObject>();
    
    [SerializeField] private TMP_InputField playerNameInput;
    [SerializeField] private TMP_InputField sessionNameInput;
    [SerializeField] private TMP_Text playerNameText;
    [SerializeField] private List<GameObject> avatars = new List<GameObject>();
    [SerializeField] private Transform panelTransform;
    [SerializeField] private Transform avatarTransform;

    private int page;
    private bool isReady;
    private string playerName;
    private float charPos;

    private NetworkRunnerHandler _networkRunnerHandler;

    private void Start()
    {
        // Every panel starts hidden, and then only the one at the current page index (0 at start)
        // is shown.
        foreach (Transform _panel in panelTransform)
        {
            panels.Add(_panel.gameObject);
            _panel.gameObject.SetActive(false);
        }
        foreach (Transform _avatar in avatarTransform)
        {
            avatars.Add(_avatar.gameObject);
        }
        panels[page].SetActive(true);
        isReady = true;

        _networkRunnerHandler = FindObjectOfType<NetworkRunnerHandler>();
    }

    private void Update()
    {
        // isReady keeps the title skip from running until Start has built the panel list.
        if(Input.anyKeyDown && page == 0 && isReady)
        {
            SetPage(1);
        }
        // Escape steps back from page 2 to page 1, and from page 1 to page 8.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(page == 2)
            {
                SetPage(1);
            }
            else if(page == 1)
            {
                SetPage(8);
            }
        }
        if(page == 1 && Input.GetKeyDown(KeyCode.Return))
        {
            OnClickLobby();
        }
    }

    public void OnClickTitle()
    {
        SetPage(0);
    }

    public void OnClickPlayNameInput()
    {
        SetPage(1);
    }

    public void OnClickLobby()
    {
        if(page == 1)
        {
            PlayerPrefs.SetString("PlayerName", playerNameInput.text);
            playerNameText.text = PlayerPrefs.GetString("PlayerName");
            PlayerPrefs.Save();
        }

        foreach (GameObject _avatar in avatars)
        {
            _avatar.SetActive(false);
        }
        // characterCount is 1-based, so a count of 3 shows avatars[2] and puts the camera at x =
        // 6.
        avatars[NetworkManager.Instance.characterCount - 1].SetActive(true);
        charPos = (NetworkManager.Instance.characterCount - 1) * 3;
        Camera.main.transform.position = new Vector3(charPos, 2.5f, -9f);

        // This check reads the stored name, so it also applies when the handler runs from a page
        // other than 1.
        if(string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerName")) || PlayerPrefs.GetString("PlayerName").Length > 10)
        {
            return;
        }
        SetPage(2);
    }

    public void OnClickKeys()
    {
        SetPage(5);
    }

    public void OnClickServer()
    {
        _networkRunnerHandler.SetNetworkRunner();
        if(page == 2)
        {
            _networkRunnerHandler.OnJoinLobby();
            SetPage(3);
            // Passing true lets FindObjectOfType return the session list handler even when its
            // object is inactive.
            FindObjectOfType<SessionListUIHandler>(true).OnLookingForSessions();
        }
        else
        {
            SetPage(3);
        }
    }

    public void OnClickSettings()
    {
        SetPage(7);
    }

    public void OnClickCreateSession()
    {
        SetPage(4);
    }

    public void OnClickCustomize()
    {
        SetPage(6);
        foreach (GameObject _avatar in avatars)
        {
            _avatar.SetActive(true);
        }
    }

    public void OnClickNewSession()
    {
        _networkRunnerHandler.CreateGame(sessionNameInput.text, 1);
    }

    public void OnClickExitGame()
    {
        Application.Quit();
    }

    public void OnClickCustomizeLeft()
    {
        // Avatar slots sit at x = 0, 3, ..., 30, so characterCount tracks charPos / 3 + 1, and
        // stepping left from 0 wraps to slot 11 at x = 30.
        if(charPos == 0)
        {
            charPos = 30;
            NetworkManager.Instance.characterCount = 11;
        }
        else
        {
            charPos -= 3;
            NetworkManager.Instance.characterCount --;
        }
        Camera.main.transform.position = new Vector3(charPos, 2.5f, -9f);
    }

    public void OnClickCustomizeRight()
    {
        if(charPos == 30)
        {
            charPos = 0;
            NetworkManager.Instance.characterCount = 1;
        }
        else
        {
            charPos += 3;
            NetworkManager.Instance.characterCount ++;
        }
        Camera.main.transform.position = new Vector3(charPos, 2.5f, -9f);
    }
    
    public void SetPage(int _page)
    {
        // Returning early avoids switching the current panel off and on again.
        if(page == _page)
        {
            return;
        }

        panels[page].SetActive(false);
        panels[_page].SetActive(true);
        page = _page;
    }
}
