/*
 * Blurs the camera image while the game is paused, and one second after game over unless
 * gameMgr.isOneMore is set by then. On game end it clears the blur and starts turning the main
 * camera slowly around its Z axis. The manager event subscriptions are made in Start, so gameMgr
 * and uiMgr must be assigned before the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class CameraController : MonoBehaviour
{
    public GameManager gameMgr;
    public UIManager uiMgr;

    public GameObject earthObject;

    private Camera mainCamera;

    private BlurOptimized blur;

    private void Awake()
    {
        mainCamera = Camera.main;
        blur = GetComponent<BlurOptimized>();
    }

    // Start is called before the first frame update
    void Start()
    {
        gameMgr.onGameOver += OnGameOver;
        uiMgr.onPause += OnPause;
        uiMgr.onResume += OnResume;
        uiMgr.onEndGame += OnEndGame;
    }

    public void OnGameOver()
    {
        // The delay runs in a coroutine, so isOneMore is read one second after game over fires
        // rather than at that moment.
        StartCoroutine(nameof(OnGameOverDirection));
    }   

    IEnumerator OnGameOverDirection()
    {
        yield return new WaitForSeconds(1.0f);

        if (!gameMgr.isOneMore)
        {
            blur.enabled = true;
        }
    }

    public void OnPause()
    {
        blur.enabled = true;
    }

    public void OnResume()
    {
        blur.enabled = false;
    }

    public void OnEndGame()
    {
        blur.enabled = false;

        StartCoroutine(nameof(CameraRotate));
    }

    IEnumerator CameraRotate()
    {
        while(true)
        {
            // Adds one degree per second around Z. The loop never exits, so the camera keeps
            // turning for as long as the coroutine runs.
            mainCamera.GetComponent<Transform>().localEulerAngles += (new Vector3(0, 0, 1) * Time.deltaTime);
            yield return null;
        }
    }
}
