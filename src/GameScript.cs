/*
 * Runs one round of a two-lane game. Each frame it moves both cars forward, spawns a pooled circle
 * or cube in each lane on a timer, and keeps the camera on the red car. Car scripts and sensors
 * raise the static isGameOver flag and bump the static score. Update turns that flag into a single
 * game-over pass that saves the best score, shows the end screen and locks the buttons. The two UI
 * buttons and the A and K keys each switch one car's lane through animator states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class GameScript : MonoBehaviour
{
    public Button redCarButton, blueCarButton;
    public Text scoreText, bestScoreText, scoreText_GameOver, bestScoreText_GameOver;

    /// <summary>
    /// Static so collision scripts can raise it. Update clears it after handling, so the game-over
    /// block runs once.
    /// </summary>
    public static bool isGameOver;
    /// <summary>
    /// Set once the game-over block has run. From then on Update only refreshes the score text.
    /// </summary>
    private bool isGameFinished;

    /// <summary>
    /// Shared with the car scripts, which increment it. Start resets it to 0 because static values
    /// outlive a scene reload.
    /// </summary>
    public static int score;

    public Animator redCarAnimator, blueCarAnimator;
    /// <summary>
    /// Lane state per car, as 0 or 1. Red starts at 1 and blue at 0. Each tap flips the value and
    /// plays the animation for the other side.
    /// </summary>
    private int redCarDirection = 1, blueCarDirection;
    private int bestScore;

    public GameObject redCar, blueCar, GameOverScreen;
    public GameObject PointA, gameOverTag, bestTag_GameOver;

    private GameObject myCam;
    private GameObject blueObstacle, redObstacle;

    private int selectBlue, selectRed, selectBluePattern, selectRedPattern, selectBluePos, selectRedPos;

    /// <summary>
    /// Spawn points per lane. Update indexes them with 0 or 1, so each list needs at least two
    /// entries.
    /// </summary>
    public List<GameObject> bluePosList = new List<GameObject>();
    public List<GameObject> redPosList = new List<GameObject>();

    /// <summary>
    /// Seconds since scene load at which the next obstacle spawns in each lane. Each time advances
    /// by 0.75 after a spawn. Red starts 0.25 s earlier, so the lanes alternate: red at 0.75, 1.5,
    /// and blue at 1, 1.75.
    /// </summary>
    private float nextBlueGenTime = 1f;
    private float nextRedGenTime = 0.75f;

    /// <summary>
    /// Forward speed in units per second, shared by both cars.
    /// </summary>
    private float speed = 5f;

    /// <summary>
    /// Reloading the scene restarts the round. Start then resets the score, and isGameOver was
    /// already cleared in Update.
    /// </summary>
    public void Replay()
    {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Caca");
    }

    public void Home()
    {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// Button version of the A-key toggle in Update.
    /// </summary>
    public void Red()
    {
        SoundManagerScript.tapAudioSource.Play();
        if(redCarDirection == 1)
        {
            redCarAnimator.Play("red_left_anim");
            redCarDirection = 0;
        }
        else
        {
            redCarAnimator.Play("red_right_anim");
            redCarDirection = 1;
        }
    }

    /// <summary>
    /// Button version of the K-key toggle in Update.
    /// </summary>
    public void Blue()
    {
        SoundManagerScript.tapAudioSource.Play();
        if(blueCarDirection == 0)
        {
            blueCarAnimator.Play("blue_right_anim");
            blueCarDirection = 1;
        }
        else
        {
            blueCarAnimator.Play("blue_left_anim");
            blueCarDirection = 0;
        }
    }

    /// <summary>
    /// Waits 0.75 s, then slides the game-over panel to PointA. It then starts endless tweens: a
    /// pulse on the best tag and a 4-unit up-and-down bob on the game-over tag.
    /// </summary>
    IEnumerator GameOverScreenRoutine()
    {
        yield return new WaitForSeconds(0.75f);
        SoundManagerScript.gameOverAudioSource.Play();
        GameOverScreen.transform.DOMove(PointA.transform.position, 0.75f).SetEase(Ease.InCirc);
        bestTag_GameOver.transform.DOPunchScale(new Vector3(0.11f, 0.11f, 0.0f), 0.5f, 5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        gameOverTag.transform.DOBlendableMoveBy(new Vector3(0.0f, 4.0f, 0.0f), 0.15f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
    
    void Start()
    {
        // Without a saved key, bestScore stays 0 and the text keeps its scene value.
        if (PlayerPrefs.HasKey("bestscore"))
        {
            bestScore = PlayerPrefs.GetInt("bestscore");
            bestScoreText.text = bestScore.ToString();
        }

        score = 0;
        // Looked up by object name, so the camera must be called exactly "Main Camera".
        myCam = GameObject.Find("Main Camera");
    }

    void Update()
    {
        // Runs before the finished check, so the score text stays current after game over.
        scoreText.text = score.ToString();

        if(isGameFinished == true)
        {
            return;
        }

        if(isGameOver == true)
        {
            // The >= test means a tie also rewrites the stored best score.
            if(score >= bestScore)
            {
                bestScore = score;
                PlayerPrefs.SetInt("bestscore", bestScore);
            }
            scoreText_GameOver.text = score.ToString();
            bestScoreText_GameOver.text = bestScore.ToString();
            // Starting the coroutine by name requires this string to match the method name.
            StartCoroutine("GameOverScreenRoutine");
            redCarButton.interactable = false;
            blueCarButton.interactable = false;
            isGameFinished = true;
            isGameOver = false;
        }

        // Keyboard versions of Red() and Blue(). They stay active after game over only until
        // isGameFinished makes Update return early.
        if(Input.GetKeyDown(KeyCode.A))
        {
            SoundManagerScript.tapAudioSource.Play();
            if(redCarDirection == 1)
            {
                redCarAnimator.Play("red_left_anim");
                redCarDirection = 0;
            }
            else
            {
                redCarAnimator.Play("red_right_anim");
                redCarDirection = 1;
            }
        }

        if(Input.GetKeyDown(KeyCode.K))
        {
            SoundManagerScript.tapAudioSource.Play();
            if(blueCarDirection == 0)
            {
                blueCarAnimator.Play("blue_right_anim");
                blueCarDirection = 1;
            }
            else
            {
                blueCarAnimator.Play("blue_left_anim");
                blueCarDirection = 0;
            }
        }
        
        // Translate works in local space by default, so each car moves along its own up axis. At
        // 60 fps that is 5/60, about 0.083 units per frame.
        redCar.transform.Translate(0, Time.deltaTime * speed, 0);
        blueCar.transform.Translate(0, Time.deltaTime * speed, 0);

        // Checked once per frame, so after a long frame missed spawns catch up one per frame
        // rather than all at once.
        if(Time.timeSinceLevelLoad >= nextBlueGenTime)
        {
            // The int overload of Random.Range excludes the upper bound, so lane and pattern are
            // each 0 or 1. Pattern 0 spawns a circle and 1 a cube.
            selectBluePos = Random.Range(0, 2);
            selectBluePattern = Random.Range(0, 2);
            switch(selectBluePattern)
            {
                case 0:
                    blueObstacle = NewObjectPoolingScript.current.GetBlueCirclePooledObject();
                    blueObstacle.SetActive(true);
                    // The object is activated, then placed at the chosen spawn point offset by -90
                    // on z.
                    blueObstacle.transform.position = bluePosList[selectBluePos].transform.position + new Vector3(0,0,-90);
                    break;
                case 1:
                    blueObstacle = NewObjectPoolingScript.current.GetBlueCubePooledObject();
                    blueObstacle.SetActive(true);
                    blueObstacle.transform.position = bluePosList[selectBluePos].transform.position + new Vector3(0,0,-90);
                    break;
            }
            nextBlueGenTime += 0.75f;
        }

        // Same spawn steps as the blue lane, using the red pools and the redPosList spawn points.
        if(Time.timeSinceLevelLoad >= nextRedGenTime)
        {
            selectRedPos = Random.Range(0, 2);
            selectRedPattern = Random.Range(0, 2);
            switch(selectRedPattern)
            {
                case 0:
                    redObstacle = NewObjectPoolingScript.current.GetRedCirclePooledObject();
                    redObstacle.SetActive(true);
                    redObstacle.transform.position = redPosList[selectRedPos].transform.position + new Vector3(0,0,-90);
                    break;
                case 1:
                    redObstacle = NewObjectPoolingScript.current.GetRedCubePooledObject();
                    redObstacle.SetActive(true);
                    redObstacle.transform.position = redPosList[selectRedPos].transform.position + new Vector3(0,0,-90);
                    break;
            }
            nextRedGenTime += 0.75f;
        }
    }

    /// <summary>
    /// Runs after Update has moved the car, so the camera tracks this frame's position. For
    /// example, with the red car at y 10 the camera sits at y 12.5 and keeps its own x and z.
    /// </summary>
    void LateUpdate()
    {
        myCam.transform.position = new Vector3(myCam.transform.position.x, redCar.transform.position.y + 2.5f, myCam.transform.position.z);
    }
}
