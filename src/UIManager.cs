/*
 * Routes the pause, resume, end and one-more buttons to callbacks that other code must assign,
 * since an unassigned callback throws. Pause and resume also set Util.userTimeScale to 0 and 1.
 * The component also shows the money and cycles through timed messages, giving each message an
 * equal share of the seconds and then clearing the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { set; get; }

    public System.Action onPause;
    public System.Action onResume;
    public System.Action onEndGame;
    public System.Action onOneMore;

    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Text actMessageText;

    private float actMessageSeconds;
    private string[] actMessages;

    private void Awake()
    {
        Instance = GetComponent<UIManager>();
    }

    public void OnPauseButton()
    {
        Util.userTimeScale = 0f;
        onPause();
    }

    public void OnResumeButton()
    {
        Util.userTimeScale = 1f;
        onResume();
    }

    public void OnEndGameButton()
    {
        onEndGame();
    }

    public void OnOneMoreButton()
    {
        onOneMore();
    }

    public void OnMoneyChange(int _money)
    {
        moneyText.text = _money.ToString();
    }

    public void SetActMessage(float _seconds, string[] _messages)
    {
        actMessageSeconds = _seconds;
        actMessages = _messages;

        // Stopping first means a new message set replaces one that is still showing instead of
        // running alongside it.
        StopCoroutine(nameof(ActMessageUpdate));
        StartCoroutine(nameof(ActMessageUpdate));
    }

    IEnumerator ActMessageUpdate()
    {
        // For example, 3 seconds over 2 messages shows each for 1.5 s, while an empty array skips
        // the loop and clears the text at once.
        var waitSec = new WaitForSeconds(actMessageSeconds / actMessages.Length);

        foreach (var message in actMessages)
        {
            actMessageText.text = message;
            yield return waitSec;
        }

        actMessageText.text = "";
    }
}
