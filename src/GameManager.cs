/*
 * Runs a 12-second countdown, shown on a TMP text, that ends the game at zero: Update counts down,
 * and GameOver stops the main music, plays the fail sound and fades in the game-over canvas before
 * the application quits. Start takes the audio sources from the Main Camera, then runs the intro,
 * which holds the intro canvas, fades it out and starts the main music. The finish script stops
 * the countdown through timerIsRunning and calls PlayAudio to switch to the win sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public TMP_Text timerText;
    private float timeRemaining = 12f;
    public bool timerIsRunning = true;
    public bool isGameOver = false;
    public CanvasGroup gameOverCanvasGroup;
    private float fadeDuration = 1f; 
    private float displayImageDuration = 2f; 
    private float m_Timer;
    public CanvasGroup IntroCanvasGroup;
    public AudioSource failAudio;
    public AudioSource mainAudio;
    public AudioSource introAudio;
    public AudioSource winAudio;

    void Start()
    {
        GameObject mainCamera = GameObject.Find("Main Camera");
        if (mainCamera != null)
        {
            AudioSource[] audioSources = mainCamera.GetComponents<AudioSource>();
            // The sources set in the Inspector are kept unless the camera has at least three
            // AudioSources, and then their order on the camera decides which is fail, main and
            // win.
            if (audioSources.Length >= 3)
            {
                failAudio = audioSources[0]; 
                mainAudio = audioSources[1]; 
                winAudio = audioSources[2]; 
            }
        }

        StartCoroutine(Intro());

        if (timerText == null)
        {
            timerText = GameObject.Find("TimerText")?.GetComponent<TMP_Text>();
        }

        if (gameOverCanvasGroup != null)
        {
            gameOverCanvasGroup.alpha = 0f;
        }
    }

    private IEnumerator Intro()
    {
        IntroCanvasGroup.alpha = 1f;
        // The intro canvas stays fully visible for 1.5 seconds before it fades.
        yield return new WaitForSeconds(1.5f);
        float timer = 1.5f;
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            IntroCanvasGroup.alpha = timer / fadeDuration;
            yield return null;
        }

        timer = 0f;
        // Fades alpha from 1 to 0 over fadeDuration; with fadeDuration 1 and 0.25 s elapsed, alpha
        // is 0.75.
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            IntroCanvasGroup.alpha = 1f - (timer / fadeDuration);
            yield return null;
        }

        if (mainAudio != null)
        {
            mainAudio.Play(); 
        }
    }

    void Update()
    {
        // The countdown starts with the scene, during the intro, and stops once the exit is reached.
        if (timerIsRunning && !isGameOver)
        {
            if (timeRemaining > 0)
            {
                timeRemaining -= Time.deltaTime;
                UpdateTimerDisplay(timeRemaining);
            }
            else
            {
                // Clamps to zero and clears timerIsRunning, and GameOver sets isGameOver, so this
                // branch runs once.
                timeRemaining = 0;
                timerIsRunning = false;
                GameOver();
            }
        }

        if (isGameOver)
        {
            m_Timer += Time.deltaTime;
            gameOverCanvasGroup.alpha = m_Timer / fadeDuration;
            if (m_Timer > fadeDuration + displayImageDuration)
            {
                StartCoroutine(QuitAfterDelay(2f));
            }
        }
    }

    void GameOver()
    {
        // Needs mainAudio and failAudio assigned, either in the Inspector or from the camera in
        // Start.
        if (mainAudio.isPlaying)
        {
            mainAudio.Stop();
        }

        isGameOver = true;
        StartCoroutine(ShowGameOverScreen());
        failAudio.Play();
    }

    void UpdateTimerDisplay(float time)
    {
        // Rounds up, so 11.2 seconds left shows as 12.
        int seconds = Mathf.CeilToInt(time);
        timerText.text = "Time: " + seconds.ToString();
    }

    private IEnumerator QuitAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Application.Quit(); 
    }

    private IEnumerator ShowGameOverScreen()
    {
        float timer = 0f;
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            gameOverCanvasGroup.alpha = timer / fadeDuration;
            yield return null;
        }

        yield return new WaitForSeconds(displayImageDuration);

        Application.Quit();
    }

    /// <summary>
    /// Stops the main music first, then plays the win or lose source if it is set; any other string
    /// only stops the music.
    /// </summary>
    public void PlayAudio(string audioType)
    {
        if (mainAudio.isPlaying)
        {
            mainAudio.Stop();
        }

        if (audioType == "win")
        {
            if (winAudio != null)
            {
                winAudio.Play();
            }
        } else if (audioType == "lose") {
            if (failAudio != null)
            {
                failAudio.Play();
            }
        }
    }
}
