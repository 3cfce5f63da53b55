/*
 * Holds game settings and the game-over flag. Setting IsGameOver to true calls onGameOver, which
 * must already be assigned or the setter throws. GameStart switches on the player object given as
 * an inspector value.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public System.Action onGameOver;

    public bool isOneMore = false;
    public bool isSafeMode = false;

    public float minMeteorSpawnRadius = 5f;
    public float meteorSpeed = 1.0f;

    [SerializeField]
    private GameObject playerObject;

    private bool isGameOver;
    public bool IsGameOver
    {
        set
        {
            isGameOver = value;

            if (value)
            {
                onGameOver();
            }
        }

        get { return isGameOver; }
    }

    public void GameStart()
    {
        playerObject.SetActive(true);
    }
}
