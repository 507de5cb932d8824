/*
 * When a Player-tagged collider enters this trigger before the game is over, stops the GameManager
 * countdown, plays the win sound, then fades in the exit image each frame before quitting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class finish : MonoBehaviour {
public GameObject player;
public float fadeDuration = 1f;
public float displayImageDuration = 1f;
public CanvasGroup exitBackgroundImageCanvasGroup;
public GameManager gameManager;

private bool m_IsPlayerAtExit;
private float m_Timer;

void Start() {
gameManager = FindObjectOfType<GameManager>();
}

void OnTriggerEnter2D(Collider2D other) {
if (other.CompareTag("Player") && !FindObjectOfType<GameManager>().isGameOver) {
m_IsPlayerAtExit = true;
gameManager.timerIsRunning = false;
FindObjectOfType<GameManager>().PlayAudio("win");
}
}

void Update() {
if (m_IsPlayerAtExit) {
EndLevel();
}
}

void EndLevel() {
m_Timer += Time.deltaTime;
exitBackgroundImageCanvasGroup.alpha = m_Timer / fadeDuration;
// With both durations at 1, the image is fully opaque after 1 s and quitting is scheduled once
// more than 2 s have passed.
if (m_Timer > fadeDuration + displayImageDuration) {
StartCoroutine(QuitAfterDelay(2f));
}
}

private IEnumerator QuitAfterDelay(float delay) {
yield return new WaitForSeconds(delay);
Application.Quit(); 
}
}
