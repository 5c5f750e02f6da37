/*
 * Drives the main menu. Buttons play a click and then load the game scene, slide the help panel to
 * PointB or back to PointA, or quit. Start launches endless pulse tweens on the best-score frame,
 * the six comment objects, the title and the how-to-play label, then shows the stored best score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class MainMenuScript : MonoBehaviour
{
    public GameObject HelpScreen, howToPlayTag, comment1, comment2, comment3, comment4, comment5, comment6;
    public GameObject PointA, PointB, m_gameTitle, m_HowToPlay;

    public Text bestScoreText;
    private int bestScore;

    public void Play()
    {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Caca");
    }

    public void Help()
    {
        SoundManagerScript.buttonAudioSource.Play();
        // Moves the help panel to PointB over 0.5 s. Back returns it to PointA with the same ease.
        HelpScreen.transform.DOMove(PointB.transform.position, 0.5f).SetEase(Ease.InCirc);
    }

    public void Back()
    {
        SoundManagerScript.buttonAudioSource.Play();
        HelpScreen.transform.DOMove(PointA.transform.position, 0.5f).SetEase(Ease.InCirc);
    }

    public void Quit()
    {
        SoundManagerScript.buttonAudioSource.Play();
        Application.Quit();
    }
    
    void Start()
    {
        // Pulses the parent of the score text rather than the text itself, so the whole frame
        // around it scales.
        bestScoreText.gameObject.transform.parent.gameObject.transform.DOPunchScale(new Vector3(0.11f, 0.11f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment1.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment2.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment3.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment4.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment5.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        comment6.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);

        // With yoyo loops, the title shrinks to 98% and back, each leg taking 0.21 s.
        m_gameTitle.transform.DOScale(new Vector3(0.98f, 0.98f, 0.98f), 0.21f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);

        m_HowToPlay.transform.DOScale(new Vector3(0.98f, 0.98f, 0.98f), 0.21f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);

        // Without a saved key bestScore keeps its default of 0, so a first run shows 0.
        if (PlayerPrefs.HasKey("bestscore"))
        {
            bestScore = PlayerPrefs.GetInt("bestscore");
        }
        bestScoreText.text = bestScore.ToString();
    }

}
